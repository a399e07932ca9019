/*
 * Splits a fill image into slices. Setting AmountOfSlices turns on that many slice images with
 * decreasing fill and hides the rest, and reslices only when the value changes. SetOverlayFill and
 * SetSlicesColors adjust the overlay and the tints separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.SlicedUIImage
{
    public class SlicedUIImage : MonoBehaviour
    {
        [SerializeField] private Image _overlaySlice;
        [SerializeField] private List<Image> _imageSlices;

        public int AmountOfSlices
        {
            set
            {
                // Setting the same value again does nothing. The stored value starts at 0, so
                // setting 0 first does not slice.
                if (_lastKnownAmount == value)
                {
                    return;
                }
                
                _lastKnownAmount = value;
                Slice(value);
            }
        }

        private int _lastKnownAmount;
        
        public void SetOverlayFill(float fillAmount)
        {
            if (_overlaySlice == null)
            {
                return;
            }

            _overlaySlice.fillAmount = fillAmount;
        }
        
        public void SetSlicesColors(List<Color> colors)
        {
            for (int i = 0; i < _imageSlices.Count; i++)
            {
                // The color index is capped at the last color. Two colors for four slices give c0,
                // c1, c1, c1.
                _imageSlices[i].color = colors[Math.Min(colors.Count - 1, i)]; 
            }
        }

        private void Slice(int amountOfSlices)
        {
            if (_imageSlices == null)
                return;

            // Capped at the number of slice images: asking for 6 with 4 images uses 4.
            int cappedAmountOfSlices = Math.Min(amountOfSlices, _imageSlices.Count);
            float sliceSize = 1f / cappedAmountOfSlices;

            for (int i = 0; i < cappedAmountOfSlices; i++)
            {
                _imageSlices[i].gameObject.SafeSetActive(true);
                // With 4 slices, the fills are 1, 0.75, 0.5 and 0.25 from index 0 up.
                _imageSlices[i].fillAmount = sliceSize * (cappedAmountOfSlices - i);
            }

            if (cappedAmountOfSlices >= _imageSlices.Count)
                return;

            for (int i = cappedAmountOfSlices; i < _imageSlices.Count; i++)
            {
                _imageSlices[i].gameObject.SafeSetActive(false);
            }
        }
    }
}
