/*
 * A StrangeIoC signal with one RewardVideoSequenceTriggerType payload, the same type the sequence
 * commands receive as ParamSequenceTrigger.
 */
using strange.extensions.signal.impl;

namespace BoardKings.VideoReward
{
    public class StartRewardVideoCardSequenceSignal : Signal<RewardVideoSequenceTriggerType>
    {
    }
}
