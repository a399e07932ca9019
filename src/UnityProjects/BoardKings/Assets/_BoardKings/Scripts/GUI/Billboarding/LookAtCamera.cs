/*
 * Each frame, yaws the object so its forward axis points away from the main game camera, doing
 * nothing while there is no camera.
 */
using BoardKings.GameCamera;
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    private void Update()
    {
        Camera gameCamera = RootCamera.MainGameCamera;
        
        if (gameCamera == null)
        {
            return;
        }
            
        Vector3 cameraPos = gameCamera.transform.position;
        // Matching the camera's height to the object's keeps the rotation about the vertical axis
        // only.
        cameraPos.y = transform.position.y;
        transform.rotation =  Quaternion.LookRotation(transform.position - cameraPos);
    }
}
