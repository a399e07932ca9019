/*
 * Renders one wheel slice from a slot: its value as text, or an icon if one is configured for the
 * slot type, plus a colour chosen from a palette. SetSlideParameters and UpdateVisualConfiguration
 * store palettes and per-type icon settings and clear the lookup map. GetConfigurationForType
 * rebuilds that map on its next call. UpdateView reads from that shared state, so one of the
 * setters should run before it if icons and colours are wanted.
 */
using System;
using System.Collections.Generic;
using BoardKings.MissonQuest;
using BoardKings.Platformer;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;
using Extensions = MideRel.Extensions;

namespace BoardKings.GUI.MissionQuest
{
    public class WheelSlice : MonoBehaviour
    {
        /// <summary>
        /// Size of the fallback configuration array built when none has been supplied.
        /// </summary>
        private const int DEFAULT_CONFIGURATIONS_COUNT = 5;

        [SerializeField]
        private Image _sliceBackground;
        [SerializeField]
        private Image _sliceGoldenBackground;
        [SerializeField]
        private Image _sliceIcon;
        [SerializeField]
        private Text _sliceText;

        [Header("Visual data")]
        [SerializeField]
        private Outline[] _textShadows;

        [SerializeField]
        private Image _dotImage;

        private Color[] _normalColorOptions;
        private Color[] _bossColorOptions;
        private Color _goldOutlineColor;
        private WheelSliceVisualConfiguration[] _visualConfiguration;
        /// <summary>
        /// A lazy cache keyed by slot type and built from _visualConfiguration. Both setters clear
        /// it, so changes are picked up on the next lookup.
        /// </summary>
        private Dictionary<WheelSlotType, WheelSliceVisualConfiguration> _slotVisualConfigurationsMap = new Dictionary<WheelSlotType, WheelSliceVisualConfiguration>();

        [Serializable]
        public class WheelSliceVisualConfiguration
        {
            public WheelSlotType SlotType;
            public Sprite icon;
        }

        public WheelSliceVisualConfiguration[] VisualConfiguration { get { return _visualConfiguration; } }

        public void SetSlideParameters(PlatformerWheelDefinitions bundle)
        {
            _normalColorOptions = bundle.NormalColorOptions;
            _bossColorOptions = bundle.BossColorOptions;
            _goldOutlineColor = bundle.GoldOutlineColor;

            _dotImage.color = bundle.WheelBackgroundColor;
            _visualConfiguration = bundle.VisualConfiguration;
            // Clearing the map forces GetConfigurationForType to rebuild it from the new
            // configuration.
            _slotVisualConfigurationsMap.Clear();
        }

        public void UpdateVisualConfiguration(WheelSliceVisualConfiguration[] visualConfiguration)
        {
            _slotVisualConfigurationsMap.Clear();
            _visualConfiguration = visualConfiguration;    
        }

        public void UpdateView(WheelSlot slotData, int id, bool isGolden = false)
        {
            SetText(slotData.Value.ToString());
            WheelSliceVisualConfiguration iconConfiguration = GetConfigurationForType(slotData.Type);
            // A slot type with no configuration gets a null icon, which makes SetIcon show the
            // value text instead.
            SetIcon(iconConfiguration != null ? iconConfiguration.icon : null);
            GameObjectUtils.SafeSetActive(_sliceGoldenBackground.gameObject, isGolden);
            // Regular slots use the normal palette, and every other slot type uses the boss
            // palette.
            if (slotData.Type == WheelSlotType.Regular)
            {
                SetSliceColors(_normalColorOptions, id, isGolden);
            }
            else
            {
                SetSliceColors(_bossColorOptions, id, isGolden);
            }
        }

        private void SetSliceColors(Color[] colors, int id, bool isGolden)
        {
            // With an empty or null palette the colours are left as they were, even for a golden
            // slice.
            if (Extensions.CollectionExtensions.IsNullOrEmpty(colors))
            {
                return;
            }
            // The slice id wraps around the palette: id 7 with 3 colours uses index 1.
            int colorIndex = id % colors.Length;
            var currentColor = isGolden ? _goldOutlineColor : colors[colorIndex];
            SetColor(currentColor);
        }

        private void SetText(string text)
        {
            _sliceText.text = text;
        }

        private void SetColor(Color color)
        {
            _sliceBackground.color = color;

            foreach (Outline sliceTextShadow in _textShadows)
            {
                sliceTextShadow.effectColor = color;
            }
        }

        private void SetIcon(Sprite icon)
        {
            _sliceIcon.sprite = icon;
            // Without a sprite the icon is made fully transparent and the value text is shown;
            // with a sprite the text is hidden.
            _sliceIcon.color = icon != null ? Color.white : Color.clear;
            GameObjectUtils.SafeSetActive(_sliceText.gameObject, icon == null);
        }

        private WheelSliceVisualConfiguration GetConfigurationForType(WheelSlotType slotType)
        {
            if (Extensions.CollectionExtensions.IsNullOrEmpty(_slotVisualConfigurationsMap))
            {
                // The fallback entries all have the Regular type and no icon, so the map ends up
                // with a single Regular entry. Regular slots then show their text, and other types
                // find no entry.
                if (_visualConfiguration == null)
                {
                    _visualConfiguration = new WheelSliceVisualConfiguration[DEFAULT_CONFIGURATIONS_COUNT];
                    for (int i = 0; i < DEFAULT_CONFIGURATIONS_COUNT; i++)
                    {
                        _visualConfiguration[i] = GenerateDefaultVisualConfiguration();
                    }
                }
                foreach (var slotSetup in _visualConfiguration)
                {
                    // If two entries share a slot type, the later one replaces the earlier in the
                    // map.
                    _slotVisualConfigurationsMap[slotSetup.SlotType] = slotSetup;
                }
            }
            WheelSliceVisualConfiguration configuration;
            // Leaves configuration null when the type is absent.
            _slotVisualConfigurationsMap.TryGetValue(slotType, out configuration);
            return configuration;
        }

        private WheelSliceVisualConfiguration GenerateDefaultVisualConfiguration()
        {
            return new WheelSliceVisualConfiguration()
            {
                icon = null,
                SlotType = WheelSlotType.Regular
            };
        }
    }
}
