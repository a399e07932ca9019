/*
 * Writes numbers into UI Text fields in formatted form, optionally tinting large values and
 * toggling an outline. Each method returns without change when the Text is null. The formatting
 * comes from StringFormattingUtils, and the tint from the description type that NumberUtils
 * assigns to the number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils
{
    public static class TextUtils
    {
        public static void DisplayShortSuffixedNumberForText(Text textUi, long number, Color? defaultTextColor = null)
        {
            DisplayNumberForText(textUi, number, NumberDisplayType.Short, true, defaultTextColor);
        }
        
        public static void DisplayNumberForText(
            this Text textUi, 
            long number,
            NumberDisplayType numberDisplayType = NumberDisplayType.Short,
            bool withSuffix = false,
            Color? defaultTextColor = null)
        {
            if (textUi == null)
            {
                return;
            }

            textUi.text = StringFormattingUtils.GetNumberDisplay(number, numberDisplayType, withSuffix);
            
            // Without a default color the text color is left alone. With one, small types get the
            // default and Billion and above get their scale color.
            if (defaultTextColor.HasValue)
            {
                NumberDescriptionType numberDescriptionType = NumberUtils.DescriptionTypeForNumber(number);
                textUi.color = numberDescriptionType.NumberColor(defaultTextColor.Value);
            }
        }

        public static void DisplayColoredShortSuffixedNumberForTextWithOutline(
            Text textUi,
            Outline outline,
            long number,
            NumberDescriptionType minNumberScaleToOutline = NumberDescriptionType.Billion,
            Color? defaultTextColor = null,
            Color? outlineColor = null)
        {
            if (textUi == null)
            {
                return;
            }
            
            NumberDescriptionType numberDescriptionType = NumberUtils.DescriptionTypeForNumber(number);
            
            textUi.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(number);
            
            if (defaultTextColor.HasValue)
            {
                textUi.color = numberDescriptionType.NumberColor(defaultTextColor.Value);
            }

            Color actualColor = outlineColor.HasValue ? outlineColor.Value : Color.white;
            // Below the threshold the outline turns clear rather than being disabled. The
            // comparison uses the enum's underlying values. Example: with the default Billion
            // threshold, a number described as Million gets a clear outline.
            outline.effectColor = (numberDescriptionType >= minNumberScaleToOutline) ? actualColor : Color.clear;
        }

        public static void DisplayNumberDescriptionForText(Text textUi, long number, bool useColor = false)
        {
            if (textUi == null)
            {
                return;
            }
            
            NumberDescriptionType numberDescriptionType = NumberUtils.DescriptionTypeForNumber(number);
            
            textUi.text = numberDescriptionType.Name();
            
            if (useColor)
            {
                // The field's own current color is the fallback, so smaller numbers keep whatever
                // color the text already had.
                textUi.color = numberDescriptionType.NumberColor(textUi.color);
            }
        }
    }
}
