/*
 * Owns the platformer world instance. The first Initialize loads a PlatformerWorldDriver prefab
 * from Resources at _loadPath, places it under this view and initializes it. Later calls only
 * rebind the view model. Jump and Attack pass straight through to the driver and return its
 * promises. Unloading destroys the driver, so the next Initialize loads a fresh one.
 */
using BoardKings.Audio.SFX;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using RSG;
using UnityEngine;
using UnityEngine.Serialization;
using strange.extensions.mediation.impl;

namespace BoardKings.Platformer
{
    public class PlatformerWorldView : View
    {
        [SerializeField] private string _loadPath;
        [SerializeField, Tooltip("If true, then we feed the boss points until full, if false, then we reduce its points to 0")]
        private bool _isBossCompletionPositive;

        private PlatformerWorldDriver _platformer;

        public RenderTexture RenderTexture => _platformer.RenderTexture;

        public void Initialize(
            IPlatformerViewModel viewModel, 
            PlatformerBundle platformerBundle, 
            IMissionVisualProgressUpdator progressUpdator,
            IMissionStateModel missionStateModel,
            ISFXManager sfxManager)
        {
            // Once a world exists, only the view model is replaced. The sound, bundle and mission
            // dependencies stay as they were when it was first set up.
            if (_platformer != null)
            {
                _platformer.InitializeViewModel(viewModel);
                return;
            }

            this.LoadPlatformerWorld();
            this._platformer.Initialize(viewModel, sfxManager, platformerBundle, missionStateModel, progressUpdator);
        }

        public IPromise Jump(int steps, MissionRewardType rewardType, long rewardAmount)
        {
            return this._platformer.Jump(steps, rewardType, rewardAmount);
        }

        public IPromise Attack(int damage, WheelSlotType slotType)
        {
            return this._platformer.Attack(damage, slotType);
        }

       
        public void UnloadPlatformerWorld()
        {
            Object.Destroy(this._platformer.gameObject);
            // Clearing the field sends the next Initialize back through the full load path.
            this._platformer = null;
        }

        private void LoadPlatformerWorld()
        {
            this._platformer = Instantiate(Resources.Load<PlatformerWorldDriver>(this._loadPath), this.transform);
        }
    }
}
