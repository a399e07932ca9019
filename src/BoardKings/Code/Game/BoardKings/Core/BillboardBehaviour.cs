using UnityEngine;

namespace BoardKings.Core {
    /// <summary>
    /// Use this behaviour to have any game object (3D or 2D) always face the camera.
    /// </summary>
    public class BillboardBehaviour : MonoBehaviour {
        public BillboardBehaviour() {
        }

        public void FixedUpdate() {
            transform.LookAt(Camera.main.transform);
        }
    }
}
