/*
 * Tints an image and mirrors it horizontally at odd sibling indices, so neighbouring items
 * alternate orientation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.ProgressionMap
{
    public class ProgressionMapItem : MonoBehaviour
    {
        [SerializeField] private Image _colorImage;

        public void SetUp(Color color)
        {
            _colorImage.color = color;
            _colorImage.transform.localScale = new Vector3(transform.GetSiblingIndex() % 2 == 0 ? 1 : -1, 1, 1);
        }
    }
}
