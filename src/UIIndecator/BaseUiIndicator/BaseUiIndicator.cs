/*
 * Abstract base for mini-game indicators that holds the serialized visual parts shared by the
 * variants: pointer, target markers, colorable images and pointer sprite. It fixes the lifecycle
 * subclasses implement. Init takes difficulty, input and communicator, visual setup comes next,
 * and Activate runs as a coroutine, alongside Stop, Show and Hide.
 */
using System.Collections;
using BoardKings.LayoutGame;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGames
{
    
    public abstract class BaseUiIndicator : 
        MonoBehaviour,
        BoardKings.LayoutGame.IUIIndicator
    {
        /// <summary>
        /// Matched by LayoutGameUIProxy.SetActiveIndicator to choose this variant.
        /// </summary>
        [SerializeField] protected IndicatorType _indicatorType;

        [SerializeField] protected RectTransform _pointer;
        [SerializeField] protected RectTransform _targetPoint;
        /// <summary>
        /// Every entry is moved to the target value, and the first one is the reference for faked
        /// high or low results.
        /// </summary>
        [SerializeField] protected RectTransform[] _targetAssets;

        [SerializeField] protected Image[] _backgroundColorables;

        [SerializeField] protected Image _targetIconColorable;
        [SerializeField] protected Image _pointerTexture;

        public IndicatorType IndicatorType { get { return _indicatorType; } }

        public abstract IEnumerator Activate();
        
        public abstract void Stop();

        public abstract void Show();

        public abstract void Hide();

        public abstract void SetColors(Color backgroundColor, Color targetIconColor);
        
        public abstract void SetUIData(MiniGameUiData data);

        public abstract void Init(MiniGameDificaltiProgression dificultyProgressionData, MiniGameUiIndicatorData indicatorData, BoardKings.LayoutGame.MiniGameInputNew inputReciver, ILayoutGameCommunicator communicator);
    }
    
}
