/*
 * Describes a train step in a cutscene: which train action to run, its direction and speed, and
 * whether the cutscene should wait for it. It is routed under the TrainAction type.
 */
using BoardKings.TrainSystem;

namespace BoardKings.Cutscenes.Action
{
    public class TrainCutsceneAction : CutsceneActionBase
    {
        /// <summary>
        /// Direction and speed default to Front and Slow, but shouldWait has no default and must
        /// always be given.
        /// </summary>
        public TrainCutsceneAction(TrainCutsceneActionType trainActionType, bool shouldWait, TrainDirectionType direction = TrainDirectionType.Front, TrainSpeedType speedType = TrainSpeedType.Slow)
        {
            TrainActionType = trainActionType;
            Direction = direction;
            SpeedType = speedType;
            ShouldWait = shouldWait;
        }

        public override GeneralCutsceneActionType CutsceneActionType
            => GeneralCutsceneActionType.TrainAction;

        public TrainCutsceneActionType TrainActionType { get; private set; }
        public TrainDirectionType Direction { get; private set; }
        public TrainSpeedType SpeedType { get; private set; }
        public bool ShouldWait { get; private set; }
    }
}
