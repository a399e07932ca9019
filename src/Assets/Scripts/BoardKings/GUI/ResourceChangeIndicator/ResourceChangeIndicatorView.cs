/*
 * Owns the pool of resource popups and decides when each one appears. Popups at the same world
 * position are spaced at least 0.5 s apart, and a forced delay defers a popup. Each popup is given
 * the shared pool of flying icons, and it is returned to the popup pool when it signals that it is
 * recyclable.
 */
using System.Collections;
using BoardKings.GUI.UICanvas;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.ResourceChangeIndicator {

public class ResourceChangeIndicatorView : View {

    public const float DEFAULT_INDICATOR_SCALE = 1f;

	[SerializeField]
	private const float CONSECUTIVE_POPUP_DELAY = 0.5f;

	[SerializeField]
	private ResourceChangeIndicatorController _popupPrefab;
    [SerializeField]
    private Transform _scorePivotTransform;
    [SerializeField]
    private Transform _gemPivotTransform;
    [SerializeField]
    private Sprite _populationIconOutlined;

	private FastPool _popupPool;
	/// <summary>
	/// Position and scheduled time of the most recent popup; the time can lie in the future when
	/// that popup is still delayed.
	/// </summary>
	private Vector3 _lastWorldPosition = Vector3.zero;
	private float _lastPopupTime;

	private FastPool _iconToBalancePool;

	/// <summary>
	/// A template icon is built only to seed the pool, then destroyed; the pool creates its own
	/// copies from it.
	/// </summary>
	protected override void Awake() {
		_popupPool = new FastPool(_popupPrefab.gameObject);

        var iconOutlined = new BoardKings.GUI.ResourceChangeIndicator.ResourceChangeIconToBalance(_populationIconOutlined);
        _iconToBalancePool = new FastPool (iconOutlined.IconGameObject, transform);
        GameObject.Destroy (iconOutlined.IconGameObject);
	}

	/// <summary>
	/// A forced delay wins over everything else. Otherwise a popup at the same position as the last
	/// one waits out the rest of the 0.5 s gap. Example: a forced delay of 1 at t=0 sets the last
	/// time to 1; a same-position popup at t=0.2 gets a remaining time of 1.3 and shows at 1.5.
	/// </summary>
	public void ShowPopupAtPosition(ResourceChangeType type, long amount, Vector3 worldPosition,
                                    IMainUICanvas canvas,
                                    float forcedDelay,
                                    float scale,
                                    bool isOnTutorial = false)
    {
        float timeSinceLastPopup = Time.time - _lastPopupTime;
        float remainingTimeForNextPopup = CONSECUTIVE_POPUP_DELAY - timeSinceLastPopup;

        if (forcedDelay > 0f) {
            _lastPopupTime = Time.time + forcedDelay;
			StartCoroutine (CreatePopupDelayed(type, amount, worldPosition, forcedDelay, canvas, scale, isOnTutorial));
        } else if (_lastWorldPosition == worldPosition && remainingTimeForNextPopup > 0f) {
            _lastPopupTime = Time.time + remainingTimeForNextPopup;
            StartCoroutine (CreatePopupDelayed(type, amount, worldPosition, remainingTimeForNextPopup, canvas, scale, isOnTutorial));
        } else {
            _lastPopupTime = Time.time;
            CreatePopup(type, amount, worldPosition, canvas, scale, isOnTutorial);
        }

        _lastWorldPosition = worldPosition;
	}

	private IEnumerator CreatePopupDelayed(ResourceChangeType type, long amount, Vector3 worldPosition,
                                           float delay, IMainUICanvas canvas, float scale, bool isOnTutorial = false) {
		yield return new WaitForSeconds (delay);
        CreatePopup (type, amount, worldPosition, canvas, scale, isOnTutorial);
	}

    private void CreatePopup(ResourceChangeType type, long amount, Vector3 worldPosition,
                             IMainUICanvas canvas, float scale, bool isOnTutorial = false) {
        var popup = _popupPool.FastInstantiate<ResourceChangeIndicatorController>(transform);
        // During the tutorial, icons fly to the gem pivot instead of the score pivot.
        var targetPivot = isOnTutorial ? _gemPivotTransform : _scorePivotTransform;
        popup.Setup (type, amount, worldPosition, canvas, targetPivot, scale, _iconToBalancePool);
        // Subscribes on each creation; RecycleThePopup unsubscribes, so a reused popup never
        // carries two listeners.
        popup.OnIsRecycleable.AddListener (RecycleThePopup);
    }


	private void RecycleThePopup(ResourceChangeIndicatorController popupToRecycle) {
		popupToRecycle.OnIsRecycleable.RemoveListener (RecycleThePopup);
		_popupPool.FastDestroy (popupToRecycle.gameObject);
	}
}
}
