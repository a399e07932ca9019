/*
 * Builds scripted tutorial server responses whose dice rolls and upgrade results are decided when
 * the step runs rather than when it is built. Each Generate method creates a baked response with
 * empty results and attaches a PreAction closure. Given the mock player data and tutorial context,
 * that closure fills in the same response object from the player's current tile and board, then
 * calls the caller's own preAction. The caller's postAction is stored unchanged as PostAction.
 * Dice values come from ThrowDiceToPathTile, which the building lookups feed with a target tile
 * index, and AddEnergy updates and saves player resources and copies them into a response.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Dice.Communication;
using MideRel.Extensions;
using UnityEngine;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Timing;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
    public static class StepGenerationUtils
    {
        /// <summary>
        /// Returns an upgrade response with no upgrade data whose PreAction copies the player's
        /// quests at run time, so the response carries the quests as they are when the step
        /// executes, not when this method is called.
        /// </summary>
        public static BakedUpgradeResponse GenerateCurrentQuestsUpgradeResponse(byte? skipBuildingIndex)
        {
            BakedUpgradeResponse response = new BakedUpgradeResponse(new BuildingUpgradeData[0])
            {
                SkipBuildingIndex = skipBuildingIndex
            };

            // The lambda captures response itself, so assigning NewQuests here changes the object
            // this method returned.
            response.PreAction = (data, context) =>
            {
                response.NewQuests = data.CurrentQuests;
            };

            return response;
        }

        /// <summary>
        /// Same shape as the quests variant, but the caller decides what PreAction does: its
        /// preAction receives the response object along with the player data and context so it can
        /// set fields on it, and postAction is stored as PostAction.
        /// </summary>
        public static BakedUpgradeResponse GenerateBakedUpgradeResponse(byte? skipBuildingIndex, 
            Action<BakedUpgradeResponse, MockServerPlayerData, TutorialServerContext> preAction = null, 
            Action<MockServerPlayerData, TutorialServerContext, ServerResponseBuildingUpgrade> postAction = null)
        {
            BakedUpgradeResponse response = new BakedUpgradeResponse(new BuildingUpgradeData[0])
            {
                SkipBuildingIndex = skipBuildingIndex
            };

            response.PreAction = (data, context) =>
            {
                preAction.SafeInvoke(response, data, context);
            };

            response.PostAction = postAction;


            return response;
        }

        /// <summary>
        /// Adds addedEnergy to the stored energy, stamps LastReceivedEnergyTimestamp with the
        /// current tick count, saves, and only then puts Resources.Clone() into the response, so
        /// the response shows the saved totals; a negative addedEnergy subtracts with no bound
        /// applied here.
        /// </summary>
        public static void AddEnergy(MockServerPlayerData data, BaseServerPlayerResourceResponse response, int addedEnergy)
        {
            data.PlayerData.Resources.Energy += addedEnergy;
            data.PlayerData.LastReceivedEnergyTimestamp = TimestampUtil.GetCurrentTimestampInTicks();
            data.SavePlayerData();
            response.CurrentResources = data.PlayerData.Resources.Clone();
        }

        /// <summary>
        /// Rolls toward the next tile after the player's current one whose linked building has type
        /// targetBuilding on the player's own board. DiceResults is computed inside PreAction so
        /// CurrentTile is read when the step runs, while the card is set at construction.
        /// </summary>
        public static BakedThorwResponse GenerateDiceThrowToBuildingOfType(BuildingType targetBuilding, Action<MockServerPlayerData, BakedThorwResponse> preAction = null, Action<MockServerPlayerData, TutorialServerContext, ServerResponseDiceThrow> postAction = null, CardData receivedCard = null )
        {
            BakedThorwResponse throwResponse = new BakedThorwResponse(new byte[0])
            {
                Card = receivedCard
            };

            throwResponse.PreAction = (data, context) =>
            {
                throwResponse.DiceResults = ThrowDiceToBuildingOfType(targetBuilding, data.PlayerData.CurrentTile, data.BoardData, false);

                preAction.SafeInvoke(data, throwResponse);
            };

            throwResponse.PostAction = postAction;

            return throwResponse;
        }

        /// <summary>
        /// Targets a fixed tile on the player's own board; tileIndex must be from 0 to the tile
        /// count minus one, since the counting loop only stops when it reaches that index.
        /// </summary>
        public static BakedThorwResponse GenerateDiceThrowToPathTile(int tileIndex, Action<MockServerPlayerData, BakedThorwResponse> preAction = null, Action<MockServerPlayerData, TutorialServerContext, ServerResponseDiceThrow> postAction = null)
        {
            BakedThorwResponse throwResponse = new BakedThorwResponse(new byte[0]);

            throwResponse.PreAction = (data, context) =>
            {
                throwResponse.DiceResults = ThrowDiceToPathTile(data.PlayerData.CurrentTile, data.BoardData, tileIndex, false);

                preAction.SafeInvoke(data, throwResponse);
            };

            throwResponse.PostAction = postAction;


            return throwResponse;
        }

        /// <summary>
        /// Targets the first tile after the current one whose LinkedBuildingIndex equals
        /// buildingId.
        /// </summary>
        public static BakedThorwResponse GenerateDiceThrowToBuildingId(int buildingId, Action<MockServerPlayerData, BakedThorwResponse> preAction = null, Action<MockServerPlayerData, TutorialServerContext, ServerResponseDiceThrow> postAction = null)
        {
            BakedThorwResponse throwResponse = new BakedThorwResponse(new byte[0]);

            throwResponse.PreAction = (data, context) =>
            {
                throwResponse.DiceResults = ThrowDiceToBuildingId(buildingId, data.PlayerData.CurrentTile, data.BoardData, false);

                preAction.SafeInvoke(data, throwResponse);
            };

            throwResponse.PostAction = postAction;


            return throwResponse;
        }

        /// <summary>
        /// Attack version: it reads the attacked player's board (AttackPlayerBoardData) but starts
        /// from the player's own CurrentTile as an index into it, and forces a single die. If the
        /// target lies more than six tiles ahead, PreAction throws InvalidOperationException.
        /// </summary>
        public static BakedAttackThrowResponse GenerateAttackDiceThrowToBuildingOfType(BuildingType targetBuilding, Action<MockServerPlayerData, TutorialServerContext, BakedAttackThrowResponse> preAction = null, Action<MockServerPlayerData, TutorialServerContext, ServerResponseAttackThrowDice> postAction = null)
        {
            BakedAttackThrowResponse throwResponse = new BakedAttackThrowResponse(new byte[0]);

            throwResponse.PreAction = (data, context) =>
            {
                throwResponse.DiceResults = ThrowDiceToBuildingOfType(targetBuilding, data.PlayerData.CurrentTile, data.AttackPlayerBoardData, true);

                preAction.SafeInvoke(data, context, throwResponse);
            };

            throwResponse.PostAction = postAction;

            return throwResponse;
        }

        /// <summary>
        /// Uses the given dice values as they are; nothing is computed from the board, and
        /// PreAction only forwards to the caller's preAction.
        /// </summary>
        public static BakedAttackThrowResponse GenerateAttackDiceThrow(byte[] diceResults, Action<MockServerPlayerData, TutorialServerContext, BakedAttackThrowResponse> preAction = null, Action<MockServerPlayerData, TutorialServerContext, ServerResponseAttackThrowDice> postAction = null)
        {
            BakedAttackThrowResponse throwResponse = new BakedAttackThrowResponse(diceResults);

            throwResponse.PreAction = (data, context) =>
            {
                preAction.SafeInvoke(data, context, throwResponse);
            };

            throwResponse.PostAction = postAction;

            return throwResponse;
        }

        /// <summary>
        /// Single-die attack throw to a fixed tile of the attacked board; a target more than six
        /// steps away throws when PreAction runs.
        /// </summary>
        public static BakedAttackThrowResponse GenerateAttackDiceThrowToPathTile(int tileIndex, Action<MockServerPlayerData, TutorialServerContext, BakedAttackThrowResponse> preAction = null, Action<MockServerPlayerData, TutorialServerContext, ServerResponseAttackThrowDice> postAction = null)
        {
            BakedAttackThrowResponse throwResponse = new BakedAttackThrowResponse(new byte[0]);

            throwResponse.PreAction = (data, context) =>
            {
                throwResponse.DiceResults = ThrowDiceToPathTile(data.PlayerData.CurrentTile, data.AttackPlayerBoardData, tileIndex, true);

                preAction.SafeInvoke(data, context, throwResponse);
            };

            throwResponse.PostAction = postAction;

            return throwResponse;
        }
        
        /// <summary>
        /// Converts the forward distance from currentTileIndex to tileIndex into dice values that
        /// sum to it. The distance wraps around the board: on 20 tiles, from 18 to 3 the walk is
        /// 18, 19, 0, 1, 2, 3, which is 5 steps. Equal indices give 0 steps, which yields an empty
        /// list, or a single 0 with forceOneDie.
        /// </summary>
        private static List<byte> ThrowDiceToPathTile(byte currentTileIndex, BoardData targetBoard, int tileIndex, bool forceOneDie)
        {
            int currentTileToCalculate = currentTileIndex;
            int targetTileToCalculate = tileIndex;

            List<byte> diceResults = new List<byte>();

            byte amountOfStepsToMake = 0;
            for (; currentTileToCalculate != targetTileToCalculate; currentTileToCalculate++ , currentTileToCalculate %= targetBoard.Tiles.Count)
            {
                amountOfStepsToMake++;
            }

            // Single-die mode, used by the attack throws, accepts only 0 to 6 steps.
            if (forceOneDie)
            {
                if (amountOfStepsToMake > 6)
                {
                    throw new System.InvalidOperationException("Unable to throw one die with amount of steps " + amountOfStepsToMake);
                }

                diceResults.Add(amountOfStepsToMake);

                return diceResults;
            }
            // Multi-die mode takes sixes while more than six steps remain, then finishes the
            // remainder: 14 steps gives 6, leaving 8, which gives another 6, and the last 2 is
            // appended as a third die, for 6, 6, 2.
            while (amountOfStepsToMake != 0)
            {
                if (amountOfStepsToMake > 6)
                {
                    diceResults.Add(6);
                    amountOfStepsToMake -= 6;
                }
                else
                {
                    if (diceResults.Count >= 1)
                    {
                        diceResults.Add(amountOfStepsToMake);
                        break;
                    }

                    // With no die yet and six or fewer steps, the distance is split across two
                    // dice, the first a fifth rounded up: 6 steps gives ceil(1.2)=2 and 4, 3 steps
                    // gives 1 and 2, and 1 step gives 1 and 0, so a die can be 0.
                    byte firstStepCount = (byte)Mathf.CeilToInt(amountOfStepsToMake * 0.2f);

                    diceResults.Add(firstStepCount);

                    diceResults.Add((byte)(amountOfStepsToMake - firstStepCount));
                    break;
                }
            }

            return diceResults;
        }

        /// <summary>
        /// Scans forward from the tile after currentTileIndex, wrapping around, for the first tile
        /// whose linked building has the wanted type, then rolls to it. The current tile is never a
        /// target: if the scan comes back to it, whether by matching there or by finding nothing,
        /// the method throws.
        /// </summary>
        private static List<byte> ThrowDiceToBuildingOfType(BuildingType targetBuilding, byte currentTileIndex, BoardData targetBoard, bool forceOneDie)
        {
            int currentTileToCalculate = currentTileIndex;

            do
            {
                currentTileToCalculate = (currentTileToCalculate + 1) % targetBoard.Tiles.Count;

                if (targetBoard.Buildings[targetBoard.Tiles[currentTileToCalculate].LinkedBuildingIndex].Type == targetBuilding)
                {
                    break;
                }
            } while (currentTileToCalculate != currentTileIndex);

            if (currentTileIndex == currentTileToCalculate)
            {
                throw new System.InvalidOperationException("Unable to throw to building " + targetBuilding);
            }


            return ThrowDiceToPathTile(currentTileIndex, targetBoard, currentTileToCalculate, forceOneDie);
        }
        /// <summary>
        /// Same scan as the type lookup, but it matches the tile's LinkedBuildingIndex against
        /// buildingId and throws when no other tile links to that building.
        /// </summary>
        private static List<byte> ThrowDiceToBuildingId(int buildingId, byte currentTileIndex, BoardData targetBoard, bool forceOneDie)
        {
            int currentTileToCalculate = currentTileIndex;

            do
            {
                currentTileToCalculate = (currentTileToCalculate + 1) % targetBoard.Tiles.Count;

                if (targetBoard.Tiles[currentTileToCalculate].LinkedBuildingIndex == buildingId)
                {
                    break;
                }
            } while (currentTileToCalculate != currentTileIndex);

            if (currentTileIndex == currentTileToCalculate)
            {
                throw new System.InvalidOperationException("Unable to throw to building ID " + buildingId);
            }


            return ThrowDiceToPathTile(currentTileIndex, targetBoard, currentTileToCalculate, forceOneDie);
        }
    }
}
