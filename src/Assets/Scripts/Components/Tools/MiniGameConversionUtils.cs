/*
 * Converts between MiniGameToolData, which keeps scenarios in three lists (main, choose-one and
 * timer) keyed by event name, and MiniGameExportData, which has one fixed Scenario field per
 * event. Export walks a fixed set of fourteen event names, finds each one in the list for its
 * module, and always fills the field, using an empty scenario when nothing matches. Import
 * rebuilds the three lists from those fields and restores each function item's index by parsing
 * its name against the enum for the event's module. It then drops scenarios that have no name or
 * no items, so empty slots do not survive a round trip.
 */
using System.Collections.Generic;
using BoardKings.Layouts.Tool.MiniGames;

public static class MiniGameConversionUtils
{
    /// <summary>
    /// Name becomes Variation and NotAvailableStateGameObjectReference becomes NotAvailableState.
    /// All scenario data goes into Connections.
    /// </summary>
    public static MiniGames.MiniGameExportData ToMiniGamesExportData(this MiniGameToolData data)
    {
        return new MiniGames.MiniGameExportData()
        {
            Variation = data.Name,
            Values = data.Values,
            Connections = ToMiniGamesDataConnections(data),
            NotAvailableState = data.NotAvailableStateGameObjectReference
        };
    }

