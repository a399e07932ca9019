/*
 * Keeps the loaded tips and hands out random ones with no repeats until every tip has been shown,
 * then starts a new round. Viewed tips are tracked by reference in a set, so two items with the
 * same text count separately.
 */
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using BoardKings.Logs;
using UnityEngine;

namespace BoardKings.Preloader
{
    public class LoadingTipsModel : ILoadingTipsModel
    {
        [Inject] public IBKLoggingService BKLoggingService { get; private set; }

        public List<LoadingTipItem> Tips { get; private set; }
        public bool IsTipsListEmpty => Tips.IsNullOrEmpty();

        private HashSet<LoadingTipItem> _viewedTips = new HashSet<LoadingTipItem>();

        public void LoadTips(List<LoadingTipItem> tipsToAdd)
        {
            // Tips starts null, so the list is created on the first load; later loads append to
            // it.
            if (IsTipsListEmpty)
            {
                Tips = new List<LoadingTipItem>();
            }
            
            Tips.AddRange(tipsToAdd);
        }

        public string GetRandomTip()
        {
            if (IsTipsListEmpty)
            {
                BKLoggingService.Log("Tips items list is null or empty", LogLevelType.Warn);
                return string.Empty;
            }

            // A single tip is returned directly and never recorded as viewed.
            if (Tips.Count == 1)
            {
                return Tips[0].Tip;
            }
            
            LoadingTipItem tip;

            if (_viewedTips.Count != 0)
            {
                var tipsRemaining = Tips.FindAll(x => !_viewedTips.Contains(x));
                // Once every tip has been seen, the set is cleared and the pick comes from the
                // full list, so the tip just shown can repeat.
                if (tipsRemaining.Count == 0)
                {
                    _viewedTips.Clear();
                    tipsRemaining = Tips;
                }
            
                tip = tipsRemaining[Random.Range(0, tipsRemaining.Count)];
            }
            else
            {
                tip = Tips[Random.Range(0, Tips.Count)];
            }
            
            // A tip picked from the full list is recorded as well, starting the next round's
            // viewed set.
            _viewedTips.Add(tip);

            return tip.Tip;
        }
    }
}
