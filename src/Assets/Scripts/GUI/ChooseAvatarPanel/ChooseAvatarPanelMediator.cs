/*
 * Builds the avatar choice list from the tutorial state and hands it to the panel view. It returns
 * a promise that resolves with the avatar id the player picks. Initialize registers this mediator
 * as the choose-avatar displayer and gives the view a logger. DisplayChoice fills the cached list,
 * asks the view to show it and forwards the view's completion callback into the promise. The list
 * is built only on the first call, so later calls reuse the same ids and sprites.
 */
using System.Collections.Generic;
using BoardKings.Avatars;
using BoardKings.Game.DisplayManager;
using BoardKings.Inventory;
using BoardKings.Logs;
using BoardKings.Tutorial;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.GUI.ChooseAvatarPanel
{
    public class ChooseAvatarPanelMediator : Mediator, IChooseAvatarPanelDisplayer
    {
        private const string LOGGER_PREFIX = "ChooseAvatarPanel";

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public ChooseAvatarPanelView MediatedChooseAvatarPanelView { get; private set; }

        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public ITutorialModel TutorialModel { get; private set; }

        /// <summary>
        /// Filled once by CacheInventoryAvatars and then reused; the view receives this same list
        /// instance on every DisplayChoice call.
        /// </summary>
        private readonly List<AvatarSelectionData> _availableAvatars = new List<AvatarSelectionData>();

        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IChooseAvatarPanelDisplayer>(this);
            MediatedChooseAvatarPanelView.Initialize(BKLoggingService.GetLogger(LOGGER_PREFIX));
        }

        public IPromise<int> DisplayChoice()
        {
            // Runs before DisplaySelection so the view gets a filled list, since the view picks a
            // random entry from it as soon as it is shown.
            CacheInventoryAvatars();
            IPromise<int> promise = new Promise<int>();
            MediatedChooseAvatarPanelView.DisplaySelection(_availableAvatars, 
                (selection) =>
                {
                    // Resolves with whatever avatar id the view had on screen when Select was
                    // clicked.
                    promise.Dispatch(selection);
                });
            return promise;
        }

        private void CacheInventoryAvatars()
        {
            // Returns as soon as the list holds entries, so ids added to AvailableAvatarIds after
            // the first call are not shown.
            if (!_availableAvatars.IsNullOrEmpty())
            {
                return;
            }
            List<int> availableAvatars = TutorialModel.TutorialState.AvailableAvatarIds;
            foreach (int availableAvatarId in availableAvatars)
            {
                // The sprite may be null; the view then logs a warning when that entry comes up
                // during a roll.
                Sprite avatarImage = AvatarsResourceProvider.GetAvatarSprite(availableAvatarId);
                
                AvatarSelectionData avatarData = new AvatarSelectionData
                {
                    AvatarId = availableAvatarId,
                    Image = avatarImage
                };
                _availableAvatars.Add(avatarData);
            }
        }
    }
}
