/*
 * Maps die faces 1 to 6 to Euler-angle offsets set in the Inspector and returns them as rotations;
 * DiceAnimationView combines two of them to turn a die's model.
 */
using UnityEngine;

namespace BoardKings.Dice
{
    public class DieFaceMapper : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _face1;

        [SerializeField]
        private Vector3 _face2;

        [SerializeField]
        private Vector3 _face3;

        [SerializeField]
        private Vector3 _face4;

        [SerializeField]
        private Vector3 _face5;

        [SerializeField]
        private Vector3 _face6;

        public Quaternion GetFaceOffset(int dieFace, bool reverse = false)
        {
            Vector3 offset = Vector3.zero;
            switch (dieFace)
            {
                case 1: offset = _face1; break;
                case 2: offset = _face2; break;
                case 3: offset = _face3; break;
                case 4: offset = _face4; break;
                case 5: offset = _face5; break;
                case 6: offset = _face6; break;
            }

            // Reverse negates all three angles. A face outside 1 to 6 keeps a zero offset and
            // yields the identity rotation.
            return Quaternion.Euler(((reverse == true) ? -1 : 1) * offset);
        }
    }
}
