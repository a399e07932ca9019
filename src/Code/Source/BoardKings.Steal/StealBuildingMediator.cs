/*
 * Keeps a StealBuildingView showing the current king from IKingStealModel. Initialize draws the
 * view once after injection, OnRegister subscribes OnKingUpdated to KingUpdated, and OnRemove
 * unsubscribes it. Unity's OnDestroy routes into OnRemove.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Steal
{
    public class StealBuildingMediator : Mediator
    {
        [Inject]
        public IKingStealModel KingStealModel { get; private set; }
        
        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        
        [Inject]
        public StealBuildingView MediatedStealBuildingView { get; private set; }

        /// <summary>
        /// PostConstruct runs once all injected properties are set, so the model, picture provider
        /// and view are usable here.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            OnKingUpdated();
        }
        
        public override void OnRegister()
        {
            base.OnRegister();
            KingStealModel.KingUpdated.AddListener(OnKingUpdated);
        }

        private void OnKingUpdated()
        {
            // When there is no king, the view keeps whatever it last displayed.
            if (KingStealModel.CurrentKing == null)
            {
                return;
            }
            
            MediatedStealBuildingView.UpdateView(KingStealModel.CurrentKing, ProfilePictureProvider);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            KingStealModel.KingUpdated.RemoveListener(OnKingUpdated);
        }

        private void OnDestroy()
        {
            OnRemove();
        }
    }
}
