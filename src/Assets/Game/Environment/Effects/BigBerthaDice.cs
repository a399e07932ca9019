/*
 * Shows a given die side by setting the mapped die model's local rotation to the face offset its
 * mapper returns for that side.
 */
using UnityEngine;
using BoardKings.Dice;
namespace  BoardKings.Effects
{
    public class BigBerthaDice : MonoBehaviour
    {
        [SerializeField]
        private DieFaceMapper _diceFaceMapper;

        public void RotateDice(int diceSide) => _diceFaceMapper.transform.localRotation = _diceFaceMapper.GetFaceOffset(diceSide);       
    }
}
