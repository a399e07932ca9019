/*
 * Renders a shadow map with a camera that uses a replacement shader, and publishes the map and its
 * parameters as global shader values. Start picks the first preferred preset whose texture format
 * the device supports, or the fallback, applies its rotation and format, and leaves the camera off
 * with a white texture as the global map. RedrawShadows turns the camera on for one frame.
 * StartRecording keeps it on until StopRecording. Initialize pushes the projection, clip planes,
 * preset values and color. It runs on the first redraw, after a color change, and when the
 * mediator moves the board.
 */
using strange.extensions.mediation.impl;
using System;
using System.Collections;
using UnityEngine;

namespace BoardKings.EffectCamera
{
    public class ShadowSystemView : View
    {
        /// <summary>
        /// One quality preset. The rotation of Rotation is copied onto the pivot when the preset is
        /// chosen.
        /// </summary>
        [Serializable]
        private class ShadowProperties
        {
            public RenderTextureFormat Format;
            [Range(0, 1)]
            public float Biase;
            [Range(0, 1)]
            public float SlideMask;
            [Range(0, 1)]
            public float ReduceArtifacts;
            [Range(0.5f, 0.999f)]
            public float Smooth;
            public Transform Rotation;
        }

        [SerializeField]
        private Camera _cam;
        [SerializeField]
        private RenderTexture _renderTexture;
        [SerializeField]
        private Shader _replacement;
        [SerializeField]
        private Transform _rotationPivot;
        [SerializeField]
        private Color _color;
        [SerializeField, Space]
        private ShadowProperties _fallbackShadow;
        [SerializeField]
        private ShadowProperties[] _hopefullShadows;
        [Space, SerializeField]
        private bool _updateProperties;
        /// <summary>
        /// Set in Start when a preferred format is supported; while it is false the fallback preset
        /// is used.
        /// </summary>
        [SerializeField]
        private bool _useHopefullFormat;


        //Shader parameter names
        private const string REPLACEMENT_TAG = "SHADOWS";
        private const string PROJECTION_MATRIX = "_ProjMatrix";
        private const string NEAR_CLIP = "_NearClip";
        private const string FAR_CLIP = "_FarClip";
        private const string BIASE = "_Biase";
        private const string SLIDE_MASK = "_Slide_Area";
        private const string REDUSE_ARTIFACTS_POWER = "_Reduse_Art_Pow";
        private const string SMOOTH = "_Smooth";
        private const string STATIC_RT = "_RT";
        private const string SHADOW_COLOR = "_Color_Shadow";


        private ShadowProperties _runtimeShadows;
        private bool _initialized;
        private bool _isRecording;

        protected override void Start()
        {
            base.Start();
            // Array order is preference order, and the first supported format wins.
            for (var i = 0; i < _hopefullShadows.Length; i++)
            {
                if (SystemInfo.SupportsRenderTextureFormat(_hopefullShadows[i].Format))
                {
                    _runtimeShadows = _hopefullShadows[i];
                    _useHopefullFormat = true;
                    break;
                }
            }

            if (!_useHopefullFormat)
            {
                _runtimeShadows = _fallbackShadow;
            }

            _rotationPivot.rotation = _runtimeShadows.Rotation.rotation;
            _renderTexture.format = _runtimeShadows.Format;
            // Objects are drawn with the replacement subshader whose "SHADOWS" tag value matches
            // their own shader's tag, and objects without the tag aren't drawn.
            _cam.SetReplacementShader(_replacement, REPLACEMENT_TAG);
            // The global map is plain white until Initialize binds the render texture.
            Shader.SetGlobalTexture(STATIC_RT, Texture2D.whiteTexture);
            // Off by default, so the camera renders only for redraws and while recording.
            _cam.enabled = false;
        }

        public void RedrawShadows()
        {
            _cam.enabled = true;
            if (!_initialized)
            {
                Initialize();
            }

            // While recording the camera must stay on, so no turn-off is scheduled.
            if (!_isRecording)
            {
                StartCoroutine(TurnOffCoroutine());
            }

        }

        public void StartRecording()
        {
            _cam.enabled = true;
            _isRecording = true;
            // Cancels any pending turn-off from an earlier redraw, which would otherwise disable
            // the camera mid-recording.
            StopAllCoroutines();
        }

        public void StopRecording()
        {
            _cam.enabled = false;
            _isRecording = false;
        }

        public void SetNewColor(Color color)
        {
            _color = color;
            // Clearing the flag makes RedrawShadows run Initialize again, which pushes the new
            // color.
            _initialized = false;
            RedrawShadows();
        }

        public void Initialize()
        {
            _cam.targetTexture = _renderTexture;
            // Projection times view maps world positions into the shadow camera's clip space. The
            // view transform applies first, so this order is required.
            Shader.SetGlobalMatrix(PROJECTION_MATRIX, _cam.projectionMatrix * _cam.worldToCameraMatrix);
            Shader.SetGlobalFloat(FAR_CLIP, _cam.farClipPlane);
            Shader.SetGlobalFloat(NEAR_CLIP, _cam.nearClipPlane);
            Shader.SetGlobalFloat(BIASE, _runtimeShadows.Biase);
            Shader.SetGlobalFloat(SLIDE_MASK, _runtimeShadows.SlideMask);
            Shader.SetGlobalFloat(SMOOTH, _runtimeShadows.Smooth);
            Shader.SetGlobalFloat(REDUSE_ARTIFACTS_POWER, _runtimeShadows.ReduceArtifacts);
            Shader.SetGlobalTexture(STATIC_RT, _renderTexture);
            Shader.SetGlobalColor(SHADOW_COLOR, _color);
            _initialized = true;
        }

        private IEnumerator TurnOffCoroutine()
        {
            // Waiting for the end of the frame lets the camera render once before it is disabled.
            // Several redraws in one frame each schedule their own turn-off.
            yield return new WaitForEndOfFrame();
            _cam.enabled = false;
        }
    }
}
