/*
 * Extends the basic controller to keep the created milestones as the interactive subtype. It sets
 * their popup colour and an optional reward sprite, and hides them either at once or one by one
 * from the end of the list. CreateUIMilestones must run first, because the other methods iterate
 * the stored list.
 */
namespace BoardKings.GUI.MissionQuest
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class MissionQuestMilestoneController : BasicMissionQuestMilestoneController
    {
        [SerializeField] float _hideDelay = 0;
        [SerializeField] Image _questRewardImage = null;

        private List<MissionQuestMilestone> _milestoneList;

        public List<MissionQuestMilestone> CreateUIMilestones(List<MilestoneVisualData> milestones, int totalTiles, Color tilePopupColor, Sprite questRewardImage)
        {
            _milestoneList = null;
            var list = CreateUIMilestones(milestones, totalTiles);
            // Every created element must be a MissionQuestMilestone, or the cast throws when
            // ToList enumerates it.
            _milestoneList = list.Cast<MissionQuestMilestone>().ToList();
            
            // The reward sprite changes only when both the image field and the given sprite are
            // set; otherwise the earlier sprite stays.
            if(_questRewardImage != null && questRewardImage != null)
            {
				_questRewardImage.sprite = questRewardImage;
			}
            
            SetMilestonesTilePopupColor(tilePopupColor);

            return _milestoneList;
        }

        public void HideMilestones(bool includeFinal, bool instant)
        {
            if (instant)
            {
                foreach (var milestone in _milestoneList)
                {
                    // The instant path skips milestones by their IsFinal flag, wherever they sit
                    // in the list.
                    if (includeFinal)
                        milestone.HideMilestone();
                    else if (!milestone.IsFinal)
                        milestone.HideMilestone();
                }
            }
            else
            {
                StartCoroutine(HideMilestonesRoutine(includeFinal));
            }
        }

        public void SetMilestonesTilePopupColor(Color color)
        {
            foreach(var milestone in _milestoneList)
            {
                milestone.SetTilePopupColor(color);
            }
        }

        private IEnumerator HideMilestonesRoutine(bool includeFinal)
        {
            // The delayed path leaves out the last entry rather than checking IsFinal. For
            // example, with 5 milestones and includeFinal false, it hides indices 3, 2, 1 and 0.
            var count = _milestoneList.Count;
            if (!includeFinal)
                count--;
            
            for (int i = count - 1; i >= 0; i--)
            {
                // The wait comes before each hide, so even the first milestone waits _hideDelay.
                yield return new WaitForSeconds(_hideDelay);
                _milestoneList[i].HideMilestone();
            }
        }
    }
}