    /// <summary>
    /// Copies the scene references one-to-one. It then fills each scenario field by looking up the
    /// enum member's name in the list for that module, so the order of the tool lists does not
    /// matter.
    /// </summary>
    public static MiniGames.MiniGameDataConnections ToMiniGamesDataConnections(this MiniGameToolData data)
    {
        MiniGames.MiniGameDataConnections mgc = new MiniGames.MiniGameDataConnections();
        mgc.Camera = data.Camera;
        mgc.CollectableReward = data.CollectableReward;
        mgc.ChooseOneData = data.ChooseOneData;
        mgc.UiPointProgress = data.UiPointProgress;
        mgc.SwitchableObjectData = data.SwitchableObjectData;
        mgc.Reward_AtoB_Point = data.Reward_AtoB_Point;
        mgc.RewardCameraPoint = data.RewardCameraPoint;
        mgc.IdleObjectPoint = data.IdleObjectPoint;
        mgc.DamageIndicationPoint = data.DamageIndicationPoint;

        // The ten main events are looked up in ScenariosMain only. A scenario stored under a main
        // event name in another list is not found here.
        mgc.ScenarioOnStart = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnStart.ToString());
        mgc.ScenarioOnInputResulRecived = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnInputRecived.ToString());
        mgc.ScenarioOnLowResalt = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnLowResult.ToString());
        mgc.ScenarioOnHighResalt = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnHighResult.ToString());
        mgc.ScenarioOnNonFatalHit = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnNonFatalHit.ToString());
        mgc.ScenarioOnFatalHit = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnFatalHit.ToString());
        mgc.ScenarioOnGameTargetReached = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnGameTrargetReached.ToString());
        mgc.ScenarioOnCollect = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnCollectReward.ToString());
        mgc.ScenarioOnFinalReward = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnFinalReward.ToString());
        mgc.ScenarioOnStartNextIterationInReplayableGame = ScenarioToolToExport(data.ScenariosMain,
            MiniGames.MiniGameMainEventType.OnStartNextIterationInReplayableGame.ToString());

        // Choose-one events are searched only in ScenariosChooseOne. Timer events are searched
        // only in ScenariosTimer.
        mgc.ScenarioOnChooseOneOnInitItems = ScenarioToolToExport(data.ScenariosChooseOne,
            MiniGames.MiniGameChooseOneEventType.ChooseOneOnInitItems.ToString());
        mgc.ScenarioOnChooseOneOnStart = ScenarioToolToExport(data.ScenariosChooseOne,
            MiniGames.MiniGameChooseOneEventType.ChooseOneOnStart.ToString());
        mgc.ScenarioOnChooseOneSellected = ScenarioToolToExport(data.ScenariosChooseOne,
            MiniGames.MiniGameChooseOneEventType.ChooseOneOnSelectOne.ToString());

        mgc.ScenarioOnTimerComplete = ScenarioToolToExport(data.ScenariosTimer,
            MiniGames.MiniGameTimerEventType.TimerOnComplete.ToString());

        return mgc;
    }

    /// <summary>
    /// Builds an export Scenario for one event name. It always returns a non-null object whose
    /// EventTypeName is the requested name. When the list has no matching entry, Items stays empty.
    /// </summary>
    private static MiniGames.Scenario ScenarioToolToExport(List<ScenarioTool> scenarios, string eventName)
    {
        // Find returns the first scenario with this name. Any later duplicates for the same event
        // are not exported.
        ScenarioTool scenario = scenarios.Find(x => x.EventTypeName == eventName);
        MiniGames.Scenario result = new MiniGames.Scenario();
        result.EventTypeName = eventName;
        if (scenario == null)
        {
            return result;
        }

        result.EventTypeName = scenario.EventTypeName;

        // Each item keeps its Type and raw value. Extra fields are copied only for Animation items
        // and for the SetAnimatorParameter function.
        foreach (ActionItemTool aToolItem in scenario.Items)
        {
            MiniGames.ActionItem exportItem = new MiniGames.ActionItem();
            exportItem.Type = aToolItem.Type;
            // Anim is cleared so that only the two branches below can attach an animator
            // reference. Other item types export with no Anim.
            exportItem.Anim = null;
            exportItem.Value = aToolItem.value;

            switch (aToolItem.Type)
            {
                // For animation items, the trigger name travels in the shared Name field, and the
                // two index fields select the animation and the clip.
                case MiniGames.ActionItemType.Animation:
                    exportItem.Anim = aToolItem.AnimationData.Anim;
                    exportItem.Name = aToolItem.AnimationData.AnimTriggerName;
                    exportItem.AnimNameIndex = aToolItem.AnimationData.AnimNameIndex;
                    exportItem.ClipNameIndex = aToolItem.AnimationData.ClipNameIndex;
                    exportItem.PlayParalel = aToolItem.AnimationData.PlayParalel;
                    break;
                case MiniGames.ActionItemType.Function:
                    exportItem.Name = aToolItem.functionName;
                    // Only SetAnimatorParameter carries animator parameter data. Any other
                    // function exports just its name and value.
                    if (exportItem.Name == MiniGames.ActionItemFunctionType.SetAnimatorParameter.ToString())
                    {
                        exportItem.Anim = aToolItem.AnimatorParameterData.Anim;
                        exportItem.AnimNameIndex = aToolItem.AnimatorParameterData.AnimNameIndex;
                        exportItem.ParameterType = aToolItem.AnimatorParameterData.ParameterType;
                        exportItem.SourceType = aToolItem.AnimatorParameterData.SourceType;
                        exportItem.ParameterName = aToolItem.AnimatorParameterData.ParameterName;
                        exportItem.ValueType = aToolItem.AnimatorParameterData.ValueType;
                        // This overwrites the Value assigned above with the parameter's float
                        // value. On import it is written back into both value and ValueFoat.
                        exportItem.Value = aToolItem.AnimatorParameterData.ValueFoat;
                        exportItem.ValueBool = aToolItem.AnimatorParameterData.ValueBool;
                    }
                    break;
            }

            result.Items.Add(exportItem);
        }

        return result;
    }

    /// <summary>
    /// Reverse of ToMiniGamesExportData. Each list is first filled with one entry per known event
    /// and then filtered, so the result holds only scenarios that have items.
    /// </summary>
    public static MiniGameToolData ToMiniGameToolData(this MiniGames.MiniGameExportData data)
    {
        MiniGameToolData result = new MiniGameToolData();
        result.Name = data.Variation;
        result.Values = data.Values;
        result.UiPointProgress = data.Connections.UiPointProgress;
        result.Camera = data.Connections.Camera;
        result.CollectableReward = data.Connections.CollectableReward;
        result.ChooseOneData = data.Connections.ChooseOneData;
        result.SwitchableObjectData = data.Connections.SwitchableObjectData;
        result.Reward_AtoB_Point = data.Connections.Reward_AtoB_Point;
        result.RewardCameraPoint = data.Connections.RewardCameraPoint;
        result.IdleObjectPoint = data.Connections.IdleObjectPoint;
        result.DamageIndicationPoint = data.Connections.DamageIndicationPoint;
        result.NotAvailableStateGameObjectReference = data.NotAvailableState;

        // A new list replaces whatever MiniGameToolData's initializer created. The events are
        // added in the fixed order written here.
        result.ScenariosMain = new List<ScenarioTool>();
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnStart,
            MiniGames.MiniGameMainEventType.OnStart.ToString()));
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnInputResulRecived,
            MiniGames.MiniGameMainEventType.OnInputRecived.ToString()));
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnLowResalt,
            MiniGames.MiniGameMainEventType.OnLowResult.ToString()));
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnHighResalt,
            MiniGames.MiniGameMainEventType.OnHighResult.ToString()));
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnNonFatalHit,
            MiniGames.MiniGameMainEventType.OnNonFatalHit.ToString()));
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnFatalHit,
            MiniGames.MiniGameMainEventType.OnFatalHit.ToString()));
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnGameTargetReached,
            MiniGames.MiniGameMainEventType.OnGameTrargetReached.ToString()));
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnCollect,
            MiniGames.MiniGameMainEventType.OnCollectReward.ToString()));
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnFinalReward,
            MiniGames.MiniGameMainEventType.OnFinalReward.ToString()));
        result.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnStartNextIterationInReplayableGame,
            MiniGames.MiniGameMainEventType.OnStartNextIterationInReplayableGame.ToString()));
        // Filtering here removes the empty placeholder scenarios that export writes for events
        // with nothing configured.
        result.ScenariosMain = ClearNotValidScenarios(result.ScenariosMain);

        // Here ChooseOneOnStart is added before ChooseOneOnInitItems, which is the reverse of the
        // export order. Export looks up by name, so this ordering does not change round-trip
        // results.
        result.ScenariosChooseOne = new List<ScenarioTool>();
        result.ScenariosChooseOne.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnChooseOneOnStart,
            MiniGames.MiniGameChooseOneEventType.ChooseOneOnStart.ToString()));
        result.ScenariosChooseOne.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnChooseOneOnInitItems,
            MiniGames.MiniGameChooseOneEventType.ChooseOneOnInitItems.ToString()));
        result.ScenariosChooseOne.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnChooseOneSellected,
            MiniGames.MiniGameChooseOneEventType.ChooseOneOnSelectOne.ToString()));
        result.ScenariosChooseOne = ClearNotValidScenarios(result.ScenariosChooseOne);

        result.ScenariosTimer = new List<ScenarioTool>();
        result.ScenariosTimer.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnTimerComplete,
            MiniGames.MiniGameTimerEventType.TimerOnComplete.ToString()));
        result.ScenariosTimer = ClearNotValidScenarios(result.ScenariosTimer);

        return result;
    }

    /// <summary>
    /// Turns one exported Scenario back into a ScenarioTool. EventTypeName is the slot's expected
    /// name, used when the exported name is empty.
    /// </summary>
    private static ScenarioTool ConvertFromExportedScenario(MiniGames.Scenario scenario, string EventTypeName)
    {
        ScenarioTool result = new ScenarioTool();

        result.EventTypeName = scenario.EventTypeName;
        // Only an exactly empty string triggers the fallback. Any other stored name, even one for
        // a different event, is kept as is.
        if (result.EventTypeName == string.Empty)
        {
            result.EventTypeName = EventTypeName;
        }

        // Items map one-to-one and in the same order, which undoes ScenarioToolToExport.
        foreach (MiniGames.ActionItem exportItem in scenario.Items)
        {
            ActionItemTool aToolItem = new ActionItemTool();
            aToolItem.Type = exportItem.Type;
            aToolItem.value = exportItem.Value;

            switch (exportItem.Type)
            {
                case MiniGames.ActionItemType.Animation:
                    aToolItem.AnimationData.Anim = exportItem.Anim;
                    aToolItem.AnimationData.AnimTriggerName = exportItem.Name;
                    aToolItem.AnimationData.AnimNameIndex = exportItem.AnimNameIndex;
                    aToolItem.AnimationData.ClipNameIndex = exportItem.ClipNameIndex;
                    aToolItem.AnimationData.PlayParalel = exportItem.PlayParalel;
                    break;
                case MiniGames.ActionItemType.Function:
                    aToolItem.functionName = exportItem.Name;

                    // The function-name enum depends on which module the event belongs to, so the
                    // module is resolved from the final event name, not from the slot.
                    var eventType = GetRelatedModulType(result.EventTypeName);
                    switch (eventType)
                    {
                        // Main and timer events share the ActionItemFunctionType enum for
                        // indexing.
                        case MiniGames.EventRelatedToMinigameModulType.Main:
                        case MiniGames.EventRelatedToMinigameModulType.Timer:
                            // Enum.IsDefined with a string is case-sensitive. If the name is not a
                            // member, functionNameIndex keeps its previous value. Events whose
                            // module is None also leave the index untouched.
                            if (System.Enum.IsDefined(typeof(MiniGames.ActionItemFunctionType), aToolItem.functionName))
                            {
                                aToolItem.functionNameIndex =
                                    (int)System.Enum.Parse(typeof(MiniGames.ActionItemFunctionType),
                                        aToolItem.functionName);
                            }

                            break;
                        // For example, a choose-one function name that exists only in
                        // ActionItemFunctionChooseOneDataType gets its index from that enum, even
                        // if an unrelated name with the same spelling exists elsewhere.
                        case MiniGames.EventRelatedToMinigameModulType.ChooseOne:
                            if (System.Enum.IsDefined(typeof(MiniGames.ActionItemFunctionChooseOneDataType),
                                aToolItem.functionName))
                            {
                                aToolItem.functionNameIndex =
                                    (int)System.Enum.Parse(typeof(MiniGames.ActionItemFunctionChooseOneDataType),
                                        aToolItem.functionName);
                            }

                            break;
                    }


                    // This check uses the ActionItemFunctionType name whatever the module,
                    // matching the export side.
                    if (aToolItem.functionName == MiniGames.ActionItemFunctionType.SetAnimatorParameter.ToString())
                    {
                        aToolItem.AnimatorParameterData.Anim = exportItem.Anim;
                        aToolItem.AnimatorParameterData.AnimNameIndex = exportItem.AnimNameIndex;
                        aToolItem.AnimatorParameterData.ParameterType = exportItem.ParameterType;
                        aToolItem.AnimatorParameterData.SourceType = exportItem.SourceType;
                        aToolItem.AnimatorParameterData.ParameterName = exportItem.ParameterName;
                        aToolItem.AnimatorParameterData.ValueType = exportItem.ValueType;
                        // The single exported Value feeds both value, set above, and ValueFoat
                        // here.
                        aToolItem.AnimatorParameterData.ValueFoat = exportItem.Value;
                        aToolItem.AnimatorParameterData.ValueBool = exportItem.ValueBool;
                    }

                    break;
            }

            result.Items.Add(aToolItem);
        }

        return result;
    }

    /// <summary>
    /// Decides which module an event name belongs to by testing the three event enums in order. If
    /// a name is defined in several enums, the first match wins: Main, then ChooseOne, then Timer.
    /// </summary>
    private static MiniGames.EventRelatedToMinigameModulType GetRelatedModulType(string eventName)
    {
        if (System.Enum.IsDefined(typeof(MiniGames.MiniGameMainEventType), eventName))
        {
            return MiniGames.EventRelatedToMinigameModulType.Main;
        }

        if (System.Enum.IsDefined(typeof(MiniGames.MiniGameChooseOneEventType), eventName))
        {
            return MiniGames.EventRelatedToMinigameModulType.ChooseOne;
        }

        if (System.Enum.IsDefined(typeof(MiniGames.MiniGameTimerEventType), eventName))
        {
            return MiniGames.EventRelatedToMinigameModulType.Timer;
        }


        // Names outside all three enums, including empty ones, map to None.
        return MiniGames.EventRelatedToMinigameModulType.None;
    }

    /// <summary>
    /// Returns a new list and leaves the input untouched. The surviving scenarios keep their
    /// relative order.
    /// </summary>
    private static List<ScenarioTool> ClearNotValidScenarios(List<ScenarioTool> scenarios)
    {
        List<ScenarioTool> result = new List<ScenarioTool>();
        foreach (ScenarioTool scenario in scenarios)
        {
            // Both conditions must hold. A named scenario with zero items is dropped, and so is a
            // scenario with items but an empty name.
            if (scenario.EventTypeName != string.Empty && scenario.Items.Count > 0)
            {
                result.Add(scenario);
            }
        }

        return result;
    }
}
