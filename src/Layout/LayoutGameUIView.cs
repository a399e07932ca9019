/*
 * Unity view for a mini-game's bottom UI: a progress bubble with a timer, a damage popup, and
 * either a pointer-distance indicator or a choose-one manager, selected by the data's processing
 * type. The visual parts live in a LayoutGameUIProxy prefab, loaded from Resources the first time
 * anything reads Proxy. The mediator must call SetCommunicator and SetupCanvas before Init. Init
 * must run before InitProgress or Activate, because those read the stored connections, values and
 * canvas. Activate is a coroutine that plays one round and stores whether the result was high,
 * which IsResultHigh returns.
 */
using System.Collections;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Quests;
using BoardKings.ResourcesIndication;
using MideRel;
using MideRel.Extensions;
using MiniGames;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BoardKings.LayoutGame
{
    public class LayoutGameUIView : strange.extensions.mediation.impl.View
    {
        /// <summary>
        /// Resources path of the proxy prefab.
        /// </summary>
        [SerializeField] private string _proxyPath;
        [SerializeField] private CanvasGroup _canvasFader;

        /// <summary>
        /// Layer indices are static and are refreshed from the named Unity layers in every view's
        /// Awake.
        /// </summary>
        private static int AlternativeUILayer;
        private static int UILayer;
        private MiniGameDataConnections _connections;
        private MiniGameDataValues _values;
        private MiniGameChooseOneManager _chooseOneManager;
        private bool _isHigh;
        private LayoutGameUIProxy _proxy;

        private Canvas _mainUICanvas;
        private RectTransform _mainUICanvasRectTransform;

        private IResourcesIndicationServiceUpdator _resourceIndicator;

        private ILayoutGameCommunicator _communicator;

        /// <summary>
        /// The first access instantiates the prefab, so callers never get a null proxy.
        /// </summary>
        private LayoutGameUIProxy Proxy
        {
            get
            {
                if (_proxy == null)
                {
                    CreateProxy();
                }
                return _proxy;
            }
        }
        
        public BaseQuestView BaseBubble => Proxy.Bubble;

        protected override void Awake()
        {
            AlternativeUILayer = LayerMask.NameToLayer("AlternativeUI");
            UILayer = LayerMask.NameToLayer("UI");
            base.Awake();
        }

        /// <summary>
        /// Fades through the CanvasGroup instead of deactivating, so the GameObject stays active.
        /// Alpha 0 also turns off interaction and raycast blocking.
        /// </summary>
        public void SetVisibility(bool visibility)
        {
            _canvasFader.alpha = visibility ? 1f : 0f;
            _canvasFader.interactable = _canvasFader.blocksRaycasts = visibility;
        }

        public void SetUILayer(bool alternative)
        {
            transform.SetLayer(alternative ? AlternativeUILayer : UILayer);
        }

        public void CloseBubble()
        {
            Proxy.Bubble.SafeSetOpenState(false);
        }

        public void SetupCanvas(Canvas uiCanvas)
        {
            _mainUICanvas = uiCanvas;
            _mainUICanvasRectTransform = _mainUICanvas.transform as RectTransform;
        }

        public void SetCommunicator(ILayoutGameCommunicator communicator)
        {
            _communicator = communicator;
        }

        /// <summary>
        /// Shows the view first, then selects the indicator variant named in the data.
        /// PointerDistance initializes that indicator with difficulty, input and communicator, then
        /// applies colors and UI data. ChooseOne hands setup to the choose-one manager. Any other
        /// processing type gets only the indicator selection.
        /// </summary>
        public void Init(MiniGameDataConnections connections, MiniGameDataValues values, MiniGameChooseOneManager chooseManager, IResourcesIndicationServiceUpdator resourceIndicator, ILayoutGameUIDispalyer uiDisplayer)
        {
            Show();

            _connections = connections;
            _values = values;
            _resourceIndicator = resourceIndicator;
            
            _chooseOneManager = chooseManager;

            Proxy.SetActiveIndicator(_values.UiData.IndicatorData.Type);

            switch (_values.UiData.ProcessingType)
            {
                case MiniGameUiProcessingType.PointerDistance:
                    Proxy.ActiveIndicator.Init(_values.UiData.DifficultyData, _values.UiData.IndicatorData, Proxy.Input, _communicator);
                    Proxy.ActiveIndicator.SetColors(_values.BackgroundColor, _values.TargetIconColor);
                    Proxy.ActiveIndicator.SetUIData(_values.UiData);
                    break;
                case MiniGameUiProcessingType.ChooseOne:
                    _chooseOneManager.Init(_connections, _communicator, uiDisplayer);
                    break;
            }
        }

        public void SetupTimer(int secondsLeft)
        {
            Proxy.Bubble.SetTimer(secondsLeft);
        }

        public void SetBubbleInteractable(bool isInterectable)
        {
            Proxy.Bubble.SetInterectable(isInterectable);
        }

        public void SetTimerTime(int secondsLeft)
        {
            Proxy.Bubble.SetTimerTime(secondsLeft);
        }

        public void ResetTimer()
        {
            Proxy.Bubble.ResetTimer();
        }

        public void InitProgress(MiniGameEnemyData enemyData, bool firstTime)
        {
            // Requires SetupCanvas and Init to have run, because it uses the canvas RectTransform,
            // the connections and the values.
            Proxy.Bubble.Init(_connections.UiPointProgress, enemyData, _mainUICanvasRectTransform, _values.ProgressColor, firstTime);
            Proxy.Bubble.SetData(_values);
            SetProgress(enemyData.ProgressionData);
        }

        public void ShowDamage(int damage)
        {
            // Shows the damage as a Blank resource popup that does not fly to the UI. It appears
            // at DamageIndicationPoint, or at the progress anchor when that point is unset. A
            // scale of about 0 is treated as 1, so unset data still gives a visible popup.
            _resourceIndicator.IndicateResources(new ResourceIndicationContext
            {
                ResourceType = BoardKings.GUI.ResourceChangeIndicator.ResourceType.Blank,
                ResourceAmount = damage,
                WorldPosition = _connections.DamageIndicationPoint.IsNull() ?
                        _connections.UiPointProgress.position :
                        _connections.DamageIndicationPoint.position,
                AnimateToUI = false,
                ShowIndication = true,
                Delay = _values.DamageShowDelay,
                Scale = Mathf.Approximately(_values.DamageIndicationScale, 0f) ? 1f : _values.DamageIndicationScale,
                Color = _values.DamageIndicationColor
            });
        }

        public void SetProgress(MiniGameReachProgression progression)
        {
            Proxy.Bubble.SetValue(progression);
        }

        public void ResetProgress()
        {
            Proxy.Bubble.CleanUp();
        }

        /// <summary>
        /// Plays one round through whichever mechanic Init prepared and stores the outcome. For any
        /// other processing type nothing runs and _isHigh keeps its previous value. The indicator's
        /// round runs as a coroutine hosted on this view, so the indicator stopping its own
        /// coroutines does not end it early.
        /// </summary>
        public IEnumerator Activate()
        {
            switch (_values.UiData.ProcessingType)
            {
                case MiniGameUiProcessingType.PointerDistance:
                    // Re-applies the target each round; the curved variant also resets its pointer
                    // state inside SetTargetPosition.
                    Proxy.ActiveIndicator.SetTargetPosition(_values.UiData.IndicatorData.TargetPointPosition);
                    yield return StartCoroutine(Proxy.ActiveIndicator.Activate());
                    _isHigh = Proxy.ActiveIndicator.IsResultHigh();
                    break;
                case MiniGameUiProcessingType.ChooseOne:
                    // The choose-one speed is taken directly from DifficultyData.Speed.
                    _chooseOneManager.PlaybackSpeed = _values.UiData.DifficultyData.Speed;
                    yield return StartCoroutine(_chooseOneManager.Activate());
                    _isHigh = _chooseOneManager.IsHighResult;
                    break;
            }
        }

        public bool IsResultHigh()
        {
            return _isHigh;
        }

        public void HideProgress()
        {
            Proxy.Bubble.SetActive(false);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Parents the instance under this view and resets its local scale and position so it sits
        /// at the view's origin.
        /// </summary>
        private void CreateProxy()
        {
            _proxy = Instantiate(Resources.Load<LayoutGameUIProxy>(_proxyPath), transform);
            _proxy.transform.localScale = Vector3.one;
            _proxy.transform.localPosition = Vector3.zero;
        }
    }
}
