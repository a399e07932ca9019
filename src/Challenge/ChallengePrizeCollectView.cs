/*
 * Is the challenge prize popup's view, built on one of two proxy styles: a standard layout or a
 * medals layout used for dynamic popups. GetProxy instantiates one of them from the visual
 * configuration. SetUpView and screen adjustment then go to whichever proxy exists. IUIPanel Open
 * and Close become parameterless signals for the mediator.
 */
using UnityEngine;
using BoardKings.PlayerTrial.Data;
using BoardKings.GUI.Trial.Challenge;
using BoardKings.Scriptables;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.GUI.Trial;
using BoardKings.Utils.GUI;
using MideRel.Extensions;

namespace BoardKings.GUI.Challenge
{
    public class ChallengePrizeCollectView : BaseTrialPrizeCollectView, IUIPanel, global::Utils.GUI.IScreenUIAdjustable
    {
        [SerializeField]
        private StandardChallengePrizeViewProxy _standardProxyPrefab;
        [SerializeField]
        private DynamicChallengePrizeViewProxy _medalsProxyPrefab;

        private DynamicChallengePrizeViewProxy _medalProxy;
        private StandardChallengePrizeViewProxy _standardProxy;

        public readonly strange.extensions.signal.impl.Signal OnOpenRequestedSignal = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal OnCloseRequestedSignal = new strange.extensions.signal.impl.Signal();

        #region BottomPanelMessagesView API
        public void SetUpView(LeaderboardPlayer player, TrialPrize prize, int playerTier, IProfilePictureProvider profilePictureProvider)
        {
            // With no player data nothing is updated, which covers the local player being absent
            // from the leaderboard.
            if (player == null)
            {
                return;
            }

            // SetUpView checks the standard proxy first, whereas GetCurrentProxy checks the medal
            // proxy first. Each GetProxy call creates only one of the two.
            if (!_standardProxy.IsNull())
            {
                _standardProxy.SetUpView(player, prize, profilePictureProvider);
            }
            else if (!_medalProxy.IsNull())
            {
                _medalProxy.SetUpView(player, prize, playerTier);
            }
        }
        #endregion

        #region IUIPanel
        public void Initialize(object context)
        {
            // Do nothing - We will not use this method
        }

        public void Open(object context)
        {
            OnOpenRequestedSignal.Dispatch();
        }

        public void Close(object context)
        {
            OnCloseRequestedSignal.Dispatch();
        }
        #endregion

        public void AdjustUIToScreenSize(global::Utils.GUI.ICanvasScreenManager canvasScreenManager)
        {
            BaseTrialPrizeViewProxy proxy = GetCurrentProxy();
            if (proxy != null)
            {
                proxy.AdjustUIToScreenSize(canvasScreenManager);
            }
        }

        /// <summary>
        /// Has an effect only with the standard layout; under the medals layout it does nothing.
        /// </summary>
        protected void SetPlayerInfo(IProfilePictureProvider profilePictureProvider, BasePlayer player)
        {
            if (_standardProxy.IsNull())
            {
                return;
            }
            _standardProxy.SetPlayerInfo(profilePictureProvider, player);
        }

        protected override BaseTrialPrizeViewProxy GetProxy(ScriptableTournamentBundle visualConfiguration)
        {
            // Uses the same SinglePlayerChallengeConfiguration.UseDynamicPopups test the mediator
            // applies when choosing between score and position.
            if (visualConfiguration.SinglePlayerChallengeConfiguration != null && visualConfiguration.SinglePlayerChallengeConfiguration.UseDynamicPopups)
            {
                // Passing false keeps the prefab's local layout under this transform instead of
                // preserving its world position.
                _medalProxy = Instantiate(_medalsProxyPrefab, transform, false);
            } else
            {
                _standardProxy = Instantiate(_standardProxyPrefab, transform, false);
            }
            return GetCurrentProxy();
        }

        private BaseTrialPrizeViewProxy GetCurrentProxy()
        {
            // The medal proxy takes precedence; the standard proxy, possibly null, is returned
            // otherwise.
            if (!_medalProxy.IsNull())
            {
                return _medalProxy;
            }
            return _standardProxy;
        }
    }
}
