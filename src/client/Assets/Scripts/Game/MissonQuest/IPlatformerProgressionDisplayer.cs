/*
 * Progression view displayer that renders to a RenderTexture. Initialize takes a view model, an
 * array of progression bundles and a landmark id. The four handlers cover scroll start, camera
 * update, click and scroll end, and take a BaseEventData parameter, so they fit Unity EventTrigger
 * callbacks. Two hooks mark switching to the progression view or back to the platformer view.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Platformer;
using BoardKings.Platformer.Progression;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BoardKings.MissonQuest
{
    public interface IPlatformerProgressionDisplayer : IDisplayer
    {
        RenderTexture RenderTexture { get; }
        
        void Initialize(IPlatformerViewModel viewModel, PlatformerProgressionBundle[] platformerBundle, int landmarkId);
        void SetStartScroll(BaseEventData eventData);
        void UpdateCameraPosition(BaseEventData eventData);
        void ClickCameraPosition(BaseEventData eventData);
        void SetEndScroll(BaseEventData eventData);
        
        void OnSwitchToProgression();
        void OnSwitchToPlatformer();
    }
}
