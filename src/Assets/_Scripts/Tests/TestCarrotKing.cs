/*
 * Drives a carrot king steal from dice results: after injection it listens to the dice flow
 * signal, and when a throw lands on the carrot king with no rolls left to unlock it, requests a
 * steal from the server, then logs the outcome and pushes the new king and roll count into the
 * king model.
 */
using System;

using strange.extensions.mediation.impl;
using UnityEngine;
using BoardKings.Dice.Signals;
using BoardKings.Steal;
using BoardKings.Game.Communication;
using BoardKings.Steal.Communication;
using BoardKings.Dice.Communication;
using BoardKings.Building;
using BoardKings.Player;
using strange.extensions.promise.api;
namespace Assets.Tests.Simon.Scripts
{
    public class TestCarrotKing : View
    {
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IKingStealModel KingStealModel { get; private set; }

        [Inject]
        public StartDiceFlowSignal StartDiceFlowSignal { get;  private set; }

        [PostConstruct]
        public void Initialize()
        {
            StartDiceFlowSignal.AddListener(OnDiceFlowStarted);
        }


        private void OnDiceFlowStarted(ServerResponseDiceThrow response)
        {
            Debug.Log(response.RollsToUnlockKing);
            if (response.LandedBuilding != BuildingType.CarrotKing)
            {
                return;
            }

            if (response.RollsToUnlockKing <= 0)
            {
                // Random.Range with ints excludes the upper bound, so with 3 skins the chosen
                // index is 0, 1 or 2.
                var promise = GameServerMediatorService.RequestStealFromKing((byte)UnityEngine.Random.Range(0, response.CarrotKingSkins.Length));

                promise.Then(OnCarrotStealKing);
            }
        }

        private void OnCarrotStealKing(ServerResponseSteal resoponse)
        {
            foreach (var option in resoponse.VictimsPlayers)
            {
                Debug.Log("OPTION : "+option.Name);
            }

            // A result is logged only when both indices are present; equal indices log a win,
            // different ones a loss.
            if (resoponse.SelectedSkinIndex.HasValue && resoponse.KingPlayerIndex.HasValue)
            {
                Debug.Log(resoponse.SelectedSkinIndex.Value == resoponse.KingPlayerIndex.Value ? "WON!" : "LOST!");
            }
            
            Debug.Log(resoponse.GainedResources);

            KingStealModel.UpdateKing(resoponse.CarrotKingPlayer);
            KingStealModel.UpdateRollsToUnlock(resoponse.RollsToUnlockKing);
        }
    }
}
