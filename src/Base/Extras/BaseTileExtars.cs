/*
 * Shows a tile's text extras. Two tile kinds add nothing to the base, while the steal tile swaps
 * its text rect between a narrow and a wide size, turns an effect object on or off, and formats
 * numbers. Numeric text is shortened with a suffix, coloured by its description type, and outlined
 * only for higher types. Init must run before any other member, because every other member uses
 * the rect and outline array it caches.
 */
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Layouts.Extras
{
    public class TileTextGacha : BaseTileExtars { }
    public class TileTextPassBy : BaseTileExtars { }

    public class TileTextSteal : BaseTileExtars
    {
        #region Fields

        [SerializeField] private ParticleSystem _fxOpen;


        private const float HIEGHT = 100;
        private const float CLOSE_WIDTH = 40;
        private const float OPEN_WIDTH = 76;

        private RectTransform _textRect;
        private UnityEngine.UI.Outline[] _outlines;
        private Color _outlineBaseColor;
        #endregion Fields

        #region Public

        public void Init()
        {
            _textRect = GetTextRect();
            _outlines = GetComponentsInChildren<UnityEngine.UI.Outline>();
            // Needs at least one Outline among the children. The first outline's colour is kept as
            // the one restored for large numbers.
            _outlineBaseColor = _outlines[0].effectColor;
        }

        public void SetStealStateOpen()
        {
            _textRect.sizeDelta = new Vector2(OPEN_WIDTH, HIEGHT);
        }

        public void SetStealStateClose()
        {
            _textRect.sizeDelta = new Vector2(CLOSE_WIDTH, HIEGHT);
        }

        public void ActivateFX(bool activate)
        {
            _fxOpen.gameObject.SetActive(activate);
        }

        public override void SetText(string text)
        {
            // Text that doesn't parse as a long is shown unchanged with all outlines cleared, and
            // the text colour is left as it was.
            if (long.TryParse(text, out long number))
            {
                var descType = NumberUtils.DescriptionTypeForNumber(number);
                base.SetText(number.GetShortSuffixedNumberDisplay());
                SetTextColor(descType.NumberColor(Color.white));
                foreach (var o in _outlines)
                {
                    // The outline colour comes back only when the description type's integer value
                    // is 3 or more; lower values get a clear outline.
                    o.effectColor = (int)descType >= 3 ?  _outlineBaseColor : Color.clear;
                }
            }
            else
            {
                base.SetText(text);
                foreach (var o in _outlines)
                {
                    o.effectColor = Color.clear;
                }
            }
        }

        #endregion Public
    }
}
