/*
 * Request body for a video reward, carrying the trigger that started the sequence. The
 * DefaultValue attribute records false as the flag's default, which serializers that honour it can
 * use to leave the flag out.
 */
using System.ComponentModel;
using BoardKings.Game.Communication;

namespace BoardKings.VideoReward.Communication
{
    public class ServerRequestVideoReward : BaseServerRequest
    {
        [DefaultValue(false)]
        public bool CheatAssumeUserWatchedVideo;
        public RewardVideoSequenceTriggerType TriggeredBy;
    }
}
