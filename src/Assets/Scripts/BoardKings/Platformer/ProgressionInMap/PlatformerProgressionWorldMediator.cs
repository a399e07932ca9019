/*
 * Mediates the platformer progression map. It registers itself with the display manager as the
 * progression displayer and shows or hides its game object as the game switches between platformer
 * and progression. It passes the view the current location, total path tiles and trail index from
 * the mission model. Pointer events from the UI are forwarded to the view's camera scrolling, and
 * taps are turned into chest info that is broadcast through
 * PlatformerProgressionShowChestInfoSignal. The trail index comes from the massive trail data when
 * that trail is active and is 0 otherwise.
 */
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Signals;
using BoardKings.MissonQuest;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BoardKings.Platformer.Progression
{
    public class PlatformerProgressionWorldMediator : BaseMediator<PlatformerProgressionWorldView>,
        IPlatformerProgressionDisplayer
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IMissionStateModel MissionStateModel { get; private set; }

        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public IPlatformersService PlatformersService { get; private set; }

        [Inject]
        public PlatformerProgressionShowChestInfoSignal PlatformerProgressionShowChestInfoSignal { get; private set; }

        public override void OnRegister()
        {
            DisplayManager.RegisterDisplayer<IPlatformerProgressionDisplayer>(this);
            // Starts hidden; OnSwitchToProgression is what shows it again.
            gameObject.SafeSetActive(false);
        }

        public RenderTexture RenderTexture {
            get { return MediatedView.RenderTexture; }
        }

        public void Initialize(IPlatformerViewModel viewModel, PlatformerProgressionBundle[] platformerBundle, int landmarkId)
        {
            // Landmark id 0 means no landmark, so the view is built at once without one.
            if (landmarkId == 0)
            {
                MediatedView.Initialize(viewModel, platformerBundle, GetMissionIndex(), null);
                return;
            }

            // Loading is asynchronous, so the view is built in the callback; on failure it is
            // still built, only without the landmark.
            BuildingResourceProvider.GetLandmark(landmarkId).Then((ILoadedBuilding landmarkObject) =>
            {
                var landmark = landmarkObject?.GameObject;
                MediatedView.Initialize(viewModel, platformerBundle, GetMissionIndex(), landmark);
            }).Catch((exception) =>
            {
                MediatedView.Initialize(viewModel, platformerBundle, GetMissionIndex(), null);
            });
        }

        public void OnSwitchToPlatformer()
        {
            gameObject.SafeSetActive(false);
        }
        
        public void OnSwitchToProgression()
        {
            gameObject.SafeSetActive(true);
            MediatedView.OnSwitchToProgression(MissionStateModel.CurrentLocation
                ,MissionStateModel.TotalPathTilesInMission, GetMissionIndex());
        }
        
        public void SetStartScroll(BaseEventData eventData)
        {
            MediatedView.SetStartScroll(eventData);
        }
        
        public void UpdateCameraPosition(BaseEventData eventData)
        {
            MediatedView.UpdateScroll(eventData);
        }

        public void ClickCameraPosition(BaseEventData eventData) 
        {
            // Taps resolve chests only while the massive trail is active; otherwise they are
            // ignored and no signal is sent.
            if (PlatformersService.IsMassiveTrailActive)
            {
                var chestInfo = MediatedView.ClickPosition(eventData, PlatformersService);
                if (chestInfo != null)
                {
                    PlatformerProgressionShowChestInfoSignal.Dispatch(chestInfo);
                }
                else
                {
                    // Null is dispatched on a miss, so listeners receive a signal on every tap,
                    // hit or miss.
                    PlatformerProgressionShowChestInfoSignal.Dispatch(null);
                }
            }
        }

        public void SetEndScroll(BaseEventData eventData)
        {
            MediatedView.SetEndScroll(eventData);
        }

        /// <summary>
        /// Position of the current mission within the massive trail, which the view turns into an
        /// offset of whole sections; 0 when the trail is inactive.
        /// </summary>
        private int GetMissionIndex()
        {
            if (PlatformersService.IsMassiveTrailActive)
            {
                return PlatformersService.MassiveTrailData.GetMassiveTrailIndex(MissionStateModel.MissionId);
            }
            return 0;
        }
    }
}
