/*
 * Holds the tutorial box's Inspector-assigned references and camera effect settings. It relays
 * trigger strings to listeners, including TutorialBoxMediator, through one signal. It offers the
 * same ILayoutBox members as LayoutBox, adding the zoom, shake and signal data.
 */
using BoardKings.GameCamera;
using BoardKings.Tutorial.Effects;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace BoardKings.Board
{
    public class TutorialBoxView : View, ILayoutBox
    {
        [SerializeField] private Animator _animator = null;
        [SerializeField] private MeshRenderer[] _unlitThemeRenderers = null;
        [SerializeField] private Text _layoutLabel = null;
        [SerializeField] private Outline _layoutOutline = null;
        [SerializeField] private SpriteRenderer _logo = null;
        /// <summary>
        /// A duration left at the default 0 gives the fast zoom-out move no time span.
        /// </summary>
        [SerializeField] private float _zoomOutFastDuration = 0f;
        [SerializeField] private CameraDirectionData _zoomOutFastDirectionData = null;
        [SerializeField] private float _zoomInSlowDuration = 0f;
        [SerializeField] private CameraDirectionData _zoomInSlowDirectionData = null;
        [SerializeField] private CameraShakeData _cameraShakeData = null;

        /// <summary>
        /// Readonly, so listeners can't replace the signal, though they can add and remove
        /// handlers.
        /// </summary>
        public readonly Signal<string> OnAnimationEventTriggeredSignal = new Signal<string>();

        public Animator Animator { get { return _animator; } }
        public MeshRenderer[] UnlitThemeRenderers { get { return _unlitThemeRenderers; } }
        public Text LayoutLabel { get { return _layoutLabel; } }
        public Outline LayoutOutline { get { return _layoutOutline; } }
        public SpriteRenderer Logo { get { return _logo; } }
        public GameObject GameObject { get { return gameObject; } }

        public float ZoomOutFastDuration { get { return _zoomOutFastDuration; } }
        public CameraDirectionData ZoomOutFastDirectionData { get { return _zoomOutFastDirectionData; } }

        public float ZoomInSlowDuration { get { return _zoomInSlowDuration; } }
        public CameraDirectionData ZoomInSlowDirectionData { get { return _zoomInSlowDirectionData; } }

        public CameraShakeData CameraShakeData { get { return _cameraShakeData; } }

        /// <summary>
        /// Passes the trigger on unchanged to every current listener. With no listener the call has
        /// no effect.
        /// </summary>
        public void OnAnimationEventTriggered(string trigger)
        {
            OnAnimationEventTriggeredSignal.Dispatch(trigger);
        }
    }
}
