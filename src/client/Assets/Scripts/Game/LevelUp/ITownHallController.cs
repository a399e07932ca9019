/*
 * Town hall contract with members to prepare the town hall, play its entering sequence as a
 * promise and finish the sequence.
 */
using RSG;

namespace BoardKings.LevelUp
{
    public interface ITownHallController
    {
        void PrepareTownhall();
        IPromise PlayTownhallEnteringSequence();
        void FinishSequence();
    }
}
