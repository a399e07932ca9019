/*
 * Moves a holder between two anchored points in a single jump and returns a promise tied to that
 * move. It also fades a backdrop image in or out.
 */
using System;
using BoardKings.Utils;
using DG.Tweening;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Stickerbook
{
public class HolderAToBController : MonoBehaviour
{
    private const float BG_ALPHA = 0.5f;

    [SerializeField] private Image _backgroundImage;

    public IPromise ShowBackGround()
    {
        if (_backgroundImage == null)
        {
            return Promise.Resolved();
        }
        _backgroundImage.color = Color.clear;
        _backgroundImage.DOFade(BG_ALPHA, 1f);
        // Resolves at once, so callers do not wait for the one-second fade.
        return Promise.Resolved();
    }

    public IPromise HideBackGround()
    {
        if (_backgroundImage == null)
        {
            return Promise.Resolved();
        }
        _backgroundImage.color = Color.clear;
        _backgroundImage.DOFade(0, 1f);
        return Promise.Resolved();
    }

    public IPromise HolderAToBJump(Vector3 startLocation, Vector3 endLocation, Vector3 startScale, float endScale,
                                   RectTransform movingTr, float lerpTime, bool isBack, Action StartAction)
    {
        Promise promise = new Promise();
        if (StartAction != null)
        {
            // Runs before the null check, so it fires even when there is nothing to move.
            StartAction();
        }
        if (movingTr == null)
        {
            return Promise.Resolved();
        }
        movingTr.gameObject.SafeSetActive(false);
        // Only the x and y of the start location are used for the anchored position.
        movingTr.anchoredPosition = startLocation;
        movingTr.localScale = startScale;
        movingTr.gameObject.SafeSetActive(true);
        // One jump with power 10 over lerpTime. The promise resolves when this tween completes,
        // not the scale tween.
        var tween = movingTr.DOJumpAnchorPos(endLocation, 10f, 1, lerpTime).SetEase(Ease.OutBack);
        if (!isBack)
        {
            movingTr.DOScale(endScale, lerpTime).SetEase(Ease.OutBack);
        }
        else
        {
            // The return trip uses InBack, which dips back before moving toward endScale.
            movingTr.DOScale(endScale, lerpTime).SetEase(Ease.InBack);
        }
        tween.OnComplete(promise.Resolve);
        return promise;
    }
}
}
