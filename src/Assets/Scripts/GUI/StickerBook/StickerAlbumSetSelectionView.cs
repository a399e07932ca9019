/*
 * Fills a fixed row of set icons from an album view model, shows separator lines by set count, and
 * can pick the first set holding an owned sticker for the first-time tutorial. Initialize wires
 * every icon's click to the selection callback. BuildAlbumSets then activates and sets up icons.
 * RefreshSets later updates the same icons in place, matched to sets by index, with the lucky
 * sticker badge.
 */
using System;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;
using BoardKings.Stickerbook.Minigames;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.StickerBook
{
    public class StickerAlbumSetSelectionView : MonoBehaviour
    {
        #region Consts

        private const int TURN_ON_SECOND_LINE = 3;
        private const int TURN_ON_THIRD_LINE  = 6;

        #endregion

        #region Inspector Fields

        [SerializeField]
        private StickerSetView[] _setIcons;

        [SerializeField]
        private GameObject[] _setLines;
        #endregion

        #region Private Fields

        /// <summary>
        /// Raised by other code; BuildAlbumSets adds a handler here that arms the chosen set's
        /// tutorial action and pulse.
        /// </summary>
        public System.Action OnSetClickFTUEAction;
        private Action<string> _stickerSetSelectionCallback;

        #endregion

        #region Public Methods

        public void Initialize(Action<string> stickerSetSelectionCallback)
        {
            _stickerSetSelectionCallback = stickerSetSelectionCallback;
            foreach (var stickerSetView in _setIcons)
            {
                // Each icon forwards its click string straight to the callback; calling Initialize
                // again adds the handler a second time.
                stickerSetView.OnStickerClick += _stickerSetSelectionCallback;
            }
        }

        public GameObject BuildAlbumSets(StickerAlbumViewModel viewModel, IStickerBookAssetProvider assetProvider, bool isFTUE, Action FTUEAction)
        {
            StickerSetView firstWithStickers = null;            
            int setsCount = viewModel.Sets.Count;

            for(int i = 0; i < _setIcons.Length; i++)
            {
                StickerSetView setView = _setIcons[i];
                // Icons past the number of sets get null and are hidden; sets past the number of
                // icons are never shown.
                StickerSetViewModel setModel = i < setsCount ? viewModel.Sets[i] : null;

                bool activateIcon = setModel != null;
                GameObjectUtils.SafeSetActive(setView.gameObject, activateIcon);
                if (activateIcon)
                {
                    setView.Initialize(setModel, assetProvider, viewModel.Definition.AlbumId);
                }

                if (setModel == null)
                {
                    continue;
                }

                // Owned stickers are counted only to find the first set, in icon order, with at
                // least one.
                int numberOwnedStickers = 0;
                foreach(StickerViewModel stickerViewModel in setModel.Stickers)
                {
                    if(stickerViewModel.HasSticker)
                    {
                        numberOwnedStickers++;
                    }
                }

                if(firstWithStickers == null && numberOwnedStickers > 0)
                {
                    firstWithStickers = setView;
                }
            }

            // Sets separator lines
            if (_setLines.Length > 0)
            {
                GameObjectUtils.SafeSetActive(_setLines[0], true);
            }

            if (_setLines.Length > 1)
            {
                GameObjectUtils.SafeSetActive(_setLines[1], setsCount > TURN_ON_SECOND_LINE);
            }

            if (_setLines.Length > 2)
            {
                GameObjectUtils.SafeSetActive(_setLines[2], setsCount > TURN_ON_THIRD_LINE);
            }


            // Ftue
            if(isFTUE && firstWithStickers != null)
            {
                OnSetClickFTUEAction += () =>
                {
                    firstWithStickers.FTUEAction = FTUEAction;
                    firstWithStickers.SetEnabledPulseEffect(true);
                };

                return firstWithStickers.gameObject;
            }

            return null;
        }

        public void RefreshSets(StickerAlbumViewModel viewModel, LuckyStickerMiniGameAssets minigameAssets)
        {
            int count = viewModel.Sets.Count;
            for (int i = 0; i < _setIcons.Length; i++)
            {
                // The loop stops at the smaller of icon count and set count, so any extra icons
                // keep their last state.
                if (i >= count)
                {
                    break;
                }

                StickerSetViewModel setModel = viewModel.Sets[i];
                StickerSetView setView = _setIcons[i];
                // minigameAssets must not be null here, since its badge is read for every
                // refreshed set.
                setView.RefreshSticker(setModel, minigameAssets.LuckyStickerBadge);
            }
        }

        #endregion
    }
}
