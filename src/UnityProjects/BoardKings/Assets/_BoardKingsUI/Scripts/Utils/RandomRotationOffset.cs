/*
 * On start, replaces the local rotation with random Euler angles, each between 0 and that axis's
 * configured maximum. Axes with a zero maximum stay at 0.
 */
using UnityEngine;

namespace BoardKings.Utils
{
    public class RandomRotationOffset : MonoBehaviour
    {
        [Tooltip("max rotation offset for each axis")]
        [SerializeField]
        private Vector3 _rotationMaxOffset;

        private void Start()
        {
            float xRot = _rotationMaxOffset.x != 0 ? Random.Range(0, _rotationMaxOffset.x) : 0;
            float yRot = _rotationMaxOffset.y != 0 ? Random.Range(0, _rotationMaxOffset.y) : 0;
            float zRot = _rotationMaxOffset.z != 0 ? Random.Range(0, _rotationMaxOffset.z) : 0;

            transform.localRotation = Quaternion.Euler(new Vector3(xRot, yRot, zRot));
        }
    }    
}
