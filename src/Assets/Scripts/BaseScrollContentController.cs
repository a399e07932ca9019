/*
 * Base for scroll lists that forwards snapping, centering and input toggling to a serialized
 * ScrollSnapper, which must be assigned before any call. Subclasses can override these virtual
 * calls and can use the item template and root fields.
 */
using UnityEngine;

namespace BoardKings.Utils.GUI
{
	public class BaseScrollContentController : MonoBehaviour
	{
	    [SerializeField]
	    protected ScrollSnapper _scrollSnapper;
	    [SerializeField]
	    protected GameObject _genericItem;
	    [SerializeField]
	    protected Transform _itemRoot;

	    public Transform SnappingCenter
        {
            get { return _scrollSnapper.SnappingCenter; }
        }

        public virtual void SnapToIndex(int itemIndex, bool immediate = false)
        {
            _scrollSnapper.SnapToItemIndex(itemIndex, immediate);
        }

        public virtual void ForceItemToCenter(int itemIndex)
        {
            _scrollSnapper.ForceItemToCenter(itemIndex);
        }

        public virtual void SetScrollIntractability(bool isInterctable)
        {
            _scrollSnapper.SetScrollActiveState(isInterctable);
        }
	}
}
