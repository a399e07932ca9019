/*
 * Wraps one serialized Text and one Image as a label-and-icon widget. The label's text and colour
 * read and write the Text directly, and the icon's sprite and tint are set through two methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Base
{
    public class BaseIconLabelView : MonoBehaviour
    {
        [SerializeField]
        private Text _text;

        [SerializeField]
        private Image _icon;

        public string Label
        {
            get { return _text.text; }
            set { _text.text = value; }
        }

        public Color LabelColor
        {
            get { return _text.color; }
            set { _text.color = value; }
        }

        public void SetIconSprite(Sprite sprite)
        {
            _icon.sprite = sprite;
        }

        public void SetIconColor(Color color)
        {
            _icon.color = color;
        }
    }
}
