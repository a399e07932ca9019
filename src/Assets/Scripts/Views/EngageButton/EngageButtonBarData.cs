/*
 * Immutable bar update that pairs optional text with optional progress. A null text keeps the
 * current text, and a null progress hides the slider when EngageButtonBarController applies the
 * data.
 */
using System;

namespace BoardKings.EngageButton
{
    public struct EngageButtonBarData
    {
        public readonly string Text;
        public readonly float? Progress;

        public EngageButtonBarData(string text, float? progress)
        {
            Text = text;
            Progress = progress;
        }

        public EngageButtonBarData(string text)
            : this(text, null)
        { }

        public EngageButtonBarData(float progress)
            : this(null, progress)
        {
            Progress = progress;
            Text = null;
        }
    }
}
