/*
 * Shows one dot per page in a container, drawing the dots from a pool built lazily from a hidden
 * template image. Initialize rebuilds the dots, and AddPage and RemovePage adjust them. SetPage
 * fades the previous active dot to the inactive colour and the chosen one to the active colour
 * after a short delay. Page indexes map to container children in reverse order.
 */
using BoardKings.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Paging
{
    public class PageUIIndicatorController : MonoBehaviour
    {
        private const float ANIMATION_DURATION = 0.2f;
        private const float ANIMATION_DELAY = 0.1f;
        
        [SerializeField]
        private Image _iconPrefab;

        [SerializeField]
        private Color _activeColor;

        [SerializeField]
        private Color _inactiveColor;

        [SerializeField]
        private Transform _dotContainer;

        private Image _currentActiveDot;

        private int _numPages;

        private FastPool _dotPool; 
        /// <summary>
        /// The pool is created on first use from the template image.
        /// </summary>
        private FastPool DotPool
        {
            get
            {
                if (_dotPool != null)
                {
                    return _dotPool;

                }
                _dotPool = FastPoolManager.CreatePool(_iconPrefab.gameObject);
                _dotPool.NotificationType = PoolItemNotificationType.None;
                _dotPool.ParentOnCache = false;

                return _dotPool;
            }
        }

        /// <summary>
        /// Hides the template so that only pooled dots are visible.
        /// </summary>
        private void Awake()
        {
            _iconPrefab.gameObject.SafeSetActive(false);
        }

        /// <summary>
        /// ClearDots sets the count to zero and each AddPage increments it, so the final assignment
        /// repeats the same total.
        /// </summary>
        public void Initialize(int numOfPages)
        {
            ClearDots();

            for (int i = 0; i < numOfPages; i++)
            {
                AddPage();
            }
            _numPages = numOfPages;
        }

        public void AddPage()
        {
            Image newPageImage = DotPool.FastInstantiate<Image>(_dotContainer);
            newPageImage.color = _inactiveColor;
            newPageImage.gameObject.SafeSetActive(true);
            _numPages++;
        }


        /// <summary>
        /// Removes the first child. If that child is the active dot, the reference is cleared so
        /// SetPage will not later fade a pooled object.
        /// </summary>
        public void RemovePage()
        {
            var item = _dotContainer.GetChild(0);
            if(item == null)
            {
                return;
            }
            if(_currentActiveDot && _currentActiveDot.transform == item)
            {
                _currentActiveDot = null;
            }
            DotPool.FastDestroy(item);
        }


        /// <summary>
        /// Indexes at or past the page count are ignored.
        /// </summary>
        public void SetPage(int pageIndex)
        {
            if(pageIndex >= _numPages)
            {
                return;
            }
            if (_currentActiveDot != null)
            {
                _currentActiveDot.DOColor(_inactiveColor, ANIMATION_DURATION).SetEase(Ease.OutCubic);
            }

            // For example, with 4 pages, page 0 is child 3 and page 3 is child 0.
            var siblingIndex = _numPages - 1 - pageIndex;

            //MUST KEEP: The dots are placed in Horizontal Layout Group - which requires to be in visual order.
            //but logically they should be first created with pageIndex = 0, and then pageIndex = 1, ....
            var dot = _dotContainer.GetChild(siblingIndex);
            if(dot == null)
            {
                return;
            }

            var image = dot.GetComponent<Image>();
            if(image == null)
            {
                return;
            }
            // The delay lets the previous dot start fading out before this one lights up.
            image.DOColor(_activeColor, ANIMATION_DURATION).SetEase(Ease.InCubic).SetDelay(ANIMATION_DELAY);
            _currentActiveDot = image;
        }

        /// <summary>
        /// Walks the children from last to first, returning each to the pool.
        /// </summary>
        private void ClearDots()
        {
            for(int i = _dotContainer.childCount - 1; i > -1; i--)
            {
                var child = _dotContainer.GetChild(i);
                DotPool.FastDestroy(child);
            }
            _numPages = 0;
        }
    }
}
