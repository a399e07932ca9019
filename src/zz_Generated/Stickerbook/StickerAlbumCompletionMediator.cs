/*
 * Opens the album-completed celebration. After the base handling it stores the context and, if a
 * landmark was gained, loads it into the view. It then loads the album's book assets, and only
 * after that activates the view, starts its animation and reports the panel as opened. A failed
 * load still shows the view, without the landmark or album visuals. Closing reports the panel
 * closed and publishes the exit event.
 */
using BoardKings.Building;
using BoardKings.GUI.StickerBook.Signals;
using BoardKings.Types;
using BoardKings.Utils.GUI;
using RSG;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using System;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    public class StickerAlbumCompletionMediator : BaseStickerCompletionMediator<StickerAlbumCompletionView, StickerAlbumCompleteUIContext>
    {
        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

        protected override void OnOpenRequested(StickerAlbumCompleteUIContext context)
        {
            base.OnOpenRequested(context);

            _rewards = context;
            _exitPromise = context.ExitPromise;

            // Without an album id there are no book assets to load, so the view opens at once with
            // the visuals it already has.
            if (context.AlbumId.IsNullOrEmpty())
            {
                MediatedView.SetActiveState(true);
                StartCoroutine(MediatedView.StartAnimation());

                UIPanelOpenedSignal.Dispatch(UIPanelType.StickerAlbumCompletedUI);
                return;
            }

            // Shared by both branches so the album assets are requested only after the landmark
            // step settles. Then and Catch both open the view, so a failed asset load still shows
            // the celebration.
            Action finalizeCallback = () =>
            {
                StickerBookAssetProvider.GetAlbumBookAssets(context.AlbumId)
                    .Then(asset =>
                    {
                        MediatedView.SetAlbumVisuals(asset);
                        // Sounds are set up only on a successful load; the Catch path opens the
                        // view without this call.
                        MediatedView.InitializeSounds(SFXManager);

                        MediatedView.SetActiveState(true);
                        StartCoroutine(MediatedView.StartAnimation());

                        UIPanelOpenedSignal.Dispatch(UIPanelType.StickerAlbumCompletedUI);
                    })
                    .Catch(ex =>
                    {
                        MediatedView.SetActiveState(true);
                        StartCoroutine(MediatedView.StartAnimation());

                        UIPanelOpenedSignal.Dispatch(UIPanelType.StickerAlbumCompletedUI);
                    });
            };

            // The landmark is placed before the animation starts, because the view picks its long
            // or short animation from whether a landmark was set. Finally runs finalizeCallback
            // whether the landmark load succeeded or failed.
            if (context.GainedLandmarkId.HasValue == true)
            {
                BuildingResourceProvider.GetLandmark(context.GainedLandmarkId.Value)
                    .Then(landmarkObject =>
                        {
                            GameObject go = landmarkObject != null ? landmarkObject.GameObject : null;

                            MediatedView.SetLandmark(go);

                        })
                    .Catch(ex =>
                        {
                            MediatedView.SetLandmark(null);
                        })
                    .Finally(finalizeCallback);
            }
            else
            {
                finalizeCallback.SafeInvoke();
            }

        }

        public override void OnCloseRequested()
        {
            base.OnCloseRequested();
            // The closed signal is dispatched before the exit event is published.
            UIPanelClosedSignal.Dispatch(UIPanelType.StickerAlbumCompletedUI);

            BKEventService.PublishEvent(BKEventType.StickerAlbumCompleteExit);
        }
    }
}
