/*
 * Camera controller for the layout tool. After Init gives it the player, each frame it turns the
 * rotator to face the player. It also fires a shake animation on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolMainCameraManager : MonoBehaviour {
    public UnityEngine.Camera GameCamera;
    [SerializeField]
    private Animator cameraShakeAnimator;
    [SerializeField]
    private Transform cameraRotator;
    private ToolManagerPlayer _player;
    private bool _isInited;

    public void Init(ToolManagerPlayer player) {
        _player = player;
        _isInited = true;
    }
    /// <summary>
    /// Does nothing until Init has run, so the player reference is never read before it is set.
    /// </summary>
    private void Update() {
        if (_isInited && cameraRotator != null) {            
            cameraRotator.LookAt(_player.transform);
        }
    }



    public void PlayBigBerthaShake() {
        cameraShakeAnimator.SetTrigger("Shake");
    }
}
