/*
 * Plays the sticker's fly-in. The sticker moves from a world point to its resting anchored
 * position with a slight overshoot while the backdrop fades in, then settles to rest at EndScale
 * and resolves the promise. EndScale must be set before this runs; the parallax controller sets it
 * when it adapts to the screen size.
 */
using BoardKings.Utils;
using BoardKings.Utils.RSGPromiseExtensions;
using DG.Tweening;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Stickerbook
{
public class StickerAToBController : MonoBehaviour
{
    private const float BG_ALPHA = 0.784f;
    private const float OVERSHOOT_MULTIPLIER = 0.1f;

    [SerializeField] private RectTransform _stickerTransform;
    [SerializeField] private Image _backgroundImage;
    [SerializeField] private Vector3 _startPositionOffset;
    [SerializeField] private float _startScale;
    [SerializeField] private float _lerpTime;
    [SerializeField] private AnimationCurve _tweenEaseCurve;

    private RectTransform[] _allLayers;
    private Vector3 _finalPosition;

    public float EndScale { get; set; }

    public RSG.IPromise StickerAToB(Vector3 startLocation, RectTransform[] layers)
    {
        RSG.Promise promise = new RSG.Promise();
        if (layers.IsNullOrEmpty())
        {
            promise.RejectWithGenericException("Layer defenitions are null or empty");
            return promise;
        }
        _stickerTransform.gameObject.SafeSetActive(false);
        // The position the sticker already holds is taken as the destination, so it must be in its
        // rest pose before each call.
        _finalPosition = _stickerTransform.anchoredPosition3D;
        _allLayers = layers;
        // The world start point is converted into the sticker's local space and used as the
        // starting anchored position.
        var localStartPosition = _stickerTransform.InverseTransformPoint(startLocation);
        _stickerTransform.anchoredPosition3D = localStartPosition + _startPositionOffset;
        _stickerTransform.localScale = Vector3.one * _startScale;
        _stickerTransform.gameObject.SafeSetActive(true);
        // Overshoots by 0.1 on every axis, and by 0.1 in scale, before TweenBack corrects it.
        var tween = _stickerTransform.DOAnchorPos3D(_finalPosition + Vector3.one * OVERSHOOT_MULTIPLIER, _lerpTime).SetEase(_tweenEaseCurve);
        _stickerTransform.DOScale(EndScale + OVERSHOOT_MULTIPLIER, _lerpTime).SetEase(_tweenEaseCurve);
        _backgroundImage.color = Color.clear;
        _backgroundImage.DOFade(BG_ALPHA, _lerpTime);
        tween.OnComplete(() =>
            {
                TweenBack(promise);
            }
        );
        DollyZoomOut(layers);
        return promise;
    }

    private void TweenBack(RSG.Promise promise)
    {
        // Scale snaps back to the start scale, then grows to EndScale in a third of the fly-in
        // time.
        _stickerTransform.localScale = Vector3.one * _startScale;
        var tween = _stickerTransform.DOAnchorPos3D(_finalPosition, _lerpTime / 3f);
        _stickerTransform.DOScale(EndScale, _lerpTime / 3f);
        tween.OnComplete(promise.Resolve);
    }

    private void DollyZoomOut(RectTransform[] layers)
    {
        for (int i = 0; i < layers.Length; i++)
        {
            // Reads _allLayers, which must be assigned before this runs.
            layers[i].DOLocalMoveZ(_allLayers[i].localPosition.z, _lerpTime);
            layers[i].DOScale(_allLayers[i].localScale, _lerpTime);
        }
    }
}
}
