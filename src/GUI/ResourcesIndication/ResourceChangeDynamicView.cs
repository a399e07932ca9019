/*
 * Displays one resource change: the amount text with an optional plus or minus prefix, the icon,
 * and a text colour chosen by resource type. Its CanvasGroup is exposed to callers.
 */
using System;
using BoardKings.GUI.ResourceChangeIndicator;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Utils;
using BoardKings.Utils.GUI;

namespace BoardKings.GUI.ResourcesIndication
{
    [RequireComponent(typeof(CanvasGroup))]
    public class ResourceChangeDynamicView : MonoBehaviour
    {
        const string NORMAL_TEXT_FORMAT = "{0}";
        const string POSITIVE_TEXT_FORMAT = "+{0}";
        const string NEGATIVE_TEXT_FORMAT = "-{0}";

        [SerializeField] Text _amountText;
        [SerializeField] Image _image;
        [SerializeField] CanvasGroup _canvasGroup;

        [Serializable]
        public enum ChangeType
        {
            NoChange,
            Positive,
            Negative
        }

        public CanvasGroup CanvasGroup
        {
            get { return _canvasGroup; }
        }

        /// <summary>
        /// The sign comes only from changeType. The amount is formatted by GetCommaShortFormatCash
        /// with the fixed arguments 9999 and 3 before the prefix is added.
        /// </summary>
        public void SetAmount(long amount, ChangeType changeType)
        {
            var format = StringFormatForChangeType(changeType);
            _amountText.text = string.Format(format, StringFormattingUtils.GetCommaShortFormatCash(amount, 9999L, 3));
        }

        public void SetIcon(Sprite icon)
        {
            _image.sprite = icon;
        }

        public void SetType(ResourceType resourceType)
        {
            _amountText.color = resourceType.ResourceColor();
        }

        string StringFormatForChangeType(ChangeType changeType)
        {
            switch (changeType)
            {
                case ChangeType.NoChange:
                    return NORMAL_TEXT_FORMAT;
                case ChangeType.Positive:
                    return POSITIVE_TEXT_FORMAT;
                case ChangeType.Negative:
                    return NEGATIVE_TEXT_FORMAT;
            }

            // Reached only for values outside the three enum members, which get no prefix.
            return NORMAL_TEXT_FORMAT;
        }
    }
}
