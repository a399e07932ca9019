/*
 * Plays an occupy take-back. Initialize records the occupier, fills the sign, creates a fresh
 * finish signal and starts the animation. PlayAnimation registers a one-shot listener on the exit
 * behaviour, fires the take-back trigger and shakes the camera. When the exit behaviour signals,
 * animator playback stops and OnTakeBackAnimationFinished is dispatched. Cleanup clears the
 * occupier and the finish signal's listeners.
 */
using BoardKings.GameCamera;
using BoardKings.MiniGames.Occupy;
using BoardKings.Player;
using BoardKings.Player.Profile;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Minigames.Occupy.TakeBack
{
	public class OccupyTakeBackView : View
	{
	    [SerializeField] private CameraShakeData _actionShake;

	    [SerializeField] private OccupySignView _occupySign;
	    [SerializeField]
		private Animator _animator;

	    private static readonly int AnimationTriggerTakeback = Animator.StringToHash("PlayTakeBack");

	    public BasePlayer Occupier { get; private set; }

	    public Signal OnTakeBackAnimationFinished { get; private set; }

	    public void Initialize(BasePlayer occupier, IProfilePictureProvider profilePictureProvider, IGameCameraService gameCameraService)
		{
		    Occupier = occupier;

		    if (_occupySign != null)
		    {
		        _occupySign.SetupView(Occupier, profilePictureProvider);
		    }

		    // A new signal is created on every Initialize, so listeners attached during an earlier
		    // use of this view cannot receive this finish.
		    OnTakeBackAnimationFinished = new Signal();

			PlayAnimation(gameCameraService);
		}
		
		public void PlayAnimation(IGameCameraService gameCameraService)
		{
		    var takeBackAnimationState = _animator.GetBehaviour<OccupyTakeBackExitStateMachineBehaviour>();
		    // AddOnce drops the listener after its first dispatch, so repeated plays do not stack
		    // handlers on the behaviour.
		    takeBackAnimationState.ExitSignal.AddOnce((animator, state, layer) => TakeBackAnimationFinished());

            _animator.SetTrigger(AnimationTriggerTakeback);
		    
		    gameCameraService.ShakeCamera.Dispatch(_actionShake);
		}
	    
	    // Before the view goes back to its pool: it no longer stands for the occupier, and no one waits on its animation.
	    public void Cleanup()
	    {
	        Occupier = null;
	        if (OnTakeBackAnimationFinished != null)
	        {
	            OnTakeBackAnimationFinished.RemoveAllListeners();
	        }
	    }

	    private void TakeBackAnimationFinished()
	    {
	        _animator.StopPlayback();
	        OnTakeBackAnimationFinished.Dispatch();
	    }
    }
}
