/*
 * Holds a mini game's scene references, tuning values and scripted scenarios in an
 * inspector-serializable form. The two-argument constructor fills it from a connections object and
 * a values object. It assigns four value groups into a fresh values instance, takes over the scene
 * references, and converts each exported Scenario into a typed scenario. In that conversion,
 * function steps become enum values parsed from the step name. The choose-one scenario is
 * converted into its own type and parsed against a separate enum.
 */
using System;
using System.Linq;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class MiniGameDataTool
    {
        public Transform Reward_AtoB_Point;
        public Camera Camera;
        public GameObject Holder;
        public GameObject CollectableReward;
        public Transform UiPointProgress;
        public Transform UiPointTimer;

        /// <summary>
        /// Field initializers give every container a non-null default; the parameterless
        /// constructor keeps them.
        /// </summary>
        public MiniGameDataValues Values = new MiniGameDataValues();

        public MiniGameUiChooseOneData ChooseOneData = new MiniGameUiChooseOneData();
        public MiniGameSwitchableObjectData SwitchableObjectData = new MiniGameSwitchableObjectData();

        public ScenarioTool ScenarioOnTimerComplete = new ScenarioTool();
        public ScenarioTool ScenarioOnStart = new ScenarioTool();
        public ScenarioTool ScenarioOnInputResulRecived = new ScenarioTool();
        public ScenarioTool ScenarioOnLowResalt = new ScenarioTool();
        public ScenarioTool ScenarioOnHighResalt = new ScenarioTool();
        public ScenarioTool ScenarioOnGameTargetReached = new ScenarioTool();
        public ScenarioTool ScenarioOnCollect = new ScenarioTool();
        public ScenarioTool ScenarioOnStartNextIterationInReplayableGame = new ScenarioTool();
        public ScenarioChooseOne ScenarioOnChooseOneSellected = new ScenarioChooseOne();

        public MiniGameDataTool() { }

        public MiniGameDataTool(MiniGameDataConnections data, MiniGameDataValues values)
        {
            // Only TargetData, UiData, ActivatorsData and Reward are taken from values; any other
            // member keeps the fresh instance's default.
            Values = new MiniGameDataValues();

            Values.TargetData = values.TargetData;
            Values.UiData = values.UiData;
            Values.ActivatorsData = values.ActivatorsData;
            Values.Reward = values.Reward;


            UiPointProgress = data.UiPointProgress;
            UiPointTimer = data.UiPointTimer;

            Camera = data.Camera;

            CollectableReward = data.CollectableReward;

            ChooseOneData = data.ChooseOneData;
            SwitchableObjectData = data.SwitchableObjectData;

         

            Reward_AtoB_Point = data.Reward_AtoB_Point;

            // Each conversion reads scenario.Items, so a null exported scenario throws here.
            ScenarioOnTimerComplete = ConvertFromExportedScenario(data.ScenarioOnTimerComplete);
            ScenarioOnStart = ConvertFromExportedScenario(data.ScenarioOnStart);
            ScenarioOnInputResulRecived = ConvertFromExportedScenario(data.ScenarioOnInputResulRecived);
            ScenarioOnLowResalt = ConvertFromExportedScenario(data.ScenarioOnLowResalt);
            ScenarioOnHighResalt = ConvertFromExportedScenario(data.ScenarioOnHighResalt);
            ScenarioOnGameTargetReached = ConvertFromExportedScenario(data.ScenarioOnGameTargetReached);
            ScenarioOnCollect = ConvertFromExportedScenario(data.ScenarioOnCollect);
            ScenarioOnStartNextIterationInReplayableGame = ConvertFromExportedScenario(data.ScenarioOnStartNextIterationInReplayableGame);
            ScenarioOnChooseOneSellected = ConvertFromExportedScenarioToChooseOneScenario(data.ScenarioOnChooseOneSellected);
        }

        /// <summary>
        /// Builds one ActionItemTool per exported step, in the same order. Animation steps keep the
        /// animator, trigger name, name and clip indices, and the parallel flag. Function steps
        /// turn Name into an ActionItemFunctionType with Enum.Parse, which is case-sensitive and
        /// throws ArgumentException for a name the enum lacks, so a misspelt step name aborts
        /// construction. Any other step type is added with only Type set.
        /// </summary>
        ScenarioTool ConvertFromExportedScenario(Scenario scenario)

        {
            ScenarioTool toolScenario = new ScenarioTool();

            foreach (var item in scenario.Items)
            {
                ActionItemTool toolItem = new ActionItemTool();
                toolItem.Type = item.Type;

                switch (item.Type)
                {
                    case ActionItemType.Animation:

                        toolItem.AnimationData.Anim = item.Anim;
                        toolItem.AnimationData.AnimTriggerName = item.Name;
                        toolItem.AnimationData.AnimNameIndex = item.AnimNameIndex;
                        toolItem.AnimationData.ClipNameIndex = item.ClipNameIndex;
                        toolItem.AnimationData.PlayParalel = item.PlayParalel;
                        break;

                    case ActionItemType.Function:

                        toolItem.FunctionData.Type = (ActionItemFunctionType)Enum.Parse(typeof(ActionItemFunctionType), item.Name);
                        toolItem.FunctionData.Value = item.Value;

                        break;

                }
                toolScenario.Items.Add(toolItem);
            }
            return toolScenario;
        }
        
        /// <summary>
        /// Works like ConvertFromExportedScenario but produces ActionItemChooseOne items and parses
        /// function names against ActionItemFunctionChooseOneDataType, so a choose-one scenario may
        /// only use names that enum defines.
        /// </summary>
        ScenarioChooseOne ConvertFromExportedScenarioToChooseOneScenario(Scenario scenario)
        {
            ScenarioChooseOne toolScenario = new ScenarioChooseOne();

            Debug.Log(scenario.Items.Count);

            foreach (var item in scenario.Items)
            {
                ActionItemChooseOne toolItem = new ActionItemChooseOne();
                toolItem.Type = item.Type;

                switch (item.Type)
                {
                    case ActionItemType.Animation:

                        toolItem.AnimationData.Anim = item.Anim;
                        toolItem.AnimationData.AnimTriggerName = item.Name;
                        toolItem.AnimationData.AnimNameIndex = item.AnimNameIndex;
                        toolItem.AnimationData.ClipNameIndex = item.ClipNameIndex;
                        toolItem.AnimationData.PlayParalel = item.PlayParalel;
                        break;

                    case ActionItemType.Function:

                        toolItem.FunctionData.Type = (ActionItemFunctionChooseOneDataType)Enum.Parse(typeof(ActionItemFunctionChooseOneDataType), item.Name);
                        toolItem.FunctionData.Value = item.Value;

                        break;

                }
                toolScenario.Items.Add(toolItem);
            }
            return toolScenario;
        }
    }
}
