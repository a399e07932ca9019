/*
 * Feeds camera-relative parallax values into the materials of the sticker frame images. Initialize
 * stores the camera and registers SetValues as each image's callback, and Update asks every image
 * to rebuild its material each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.StickerSystem;

namespace BoardKings.Stickerbook
{
public class ParallaxShaderUpdater : MonoBehaviour 
{
    private const string RATIO = "_Ratio";
    private const string FORWARD = "_Forward";
    private const float OFFSET = 0.01f;

    [SerializeField] private StickerFrameImage[] _images;

    private Camera _camera;

    public void Initialize(Camera camera)
    {
        _camera = camera;
        SetAction();
    }

    private void Update()
    {
        if (_camera == null || _images == null)
        {
            return;
        }
        foreach (var img in _images)
        {
            if (img != null && img.material != null)
            {
                img.GetModifiedMaterial(img.material);
            }
        }
    }

    public void SetAction()
    {
        // With no camera set, no callback is registered, so this only takes effect after
        // Initialize has supplied a camera.
        if (_camera == null || _images == null)
        {
            return;
        }
        foreach (var img in _images)
        {
            if (img != null && img.material != null)
            {
                img.SetAction(SetValues);
            }
        }
    }

    public Material SetValues(Image image, Material mat)
    {
        Rect rect = image.rectTransform.rect;
        // Height over width: an image 200 wide and 300 tall gives 1.5.
        float ratio = rect.height / rect.width;
        // The difference in facing direction, plus the camera-to-object offset scaled by 0.01, so
        // position weighs far less than direction.
        Vector3 forward = _camera.transform.forward - transform.forward + (_camera.transform.position - transform.position) * OFFSET;
        mat.SetFloat(RATIO, ratio);
        mat.SetVector(FORWARD, forward);
        return mat;
    }
}
}
