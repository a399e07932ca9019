/*
 * Converts mini-game data between the editing tool's form and the exported form, in both
 * directions. Going out, every known event gets its own Scenario field, found by matching the
 * event name in the tool's main, choose-one or timer scenario list, so absent events export as
 * empty scenarios. Coming back, each exported scenario becomes a tool scenario in a fixed event
 * order, and function items get a numeric index parsed from their name. Scenarios with no items or
 * an empty event name are then dropped. Animation and function items share one Name field in the
 * export form, and it is read back according to the item type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames
{
    public class MiniGameConvertor
    {
        /// <summary>
        /// Name and values are copied straight across, with Name stored as Variation; everything
        /// else goes through the connections conversion.
        /// </summary>
        public static MiniGameExportData ToolDataToExportData(MiniGameToolData data)
        {
            return new MiniGameExportData
            {
                Variation = data.Name,
                Values = data.Values,
                Connections = ToolConnectionToExportConnections(data),
            };
        }

        /// <summary>
        /// Plain object references are copied as they are. Each of the twelve scenario fields is
        /// looked up by event name in its own list only, so a scenario filed under another list is
        /// not exported. OnNonFatalHit is matched by a literal string, the same one used when
        /// reading back.
        /// </summary>
        public static MiniGameDataConnections ToolConnectionToExportConnections(MiniGameToolData data)
        {
            return new MiniGameDataConnections
            {
                Camera = data.Camera,
                CollectableReward = data.CollectableReward,
                ChooseOneData = data.ChooseOneData,
                UiPointProgress = data.UiPointProgress,
                SwitchableObjectData = data.SwitchableObjectData,
                Reward_AtoB_Point = data.Reward_AtoB_Point,
                RewardCameraPoint = data.RewardCameraPoint,
                IdleObjectPoint = data.IdleObjectPoint,
                ScenarioOnStart = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnStart.ToString()),
                ScenarioOnInputResulRecived = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnInputRecived.ToString()),
                ScenarioOnLowResalt = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnLowResult.ToString()),
                ScenarioOnHighResalt = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnHighResult.ToString()),
                ScenarioOnNonFatalHit = ScenarioToolToExport(data.ScenariosMain, "OnNonFatalHit"),
                ScenarioOnFatalHit = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnFatalHit.ToString()),
                ScenarioOnGameTargetReached = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnGameTrargetReached.ToString()),
                ScenarioOnCollect = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnCollectReward.ToString()),
                ScenarioOnFinalReward = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnFinalReward.ToString()),
                ScenarioOnStartNextIterationInReplayableGame = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnStartNextIterationInReplayableGame.ToString()),
                ScenarioOnChooseOneSellected = ScenarioToolToExport(data.ScenariosChooseOne, MiniGameChooseOneEventType.ChooseOneOnSelectOne.ToString()),
                ScenarioOnTimerComplete = ScenarioToolToExport(data.ScenariosTimer, MiniGameTimerEventType.TimerOnComplete.ToString()),
            };
        }

        /// <summary>
        /// Builds an export Scenario for one event name. When no tool scenario matches, the result
        /// carries just the requested name and no added items, which the reverse conversion later
        /// discards. If several scenarios share a name, only the first match is used.
        /// </summary>
        private static Scenario ScenarioToolToExport(List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool> scenarios, string eventName)
        {
            BoardKings.Layouts.Tool.MiniGames.ScenarioTool sc = scenarios.Find(x => x.EventTypeName == eventName);

            Scenario dataOut = new Scenario();
            dataOut.EventTypeName = eventName;

            if (sc == null)
            {
                return dataOut;
            }

            dataOut.EventTypeName = sc.EventTypeName;

            foreach (BoardKings.Layouts.Tool.MiniGames.ActionItemTool ii in sc.Items)
            {
                ActionItem itemOut = new ActionItem();

                itemOut.Type = ii.Type;
                // Other item types copy only Type, and Anim is cleared here so that only animation
                // items hold an animation reference.
                itemOut.Anim = null;

                switch (ii.Type)
                {
                    case ActionItemType.Animation:
                        itemOut.Anim = ii.AnimationData.Anim;
                        // Name doubles as the animation trigger name here and as the function name
                        // below; the reverse conversion splits it again by Type.
                        itemOut.Name = ii.AnimationData.AnimTriggerName;
                        itemOut.AnimNameIndex = ii.AnimationData.AnimNameIndex;
                        itemOut.ClipNameIndex = ii.AnimationData.ClipNameIndex;
                        itemOut.PlayParalel = ii.AnimationData.PlayParalel;
                        break;
                    case ActionItemType.Function:
                        itemOut.Name = ii.functionName;
                        itemOut.Value = ii.value;
                        break;
                }

                dataOut.Items.Add(itemOut);
            }

            return dataOut;
        }

        /// <summary>
        /// Rebuilds the three tool scenario lists from the fixed set of exported fields. Example: a
        /// tool entry with only a two-item OnStart scenario exports twelve scenarios. Read back,
        /// ten main candidates are built, nine empty ones are removed and one remains, while the
        /// choose-one and timer lists end up empty.
        /// </summary>
        public static MiniGameToolData ExportDataToToolData(MiniGameExportData data)
        {
            MiniGameToolData dataOut = new MiniGameToolData();
            dataOut.Name = data.Variation;
            dataOut.Values = data.Values;
            dataOut.UiPointProgress = data.Connections.UiPointProgress;
            dataOut.Camera = data.Connections.Camera;
            dataOut.CollectableReward = data.Connections.CollectableReward;
            dataOut.ChooseOneData = data.Connections.ChooseOneData;
            dataOut.SwitchableObjectData = data.Connections.SwitchableObjectData;
            dataOut.Reward_AtoB_Point = data.Connections.Reward_AtoB_Point;
            dataOut.RewardCameraPoint = data.Connections.RewardCameraPoint;
            dataOut.IdleObjectPoint = data.Connections.IdleObjectPoint;

            Debug.Log(data.Connections.ScenarioOnStart.Items.Count);

            dataOut.ScenariosMain = new List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool>();

            // Entries are added in this fixed order, so the main list comes back in event order
            // rather than in the order it had in the tool.
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnStart, MiniGameMainEventType.OnStart.ToString()));
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnInputResulRecived, MiniGameMainEventType.OnInputRecived.ToString()));
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnLowResalt, MiniGameMainEventType.OnLowResult.ToString()));
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnHighResalt, MiniGameMainEventType.OnHighResult.ToString()));
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnNonFatalHit, "OnNonFatalHit"));
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnFatalHit, MiniGameMainEventType.OnFatalHit.ToString()));
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnGameTargetReached, MiniGameMainEventType.OnGameTrargetReached.ToString()));
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnCollect, MiniGameMainEventType.OnCollectReward.ToString()));
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnFinalReward, MiniGameMainEventType.OnFinalReward.ToString()));
            dataOut.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnStartNextIterationInReplayableGame, MiniGameMainEventType.OnStartNextIterationInReplayableGame.ToString()));

            // Filtering after building keeps the fallback names from ConvertFromExportedScenario
            // while removing the scenarios that existed only as empty export placeholders.
            dataOut.ScenariosMain = ClearNotValidScenarios(dataOut.ScenariosMain);

            dataOut.ScenariosChooseOne = new List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool>();
            dataOut.ScenariosChooseOne.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnChooseOneSellected, MiniGameChooseOneEventType.ChooseOneOnSelectOne.ToString()));

            dataOut.ScenariosChooseOne = ClearNotValidScenarios(dataOut.ScenariosChooseOne);

            dataOut.ScenariosTimer = new List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool>();
            dataOut.ScenariosTimer.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnTimerComplete, MiniGameTimerEventType.TimerOnComplete.ToString()));
            dataOut.ScenariosTimer = ClearNotValidScenarios(dataOut.ScenariosTimer);

            return dataOut;
        }

        /// <summary>
        /// Rebuilds one tool scenario. The stored event name wins, and the passed name is used only
        /// when the stored one is exactly the empty string, so a null name stays null.
        /// </summary>
        private static BoardKings.Layouts.Tool.MiniGames.ScenarioTool ConvertFromExportedScenario(Scenario scenario, string EventTypeName)
        {
            BoardKings.Layouts.Tool.MiniGames.ScenarioTool dataOut = new BoardKings.Layouts.Tool.MiniGames.ScenarioTool();
            dataOut.EventTypeName = scenario.EventTypeName;

            if (dataOut.EventTypeName == string.Empty)
            {
                dataOut.EventTypeName = EventTypeName;
            }

            foreach (ActionItem ii in scenario.Items)
            {
                BoardKings.Layouts.Tool.MiniGames.ActionItemTool itemOut = new BoardKings.Layouts.Tool.MiniGames.ActionItemTool();
                itemOut.Type = ii.Type;

                switch (ii.Type)
                {
                    case ActionItemType.Animation:
                        itemOut.AnimationData.Anim = ii.Anim;
                        itemOut.AnimationData.AnimTriggerName = ii.Name;
                        itemOut.AnimationData.AnimNameIndex = ii.AnimNameIndex;
                        itemOut.AnimationData.ClipNameIndex = ii.ClipNameIndex;
                        itemOut.AnimationData.PlayParalel = ii.PlayParalel;
                        break;
                    case ActionItemType.Function:
                        itemOut.value = ii.Value;
                        itemOut.functionName = ii.Name;

                        // The module is inferred from the final event name and decides which
                        // function enum the name is parsed against.
                        var eventRelatedMNMType = GetRelatedModulType(dataOut.EventTypeName);

                        Debug.Log(itemOut.functionName + " " + eventRelatedMNMType.ToString());

                        switch (eventRelatedMNMType)
                        {
                            case EventRelatedToMinigameModulType.Main:
                            case EventRelatedToMinigameModulType.Timer:

                                // Main and timer scenarios share one function enum. The index is
                                // the enum member's numeric value, and a name not defined in the
                                // enum (the match is case-sensitive) leaves the index untouched.
                                if (System.Enum.IsDefined(typeof(ActionItemFunctionType), itemOut.functionName))
                                {
                                    itemOut.functionNameIndex = (int)System.Enum.Parse(typeof(ActionItemFunctionType), itemOut.functionName);

                                    Debug.Log("Main " + itemOut.functionName + itemOut.functionNameIndex);
                                }

                                break;

                            // Choose-one scenarios use their own enum, so the same function name
                            // can map to a different index here. Events that belong to no known
                            // module give None and set no index.
                            case EventRelatedToMinigameModulType.ChooseOne:
                                if (System.Enum.IsDefined(typeof(ActionItemFunctionChooseOneDataType), itemOut.functionName))
                                {
                                    itemOut.functionNameIndex = (int)System.Enum.Parse(typeof(ActionItemFunctionChooseOneDataType), itemOut.functionName);
                                    Debug.Log("ChooseOne " + itemOut.functionName + itemOut.functionNameIndex);
                                }

                                break;
                        }
                        break;
                }

                dataOut.Items.Add(itemOut);
            }

            return dataOut;
        }

        /// <summary>
        /// Checks Main, then ChooseOne, then Timer, so a name defined in more than one enum
        /// resolves to the first match; a name found in none gives None.
        /// </summary>
        private static EventRelatedToMinigameModulType GetRelatedModulType(string eventName)
        {
            if (System.Enum.IsDefined(typeof(MiniGameMainEventType), eventName))
            {
                return EventRelatedToMinigameModulType.Main;
            }

            if (System.Enum.IsDefined(typeof(MiniGameChooseOneEventType), eventName))
            {
                return EventRelatedToMinigameModulType.ChooseOne;
            }

            if (System.Enum.IsDefined(typeof(MiniGameTimerEventType), eventName))
            {
                return EventRelatedToMinigameModulType.Timer;
            }

            return EventRelatedToMinigameModulType.None;
        }
        /// <summary>
        /// Returns a new list that keeps, in order, the scenarios whose name is not the empty
        /// string and that have at least one item; the input list is not modified.
        /// </summary>
        private static List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool> ClearNotValidScenarios(List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool> scenarios)
        {
            List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool> scenariosOut = new List<BoardKings.Layouts.Tool.MiniGames.ScenarioTool>();

            foreach (BoardKings.Layouts.Tool.MiniGames.ScenarioTool sc in scenarios)
            {
                if (sc.EventTypeName != string.Empty && sc.Items.Count > 0)
                {
                    scenariosOut.Add(sc);
                }
            }

            return scenariosOut;
        }
    }

    /// <summary>
    /// Editor-side scenario: an event name and its ordered action items.
    /// </summary>
    [System.Serializable]
    public class ScenarioTool
    {
        public string EventTypeName;
        public List<ActionItemTool> Items = new List<ActionItemTool>();

        /// <summary>
        /// Hidden from the inspector but, being public, still serialized by Unity.
        /// </summary>
        [HideInInspector]
        public bool IsUiFold = false;
    }

    /// <summary>
    /// Editor-side action item with fields for both the function and animation kinds; which of them
    /// matter depends on Type.
    /// </summary>
    [System.Serializable]
    public class ActionItemTool
    {
        public ActionItemType Type;
        public string functionName;
        public int functionNameIndex;
        public float value;

        /// <summary>
        /// Created together with the item, so their fields can be assigned without first creating
        /// them.
        /// </summary>
        public ActionItemAnimationData AnimationData = new ActionItemAnimationData();
        public ActionItemFunctionData FunctionData = new ActionItemFunctionData();
    }
}
