/*
 * On Awake, rescales the canvas when the screen's aspect ratio differs from the CanvasScaler
 * reference resolution, and exposes the resulting scale and aspect measures through
 * ICanvasScreenManager. ResizeCanvas sets the scale factor to the smaller of the width and height
 * ratios, so the whole reference area fits on screen.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Utils.GUI
{
	public class CanvasScreenManager : MonoBehaviour, ICanvasScreenManager
    {
        private const float TALL_SCREEN_RATIO = 0.5f;

        [SerializeField]
        private RectTransform _UIContainer;

        [SerializeField]
        private float _topPadding;

        [SerializeField]
        private CanvasScaler _canvasScaler;

        #region ICanvasScreenManager implementation

        public float DependancyWidth
        {
            get { return _canvasScaler.referenceResolution.x; }
        }

        public float DependancyHeight
        {
            get { return _canvasScaler.referenceResolution.y; }
        }

        /// <summary>
        /// A screen counts as tall when width divided by height is at most 0.5; only then is the
        /// padding applied, as a downward top offset.
        /// </summary>
        public float TopPadding
        {
            get { return IsTallDevice ? -_topPadding : 0; }
        }

        public float AspectRatio
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public float DefaultAspectRatio
        {
            get { return DependancyWidth / DependancyHeight; }
        }

        public float CanvasScale
        {
            get { return _canvasScale; }
        }

        public float GoldenAspectRatio
        {
            get
            {
                float aspectRatioDifference = RelativeAspectRatio;

                return Mathf.Max(1.0f, aspectRatioDifference);
            }
        }

        /// <summary>
        /// This is above 1 on screens narrower than the reference: a 1080x1920 reference (0.5625)
        /// on a 1125x2436 screen (about 0.462) gives about 1.22. GoldenAspectRatio clamps the value
        /// to at least 1.
        /// </summary>
        public float RelativeAspectRatio
        {
            get
            {
                return DefaultAspectRatio / AspectRatio;
            }
        }

        public Vector2 ScaleRatios
        {
            get { return _scaleRatios; }
        }

        public bool IsTallDevice
        {
            get { return AspectRatio <= TALL_SCREEN_RATIO; }
        }

        private Vector2 _scaleRatios = Vector2.one;
        private float _canvasScale = 1.0f;

        #endregion

        private void ResizeCanvas()
        {
            // When MathUtils.ApproximatelyEquals treats the two ratios as equal within 0.001, the
            // scaler, ScaleRatios and CanvasScale keep their defaults.
            if (IsCloseToDefaultAspectRatio())
            {
                return;
            }

            _scaleRatios = new Vector2(Screen.width / DependancyWidth, Screen.height / DependancyHeight);

            _canvasScale = Mathf.Min(_scaleRatios.x, _scaleRatios.y);
            _canvasScaler.scaleFactor = _canvasScale;
            _UIContainer.offsetMax = new Vector2(_UIContainer.offsetMax.x, TopPadding);
        }

        private bool IsCloseToDefaultAspectRatio()
        {
            return MathUtils.ApproximatelyEquals(AspectRatio, DefaultAspectRatio, 0.001f);
        }

        public void Awake()
        {
            ResizeCanvas();
        }
	}
}
