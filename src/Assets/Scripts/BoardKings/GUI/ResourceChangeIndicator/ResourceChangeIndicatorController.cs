/*
 * Shows a floating "+N" or "-N" popup with a resource icon, pinned to a world point that is
 * re-projected onto the UI canvas every frame. Setup must run before the first Update, because
 * Update reads the animator, tween list and canvas that Setup assigns; as pooled objects are
 * reused, each Setup resets that state. Update fires OnIsRecycleable once the popup animation has
 * ended and no flying icons remain. TweenPopuplationToBalance spawns pooled icons that fly from
 * the popup to a balance pivot, and each finished flight returns the oldest spawned icon to its
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.GUI.UICanvas;
using MideRel.Extensions;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using MideRel.JellyTween.Base.Easing;
using strange.extensions.signal.impl;
using UnityEngine;

#pragma warning disable 0649

namespace BoardKings.GUI.ResourceChangeIndicator {

public class ResourceChangeIndicatorController : MonoBehaviour {

    /// <summary>
    /// Timings in seconds: the wait before the first flying icon and the gap between icons.
    /// </summary>
    private const float ICONS_TO_BALANCE_INITIAL_DELAY = 0.1f;
    private const float ICONS_TO_BALANCE_INTERVAL = 0.1f;
    /// <summary>
    /// Flight duration for a distance of half the screen diagonal; longer or shorter flights scale
    /// linearly from it.
    /// </summary>
    private const float ICONS_TO_BALANCE_BASE_DURATION = 0.6f;
    /// <summary>
    /// Flying icons are drawn at 0.6 of the popup scale, so scale 1.5 gives 0.9.
    /// </summary>
    private const float ICONS_TO_BALANCE_SCALE_MULTIPLIER = 0.6f;

    [SerializeField]
    private List<ResourceChangeMapping> _icons;
    [SerializeField]
    private UnityEngine.UI.Image _currentIcon;
    [SerializeField]
    private UnityEngine.UI.Text _amountLabel;
    [SerializeField]
    private UnityEngine.UI.Text _signLabel;
    [SerializeField]
    private float _defaultSignTextSize;
    [SerializeField]
    private float _defaultAmountTextSize;
    [SerializeField]
    private RectTransform _iconPivotRectTransform;

    [SerializeField]
    private Color _positiveTextColor;
    [SerializeField]
    private Color _positiveOutlineTextColor;
    [SerializeField]
    private Color _negativeTextColor;
    [SerializeField]
    private Color _negativeOutlineTextColor;

    private IMainUICanvas _mainUICanvas;
    private Animator _animator;
    /// <summary>
    /// Re-projected to canvas space on every Update, so the popup follows this point as the camera
    /// moves.
    /// </summary>
    public Vector3 _worldPosition;

    /// <summary>
    /// State name hashes passed to Animator.Play, not trigger parameters.
    /// </summary>
    private static readonly int ShowPositivePopup = Animator.StringToHash ("PopUp");
    private static readonly int ShowNegativePopup = Animator.StringToHash ("PopUp Negative");

    /// <summary>
    /// Flying icons in the order they were spawned; each completed tween removes the first entry,
    /// so the list empties in spawn order.
    /// </summary>
    private List<GameObject> _currentPopuplationTweensList;
    private Transform _balancePivotTransform;
    private FastPool _iconsToBalanceFastPool;

    /// <summary>
    /// Half the screen diagonal in pixels, read once when the component is created; at 1920x1080 it
    /// is about 1101, so a 1101-pixel flight takes 0.6 s.
    /// </summary>
    private readonly float _iconsToBalanceNormalizeDivisor =
        Mathf.Sqrt (Mathf.Pow ((float)Screen.height, 2f) + Mathf.Pow ((float)Screen.width, 2f)) / 2f;
    /// <summary>
    /// Dispatched on each Update while the finish conditions hold, not just once, so a listener is
    /// expected to detach when it reacts.
    /// </summary>
    public Signal<ResourceChangeIndicatorController> OnIsRecycleable = new Signal<ResourceChangeIndicatorController>();

    public void Setup(ResourceChangeType type, long amount, Vector3 worldPosition, IMainUICanvas canvas,
                      Transform balancePivotTransform,
                      float scale = 1f,
                      FastPool iconsToBalanceFastPool = null) {
        // A fresh list drops any icons tracked by a previous use of this pooled object.
        _animator = GetComponent<Animator>();
        _currentPopuplationTweensList = new List<GameObject>();
        _mainUICanvas = canvas;
        _balancePivotTransform = balancePivotTransform;
        _iconsToBalanceFastPool = iconsToBalanceFastPool;

        // Zero is treated as positive and shows as "+0".
        bool isNegative = amount < 0;

        var mapping = _icons.Find (m => m.ChangeType == type);
        if (mapping != null) {
            _currentIcon.sprite = mapping.ChangeIcon;
            _currentIcon.rectTransform.localScale = Vector3.one * scale;
        }
        _currentIcon.enabled = mapping != null;

        // Font sizes scale with the popup and are rounded; a default of 40 at scale 1.5 gives 60.
        _signLabel.fontSize = Mathf.RoundToInt (_defaultSignTextSize * scale);
        _amountLabel.fontSize = Mathf.RoundToInt (_defaultAmountTextSize * scale);

        // Only the magnitude goes in the amount label, because the sign has its own label; -250
        // shows "250" next to "-".
        _amountLabel.text = Mathf.Abs ((float)amount).ToString ("0");

        if (isNegative) {
            SetSignBaseProperties ("-", _negativeTextColor, _negativeOutlineTextColor);
        } else {
            SetSignBaseProperties ("+", _positiveTextColor, _positiveOutlineTextColor);
        }

        int animTrigger = isNegative ? ShowNegativePopup : ShowPositivePopup;

        // Plays the state on layer 0 from normalized time 0, so a reused popup restarts its
        // animation instead of resuming it.
        _animator.Play (animTrigger, 0, 0f);

        _worldPosition = worldPosition;
        // Positions the popup at once, so it does not draw for a frame at its previous spot.
        SimulateWorldPosition (_worldPosition, canvas);
    }

    private void SetSignBaseProperties(string sign, Color textColor, Color outlineColor) {
        _signLabel.text = sign;
        _signLabel.color = textColor;
        SetOutlineComponents (_signLabel.gameObject, outlineColor);

        _amountLabel.color = textColor;
        SetOutlineComponents (_amountLabel.gameObject, outlineColor);
    }

    /// <summary>
    /// Recolors every Outline component on the object, not just the first.
    /// </summary>
    private void SetOutlineComponents(GameObject outlineGameObject, Color color) {
        UnityEngine.UI.Outline[] outlineComponentArray = outlineGameObject.GetComponents<UnityEngine.UI.Outline> ();
        foreach (var outlineComponent in outlineComponentArray) {
            outlineComponent.effectColor = color;
        }
    }

    /// <summary>
    /// Spawns one icon per unit of amount, 0.1 s apart after a 0.1 s wait, each tweening to the
    /// balance pivot's world position; amount 0 or less spawns nothing.
    /// </summary>
    private IEnumerator TweenPopuplationToBalance (int amount, float scale, bool isOnTutorial = false) {
        yield return
            new WaitForSeconds (ICONS_TO_BALANCE_INITIAL_DELAY);

        var iconPivotParentTransform = _iconPivotRectTransform.parent;
        var rectTransform = transform as RectTransform;
        var iconBalanceRectTransform = _balancePivotTransform as RectTransform;

        for (int i = 0;
             i < amount;
             i++) {
            var target = _iconsToBalanceFastPool.FastInstantiate();
            var targetTransform = target.transform;
            var targetRectTransform = targetTransform as RectTransform;
            //we have to change parent to canvas before doing these calculations
            //otherwise in case uiCanvas renderMode is camera, position offsets
            //that are caused by the canvas scale w.r.t. camera distance will be wrong
            targetTransform.SetParent(rectTransform.parent, false);
            targetTransform.localScale = Vector3.one * scale * ICONS_TO_BALANCE_SCALE_MULTIPLIER;

            //first abuse this _iconPivotRectTransform to set new parent without changing current pos
            _iconPivotRectTransform.SetParent(rectTransform.parent, true);
            //then use its anchored pos wrt its siblings with new parent
            targetRectTransform.anchoredPosition = _iconPivotRectTransform.anchoredPosition;
            //and set parent back
            _iconPivotRectTransform.SetParent(iconPivotParentTransform, true);

            // Moves the icon to the front of its sibling list, so it draws behind later siblings.
            targetTransform.SetAsFirstSibling();
            var startPos = rectTransform.anchoredPosition;
            var endPos = iconBalanceRectTransform.anchoredPosition;

            // Duration scales with the distance from the popup to the pivot, measured in anchored
            // positions.
            float tweenDuration = ICONS_TO_BALANCE_BASE_DURATION * Vector2.Distance(startPos, endPos) / _iconsToBalanceNormalizeDivisor;
            var populationTween = target.Play<MoveTween> (iconBalanceRectTransform.position, tweenDuration,
                                                          EaseType.easeInOutCubic, 0);
            populationTween.PlayOnStart = true;
            // Each completion destroys the oldest tracked icon, whichever tween actually finished.
            populationTween.OnTweenComplete = OnPopuplationTweenComplete;
            _currentPopuplationTweensList.Add (target);

            yield return
                new WaitForSeconds (ICONS_TO_BALANCE_INTERVAL);
        }

        yield return null;
    }

    private void OnPopuplationTweenComplete() {
        _iconsToBalanceFastPool.FastDestroy (_currentPopuplationTweensList.PopFirst());
    }

    #region Unity methods

    /// <summary>
    /// The popup is recyclable only when layer 0 has played its current state to the end, is not
    /// blending into another, and no flying icons are tracked.
    /// </summary>
    public void Update() {
        if (
                _animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1 &&
                !_animator.IsInTransition (0) &&
                _currentPopuplationTweensList.IsNullOrEmpty()
        ) {
            OnIsRecycleable.Dispatch (this);
        }
        SimulateWorldPosition (_worldPosition, _mainUICanvas);
    }

    #endregion

    /// <summary>
    /// Converts the world point through Camera.main into the canvas's anchored space.
    /// </summary>
    private void SimulateWorldPosition(Vector3 worldPosition, IMainUICanvas canvas) {
        RectTransform rectTransform = transform as RectTransform;
        rectTransform.anchoredPosition =
            canvas.GetCanvasPosition (Camera.main, worldPosition);
    }
}
}
