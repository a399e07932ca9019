/*
 * Holds the global queue lock from the moment it is queued until it runs. It then marks the
 * board's first piggy bank as damaged, raises PiggyBankAttackedSignal with that building's index
 * and false, and releases the lock. It has no queued action service.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Board;

namespace BoardKings.Player.Remote.ActionQueue
{
    public class AttackPiggyQueueAction : BasicImmediateQueueAction
    {
        private readonly IBoardModel _boardModel;

        private readonly PiggyBankAttackedSignal _piggyBankAttackedSignal;

        public AttackPiggyQueueAction(IBoardModel boardModel, PiggyBankAttackedSignal piggyBankAttackedSignal) : base(null)
        {
            _boardModel = boardModel;
            _piggyBankAttackedSignal = piggyBankAttackedSignal;
        }

        public override void OnEnterQueue(RemotePlayerView remotePlayerView)
        {
            // The release happens in ExecuteOnce, which the base class runs only once, so each
            // request is paired with exactly one release.
            remotePlayerView.RequestGlobalQueueLock();
        }

        protected override void ExecuteOnce(RemotePlayerView remotePlayerView)
        {
            // Assumes the board has a piggy bank. The building data is changed in place before the
            // signal fires.
            BuildingTileData piggyData = _boardModel.GetFirstBuilding(BuildingType.PiggyBank);
            byte piggyIndex = piggyData.BuildingIndex;
            piggyData.BuildingData.IsDamaged = true;
            _piggyBankAttackedSignal.Dispatch(piggyIndex, false);

            remotePlayerView.RequestGlobalQueueRelease();
        }
    }
}
