/*
 * Tilts the sticker in response to drags. The offset from the drag start turns this object around
 * its X and Y axes within set limits, and can restore each layer's captured world rotation. On
 * release the tilt eases back to none. SetReferences must supply the layers first; until then
 * drags do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BoardKings.Stickerbook
{
public class StickerRotationController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private const float LERP_HOME_TIME = 0.2f;
	private const float ROTATION_SESITIVITY = 20f;

	[SerializeField] private float _dragLimitX = 12f;
	[SerializeField] private float _dragLimitY = 12f;
	[SerializeField] private bool _lookAt = true;
	private List<RectTransform> _allChildren = null;
	private List<Quaternion> _childrensBaseRotation = new List<Quaternion>();
	private Vector2 _dragStartPosition;

	public void SetReferences(List<RectTransform> layers)
	{
		if (layers == null)
		{
			return;
		}
		_allChildren = layers;
		_childrensBaseRotation.Clear();
		foreach (RectTransform t in _allChildren)
		{
			_childrensBaseRotation.Add(t.rotation);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
    {
    	_dragStartPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
    	if(_allChildren.IsNullOrEmpty())
		{
			return;
		}
    	// A horizontal drag turns around Y in the reverse direction: 100 pixels right gives -5
    	// degrees, and 300 pixels gives -15, clamped to -12.
    	var x = Mathf.Clamp(-(eventData.position.x - _dragStartPosition.x) / ROTATION_SESITIVITY, -_dragLimitX, _dragLimitX);
    	var y = Mathf.Clamp((eventData.position.y - _dragStartPosition.y) / ROTATION_SESITIVITY, -_dragLimitY, _dragLimitY);

		transform.rotation = Quaternion.Euler(y, x, 0);
		if (_lookAt)
		{
			LayersLookAt(_allChildren);
		}
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    	if(_allChildren.IsNullOrEmpty())
		{
			return;
		}
    	StartCoroutine(LerpToHome());
    }

    private void LayersLookAt(List<RectTransform> layers)
    {
    	for (int i = 0; i < layers.Count; i++)
    	{
    		// Each layer is reset to the world rotation recorded in SetReferences, in the same
    		// index order.
    		layers[i].rotation = _childrensBaseRotation[i];
    	}
    }

    private IEnumerator LerpToHome()
    {
    	float t = 0f;
    	var startQuaternion = transform.rotation;
    	while(t <= 1f)
    	{
			transform.rotation = Quaternion.Lerp(startQuaternion, Quaternion.identity, t);
			// Each step advances t by the frame time over 0.2, so the return takes about 0.2
			// seconds. The final assignment covers t ending short of 1.
			t += Time.deltaTime / LERP_HOME_TIME;
    		yield return new WaitForEndOfFrame();
    	}
		transform.rotation = Quaternion.identity;
    }
}
}
