using UnityEngine;

namespace BoardKings.Layouts.Extras
{
    // A text shown on a tile (steal sum, gacha count, pass-by reward)
    public class BaseTileExtars : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Text _text;

        public virtual void SetText(string text)
        {
            _text.text = text;
        }

        public void SetTextColor(Color color)
        {
            _text.color = color;
        }

        public RectTransform GetTextRect()
        {
            return _text.rectTransform;
        }
    }
}
