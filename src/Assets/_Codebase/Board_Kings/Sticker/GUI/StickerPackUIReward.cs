/*
 * Renders one sticker pack reward: icon, sticker count, rarity title and star row. Initialize sets
 * the icon, then branches on whether it is the fallback pack indicator: a real pack shows the
 * count, title and stars, while the fallback shows only the default text tinted in the pack colour
 * and hides the stars and count. The pack's style colour also tints the count outline and title,
 * and GetCurrentIconSprite returns whatever icon Initialize last set.
 */
using BoardKings.GUI.StickerBook;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class StickerPackUIReward : MonoBehaviour
{

    #region Implementation

    [Header("Main UI:")]
    [SerializeField] private UnityEngine.UI.Image _iconImage;

    [SerializeField] private Text _stickersCountText;
    [SerializeField] private Outline _stickersCountOutline;
    [SerializeField] private Text _defaultTextObject;

    [Header("Stars UI:")]

    [SerializeField] private Text _starsTitleText;
    [SerializeField] private GameObject _starsObject;
    [SerializeField] private GameObject _1to4StarsObject;
    [SerializeField] private GameObject _5StarsObject;
    /// <summary>
    /// Star objects for the one-to-four layout; the first NumberOfStars of them are shown.
    /// </summary>
    [SerializeField] private GameObject[] _stars;

    public void Initialize(BoardKings.GUI.StickerPackBadgeVisualData stickerPackData)
    {
        _iconImage.sprite = stickerPackData.StyleImage;
        // Compared by reference with the fallback indicator sprite; only a non-fallback icon gets
        // the count and star UI.
        if (stickerPackData.StyleImage != StickerExtensions.GetFallbackPackIndicator())
        {
            _defaultTextObject.gameObject.SafeSetActive(false);
            // Title is hidden when the rarity text is null or empty, though its text and colour
            // are still set below.
            _starsTitleText.gameObject.SafeSetActive(!stickerPackData.StickersOfRarityText.IsNullOrEmpty());
            _starsObject.gameObject.SafeSetActive(true);
            _stickersCountText.gameObject.SafeSetActive(true);
            // A count of zero hides the number instead of showing 0, and the outline colour is
            // then left as it was.
            if (stickerPackData.StickersCount != 0)
            {
                _stickersCountText.text = stickerPackData.StickersCount.ToString();
                _stickersCountOutline.effectColor = stickerPackData.StyleColor;
            }
            else
            {
                _stickersCountText.gameObject.SafeSetActive(false);
            }

            int numberOfStars = stickerPackData.NumberOfStars;
            // Example: 3 stars shows the small-stars group with _stars[0] to _stars[2] active and
            // the rest hidden; 5 or more shows only the five-star object.
            if (numberOfStars < 5)
            {
                _5StarsObject.SafeSetActive(false);
                _1to4StarsObject.SafeSetActive(true);
                for (int i = 0; i < _stars.Length; i++)
                {
                    _stars[i].SafeSetActive(i < numberOfStars);
                }
            }
            else
            {
                _1to4StarsObject.SafeSetActive(false);
                _5StarsObject.SafeSetActive(true);
            }

            _starsTitleText.text = stickerPackData.StickersOfRarityText;
            _starsTitleText.color = stickerPackData.StyleColor;
        }
        else
        {
            // Fallback path hides the count and star group and leaves the title text, outline and
            // individual stars as they were.
            _defaultTextObject.color = stickerPackData.StyleColor;
            _defaultTextObject.gameObject.SafeSetActive(true);
            _starsObject.gameObject.SafeSetActive(false);
            _stickersCountText.gameObject.SafeSetActive(false);
        }
    }

    public Sprite GetCurrentIconSprite()
    {
        return _iconImage.sprite;
    }

    #endregion
}
