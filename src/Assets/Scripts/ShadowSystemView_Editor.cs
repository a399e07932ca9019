/*
 * Points a camera at a render texture with a replacement shader. It then publishes the camera's
 * view-projection matrix, clip planes, slider values, shadow color and the texture itself as
 * global shader properties for other shaders to read. ExecuteInEditMode makes Start and Update
 * also run in the editor. Start applies the replacement shader and then the values once, and
 * Update reapplies the values every frame while _updateProperties is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShadowSystemView_Editor : MonoBehaviour
{
    [SerializeField] private Camera _cam;
    [SerializeField] private RenderTexture _renderTexture;
    [SerializeField] private Shader _replacement;
    [Space]
    [SerializeField] private Color _color;
    [Range(0, 1)]
    [SerializeField] private float _biase;
    [Range(0, 1)]
    [SerializeField] private float _smooth;
    [Range(0, 1)]
    [SerializeField] private float _sampleOutSize;
    [Space]
    [SerializeField] private bool _updateProperties;
    
    private bool _initialized;
    private bool _isRecording;
    
    private const string REPLACEMENT_TAG = "SHADOWS";

    private const string PROJECTION_MATRIX = "_ProjMatrix";
    private const string NEAR_CLIP = "_NearClip";
    private const string FAR_CLIP = "_FarClip";
    private const string BIASE = "_Bias";
    private const string SLIDE_MASK = "_SampleOutSize";
    private const string REDUSE_ARTIFACTS_POWER = "_ReduseArtifactsPow";
    private const string SMOOTH = "_Smooth";
    private const string STATIC_RT = "_RenderTexDepth";
    private const string SHADOW_COLOR = "_ColorShadow";
    
    private void Start() {
        SetReplacement();
        SetValues();
    }

    [ContextMenu("SetReplacement")]
    public void SetReplacement()
    {
        // Each object is drawn with the replacement subshader whose SHADOWS tag value matches its
        // own shader's tag, and objects whose shader lacks that tag are not drawn.
        _cam.SetReplacementShader(_replacement, REPLACEMENT_TAG);
    }

    public void SetColor(Color color)
    {
        // This overrides the global color only until SetValues runs again, which is the next frame
        // when _updateProperties is ticked.
        Shader.SetGlobalColor(SHADOW_COLOR, color);
    }

    private void Update()
    {
        if (_updateProperties)
            SetValues();
    }

    public void SetValues()
    {
        _cam.targetTexture = _renderTexture;
        // Projection times world-to-camera, in that order, maps world positions straight into the
        // camera's clip space.
        Shader.SetGlobalMatrix(PROJECTION_MATRIX, _cam.projectionMatrix * _cam.worldToCameraMatrix);
        Shader.SetGlobalFloat(FAR_CLIP, _cam.farClipPlane);
        Shader.SetGlobalFloat(NEAR_CLIP, _cam.nearClipPlane);
        Shader.SetGlobalFloat(BIASE, _biase);
        Shader.SetGlobalFloat(SMOOTH, _smooth);
        Shader.SetGlobalFloat(SLIDE_MASK, _sampleOutSize);
        Shader.SetGlobalTexture(STATIC_RT, _renderTexture);
        Shader.SetGlobalColor(SHADOW_COLOR, _color);
    }
}
