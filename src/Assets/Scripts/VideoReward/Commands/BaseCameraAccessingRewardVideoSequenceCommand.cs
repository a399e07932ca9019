/*
 * Base for sequence commands that place the card relative to the main camera. Each helper reads
 * Camera.main's world position, forward or up at the time of the call, and Camera.main needs a
 * camera tagged MainCamera.
 */
using UnityEngine;

namespace BoardKings.VideoReward.Commands
{
    public abstract class BaseCameraAccessingRewardVideoSequenceCommand : BaseRewardVideoSequenceCommand
    {
        public abstract override void RetainedExecute();

        protected Vector3 GetCameraForward()
        {
            return Camera.main.transform.forward;
        }

        protected Vector3 GetCameraPosition()
        {
            return Camera.main.transform.position;
        }

        protected Vector3 GetCameraUp()
        {
            return Camera.main.transform.up;
        }
    }
}
