/*
 * Prefab-side holder that exposes the input receiver, the progress bubble and the indicator
 * variants to LayoutGameUIView, which loads it lazily. SetActiveIndicator chooses the variant the
 * current mini-game uses by IndicatorType.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.LayoutGame
{
    public class LayoutGameUIProxy : MonoBehaviour
    {
        [SerializeField]private MiniGameInputNew _input;
        [SerializeField]private LayoutGameBubble _bubble;
        [SerializeField]private List<BaseUIGameIndicator> _indicators;

        public IUIGameIndicator ActiveIndicator { get; private set; }
        public MiniGameInputNew Input { get { return _input; } }
        public LayoutGameBubble Bubble { get { return _bubble; } }
        
        /// <summary>
        /// Hides the previous indicator, then takes the first entry whose IndicatorType equals
        /// type. When none matches it falls back to the first serialized indicator, so _indicators
        /// needs at least one entry. The chosen indicator is not shown here;
        /// BaseUIGameIndicator.Activate shows it.
        /// </summary>
        public void SetActiveIndicator(IndicatorType type)
        {
            if (ActiveIndicator != null)
            {
                ActiveIndicator.Hide();
                ActiveIndicator = null;
            }
            
            foreach (var indicator in _indicators)
            {
                if (type == indicator.IndicatorType)
                {
                    ActiveIndicator = indicator;
                    return;
                }
            }
            ActiveIndicator = _indicators[0];
        }

    }
}
