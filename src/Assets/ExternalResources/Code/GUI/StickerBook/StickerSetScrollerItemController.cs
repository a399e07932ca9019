/*
 * One entry in the set scroller, set up either as the index entry or as a set entry. Setup shows
 * the matching icon holder and remembers it as the one to resize. OnClick reports the item's list
 * index through SetItemClicked. The badge image shows either a minigame sprite or the serialized
 * new-badge sprite. Focus changes tween the remembered holder's size between normal and focused
 * with DOTween. One of the two Initialize methods must run before focus changes, because the
 * remembered holder is set there.
 */
using System;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using DG.Tweening;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
    public class StickerSetScrollerItemController : MonoBehaviour, ISnappingListItem
    {
        [SerializeField]
        private RectTransform _iconHolder;

        [SerializeField]
        private RectTransform _indexIconHolder;

        [SerializeField]
        private Image _iconImage;

        [SerializeField]
        private Text _setDescription;

        [SerializeField]
        private Vector2 _itemNormalSize;

        [SerializeField]
        private Vector2 _itemFocusedSize;

        [SerializeField]
        private float _itemFocusScaleDuration = 0.2f;

        [SerializeField]
        private Image _badgeImage;

        [SerializeField]
        private Sprite _newBadgeSprite;

        /// <summary>
        /// Holder resized on focus; set by SetupIcon.
        /// </summary>
        private RectTransform _relevantIcon;
        private bool _isFocused;
        public event Action<int> SetItemClicked;
        public int ItemIndex { get; private set; }
        public string SetId { get; private set; }

		/// <summary>
		/// Explicit implementation exposing the MonoBehaviour transform to the snapping list.
		/// </summary>
		Transform ISnappingListItem.transform { get { return transform; } }

        public void InitializeIndexItem(int index)
        {
            ItemIndex = index;
            SetupIcon(true);
        }

        public void InitializeSetItem(string setId, int index, string description)
        {
            ItemIndex = index;
            SetId = setId;
            SetupIcon(false);
            _setDescription.text = description;
        }

        public void SetIcon(Sprite icon)
        {
            _iconImage.sprite = icon;
        }

        public void OnClick()
        {
            SetItemClicked.SafeInvoke(ItemIndex);
        }

        public void UpdateDescription(string description)
        {
            _setDescription.text = description;
        }

        public void SetMiniGameBadge(Sprite miniGameBadge)
        {
            _badgeImage.sprite = miniGameBadge;
            // SetNativeSize resizes the image to the new sprite's own pixel size.
            _badgeImage.SetNativeSize();
            _badgeImage.enabled = true;
        }

        public void SetNewBadge(bool showNew)
        {
            _badgeImage.sprite = _newBadgeSprite;
            _badgeImage.SetNativeSize();
            _badgeImage.enabled = showNew;
        }

        /// <summary>
        /// The _isFocused guard stops repeated calls from restarting the tween.
        /// </summary>
        public void FocusItem()
        {
            if (_isFocused)
            {
                return;
            }

            // Kills any running tween so a focus tween and an unfocus tween never run on the
            // holder together.
            _relevantIcon.DOKill();
            _relevantIcon.DOSizeDelta(_itemFocusedSize, _itemFocusScaleDuration);
            _isFocused = true;
        }

        public void UnfocusItem()
        {
            if (!_isFocused)
            {
                return;
            }

            _relevantIcon.DOKill();
            _relevantIcon.DOSizeDelta(_itemNormalSize, _itemFocusScaleDuration);
            _isFocused = false;
        }

        /// <summary>
        /// Exactly one holder is active, and it is the one later resized by focus changes.
        /// </summary>
        private void SetupIcon(bool isIndex)
        {
            _indexIconHolder.gameObject.SafeSetActive(isIndex);
            _iconHolder.gameObject.SafeSetActive(!isIndex);
            _relevantIcon = isIndex ? _indexIconHolder : _iconHolder;
        }
    }
}
