/*
 * Connects the mini-game bottom UI view to the rest of the game. On registration it gives the view
 * the layout game service as its communicator and the main UI canvas. It also registers itself
 * with the display manager as the ILayoutGameUIDispalyer, so game logic drives the view through
 * it. Most public methods forward straight to LayoutGameUIView; the mediator adds a per-second
 * countdown and ignores zero damage. Panel, party, gatcha and main-UI visibility signals each set
 * the view's visibility directly, so whichever signal arrives last decides whether it is shown.
 */
using System;
using System.Collections;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.PartyMode.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel;
using MideRel.Extensions;
using MiniGames;

namespace BoardKings.LayoutGame
{
    public class LayoutGameUIMediator :
        BaseMediator<LayoutGameUIView>,
        ILayoutGameUIDispalyer
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IMainUICanvas MainUICanvas { get; private set; }
        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }
        [Inject]
        public ITimerRunner TimerRunner { get; private set; }
        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
        [Inject]
        public ILayoutGameService LayoutGameService { get; private set; }
        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject]
        public PartyAboutToStartSignal PartyAboutToStartSignal { get; private set; }
        [Inject]
        public PartyEndedSignal PartyEndedSignal { get; private set; }
        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        /// <summary>
        /// The single running countdown. SetupTimer replaces it, and it is cleared once it reaches
        /// zero.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Set by callers before InitProgress and passed unchanged to the view's progress bubble.
        /// </summary>
        public bool FirstTime { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            // Must come before any Init call, because the view passes this communicator to the
            // indicator or the choose-one manager during Init.
            MediatedView.SetCommunicator(LayoutGameService);
            DisplayManager.RegisterDisplayer<ILayoutGameUIDispalyer>(this);

            // InitProgress later needs this canvas's RectTransform inside the view.
            MediatedView.SetupCanvas(MainUICanvas.Canvas);

            // Each handler added here must be removed in OnRemove by the same method group, or the
            // signal keeps calling this mediator.
            SetMainUIVisibilitySignal.AddListener(OnUIVisiblity);
            UIPanelClosedSignal.AddListener(OnClosedPanel);
            UIPanelOpenedSignal.AddListener(OnUIPanelOpened);

            PartyAboutToStartSignal.AddListener(OnPartyStarting);
            PartyEndedSignal.AddListener(OnPartyEnded);

            AddListener<ShowGatchaSignal, OpenVendingMachineSourceType>(OnGatchaShown);
            AddListener<HideGatchaSignal>(OnGatchaHide);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            SetMainUIVisibilitySignal.RemoveListener(OnUIVisiblity);
            UIPanelClosedSignal.RemoveListener(OnClosedPanel);
            UIPanelOpenedSignal.RemoveListener(OnUIPanelOpened);

            PartyAboutToStartSignal.RemoveListener(OnPartyStarting);
            PartyEndedSignal.RemoveListener(OnPartyEnded);
        }

        public void SetUILayer(bool alternative)
        {
            MediatedView.SetUILayer(alternative);
        }

        public void SetBubbleInteractable(bool alternative)
        {
            MediatedView.SetBubbleInteractable(alternative);
        }

        public IEnumerator Activate()
        {
            return MediatedView.Activate();
        }

        /// <summary>
        /// ShowBottomUI is nullable, and null means the sender leaves this UI's visibility alone.
        /// Only a concrete true or false is applied.
        /// </summary>
        public void OnUIVisiblity(SetMainUIVisibilitySignalContext context)
        {
            if (context.ShowBottomUI == null)
            {
                return;
            }
            
            MediatedView.SetVisibility(context.ShowBottomUI.Value);
        }

        public void Hide()
        {
            MediatedView.Hide();
        }

        public void SetVisibility(bool visible)
        {
            MediatedView.SetVisibility(visible);
        }

        public void HideProgress()
        {
            MediatedView.HideProgress();
        }

        /// <summary>
        /// Passes this mediator as the displayer so the choose-one manager can call back into it.
        /// </summary>
        public void Init(MiniGameDataConnections connections, MiniGameDataValues values, MiniGameChooseOneManager chooseManager)
        {
            MediatedView.Init(connections, values, chooseManager, ResourcesIndicationService, this);
        }

        public void InitProgress(MiniGameEnemyData enemyData)
        {
            MediatedView.InitProgress(enemyData, FirstTime);
        }

        /// <summary>
        /// A zero amount shows no floating indicator; any other value, negative included, is shown.
        /// </summary>
        public void ShowDamage(int damage)
        {
            if (damage == 0)
            {
                return;
            }

            MediatedView.ShowDamage(damage);
        }

        /// <summary>
        /// Runs a countdown in the bubble, one step per timer callback. A non-positive start is
        /// ignored and leaves any running countdown untouched. Otherwise the previous timer is
        /// stopped first, so two countdowns never update the bubble together. Example: secondsLeft
        /// 3 shows 3, then three callbacks show 2, 1 and 0; at 0 the timer stops and
        /// onTimerComplete runs.
        /// </summary>
        public void SetupTimer(int secondsLeft, Action onTimerComplete)
        {
            if (secondsLeft <= 0)
            {
                return;
            }

            if (_timer != null)
            {
                _timer.Stop();
            }

            MediatedView.SetupTimer(secondsLeft);

            _timer = TimerRunner.FireTimer(1, unused =>
                {
                    // The lambda decrements the captured parameter, so each countdown works on its
                    // own copy.
                    secondsLeft--;
                    MediatedView.SetTimerTime(secondsLeft);
                    if (secondsLeft == 0)
                    {
                        // Cleared before the callback. If onTimerComplete calls SetupTimer, the
                        // new timer is then not stopped or overwritten with null.
                        _timer.Stop();
                        _timer = null;
                        onTimerComplete.SafeInvoke();
                    }
                }
                , true);
        }

        /// <summary>
        /// Meaningful once the coroutine from Activate has finished, since it reads the result the
        /// view stored at that point.
        /// </summary>
        public bool IsResultHigh()
        {
            return MediatedView.IsResultHigh();
        }

        public void ResetProgress()
        {
            MediatedView.ResetProgress();
        }

        public void ResetTimer()
        {
            MediatedView.ResetTimer();
        }

        public void SetProgress(MiniGameReachProgression progression)
        {
            MediatedView.SetProgress(progression);
        }

        public void Show()
        {
            MediatedView.Show();
        }

        /// <summary>
        /// Only these four panel types hide the UI; any other panel leaves it unchanged.
        /// OnClosedPanel lists the same four, so each hide has a matching show.
        /// </summary>
        private void OnUIPanelOpened(UIPanelType UIPanelType)
        {
            switch (UIPanelType)
            {
                case UIPanelType.LandmarkBar:
                case UIPanelType.Inventory:
                case UIPanelType.ComingSoonBar:
                case UIPanelType.MissionPanel:
                    MediatedView.SetVisibility(false);
                    break;
            }
        }

        private void OnClosedPanel(UIPanelType panelType)
        {
            switch (panelType)
            {
                case UIPanelType.LandmarkBar:
                case UIPanelType.Inventory:
                case UIPanelType.ComingSoonBar:
                case UIPanelType.MissionPanel:
                    MediatedView.SetVisibility(true);
                    break;
            }
        }

        private void OnPartyStarting()
        {
            MediatedView.SetVisibility(false);
        }

        private void OnPartyEnded()
        {
            MediatedView.SetVisibility(true);
        }

        private void OnGatchaShown(OpenVendingMachineSourceType source)
        {
            MediatedView.SetVisibility(false);
        }

        private void OnGatchaHide()
        {
            MediatedView.SetVisibility(true);
        }
    }
}
