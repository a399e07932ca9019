/*
 * Shows a single sticker close-up at a time. CreateSticker instantiates the sticker's layer
 * prefab, styles its outline, gives the layers to the rotation controller, fills in the
 * description, page and rarity, and starts the fly-in. The interactive UI and back-button handling
 * switch on only once that animation's promise resolves. CloseSticker tears this down and runs the
 * stored callback. Initialize must run first, because both paths use the back manager.
 */
using System;
using System.Linq;
using BoardKings.Back;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Definitions;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.Stickerbook
{
public class StickerParallaxController : MonoBehaviour, IScreenUIAdjustable
{
    [Header("Controllers")]
    [SerializeField] private StickerRotationController _stickerRotationController;
    [SerializeField] private StickerAToBController _stickerAToBController;
    [SerializeField] private ParallaxShaderUpdater _parallaxShaderUpdater;
    [Header("Texts")]
    [SerializeField] private Text _descriptionText;
    [SerializeField] private Text _paginationText;
    [Header("General References")]
    [SerializeField] private Button _background;
    [SerializeField] private GameObject _rarityObject;
    [SerializeField] private Transform _layersParent;
    [SerializeField] private Transform _mainHolder;
    [SerializeField] private RectTransform _uiParentTransform;
    [SerializeField] private GameObject[] _rarityStars;
    [Header("Outline")]
    [SerializeField] private Image _frameImage;
    [SerializeField] private Image _strokeOuter;
    [SerializeField] private Image _strokeInner;
    [SerializeField] private Image _shadowInner;
    [SerializeField] private StickerStyle _defaultStickerStyleBundle;

    private IBackManager _backManager;
    private StickerLayerDefinitions _openSticker;
    private Action _closeCallback;
    public void Initialize(IBackManager backManager, Camera camera)
    {
        _backManager = backManager;
        _parallaxShaderUpdater.Initialize(camera);
    }

    public void CreateSticker(
        Vector3 startPosition,
        StickerParallaxAssets parallaxAssets, 
        StickerStyle stickerStyle, 
        string pagination, 
        BoardKings.GUI.StickerBook.Model.StickerViewModel stickerViewModel,
        Action closeCallback)
    {
        // A call made while a sticker is open is ignored entirely, including its close callback.
        if (_openSticker != null)
        {
            return;
        }
        // Hides the description, page, rarity and background UI while the fly-in plays.
        InitializeSticker();
        _openSticker = CreateLayers(parallaxAssets.ParallaxPrefab);
        // A null style falls back to the serialized default.
        SetOutlineMaterial(stickerStyle ?? _defaultStickerStyleBundle);
        _stickerRotationController.SetReferences(_openSticker.Layers.ToList());
        gameObject.SafeSetActive(true);
        _descriptionText.text = stickerViewModel.DescriptionText;
        _paginationText.text = pagination;
        SetRarity(stickerViewModel.Definition.Rarity);
        // The background is shown again for the fly-in but stays non-interactable until the
        // promise resolves.
        _background.gameObject.SafeSetActive(true);
        _stickerAToBController.StickerAToB(startPosition, _openSticker.Layers).Then(() =>
            {
                SetUIEnabled(true);
                // Back presses route to CloseSticker only from this point on.
                _backManager.RegisterBack(gameObject, CloseSticker, true);
            }
        );
        _closeCallback = closeCallback;
    }

    public void CloseSticker()
    {
        if (_openSticker != null)
        {
            Destroy(_openSticker.gameObject);
            // Clearing this lets the next CreateSticker pass its guard.
            _openSticker = null;
        }
        _closeCallback.SafeInvoke();
        _descriptionText.gameObject.SafeSetActive(false);
        gameObject.SafeSetActive(false);
        _backManager.UnregisterBack(gameObject);
    }

    private void InitializeSticker()
    {
        SetUIEnabled(false);
    }

    private void SetUIEnabled(bool enabled)
    {
        _background.gameObject.SafeSetActive(enabled);
        _background.interactable = enabled;
        // The description and page number appear only when their text is non-empty; both are
        // filled in before the promise resolves.
        _descriptionText.gameObject.SafeSetActive(enabled && !_descriptionText.text.IsNullOrEmpty());
        _rarityObject.gameObject.SafeSetActive(enabled);
        _paginationText.gameObject.SafeSetActive(enabled && !_paginationText.text.IsNullOrEmpty());
        // Forces the layout to recompute now, so the toggled texts resize their container at once.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_uiParentTransform);
    }

    private StickerLayerDefinitions CreateLayers(StickerLayerDefinitions layersObject)
    {
        return Instantiate(layersObject, _layersParent);
    }

    private void SetOutlineMaterial(StickerStyle style)
    {
        if (style == null)
        {
            return;
        }
        _frameImage.material = style.FrameMaterial;
        _strokeOuter.color = style.ColorStrokeOuter;
        _strokeInner.color = style.ColorStrokeInner;
        _shadowInner.color = style.ColorShadowInner;
    }

    private void SetRarity(StickerRarityType rarity)
    {
        for (int i = 0; i < _rarityStars.Length; i++)
        {
            // Star i shows when i is at most the rarity's numeric value, so a value of 2 lights
            // stars 0, 1 and 2.
            _rarityStars[i].SafeSetActive(i <= (int)rarity);
        }
    }

    public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
    {
        // For a GoldenAspectRatio of 1.25 the holder scales to 0.8, and the fly-in is told to end
        // at that same scale.
        var newScale = 1f / canvasScreenManager.GoldenAspectRatio;
        _mainHolder.localScale = Vector3.one * newScale;
        _stickerAToBController.EndScale = newScale;
    }
}
}
