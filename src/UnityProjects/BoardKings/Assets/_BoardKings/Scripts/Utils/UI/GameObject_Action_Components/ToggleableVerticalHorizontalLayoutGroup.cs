/*
 * A layout group that stacks its children vertically or horizontally according to a flag. It
 * reuses the axis routines of HorizontalOrVerticalLayoutGroup with IsVertical as the direction.
 * Setting IsVertical copies padding, spacing, child control, expansion and alignment from the
 * matching settings asset and forces an immediate rebuild. Changing the serialized flag directly
 * applies no configuration; only the property setter does.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("Layout/Toggleable Vertical and Horizontal Layout Group", 200)]
    public class ToggleableVerticalHorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        [SerializeField]
        private bool _isVertical;
        [SerializeField]
        private LayoutGroupParametersSO _verticalConfigurations;
        [SerializeField]
        private LayoutGroupParametersSO _horizontalConfigurations;

        protected ToggleableVerticalHorizontalLayoutGroup()
        {
        }

        public bool IsVertical
        {
            get => _isVertical;
            set
            {
                // The forced rebuild inside ApplyLayoutConfiguration runs before _isVertical is
                // updated, so that rebuild still uses the previous direction.
                ApplyLayoutConfiguration(value ? _verticalConfigurations : _horizontalConfigurations); 
                _isVertical = value;
            }
        }
        
        public override void CalculateLayoutInputHorizontal()
        {
            // Only the horizontal pass calls the base, which gathers the child list that the later
            // axis calculations read.
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, IsVertical);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxis(1, IsVertical);
        }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxis(0, IsVertical);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxis(1, IsVertical);
        }

        private void ApplyLayoutConfiguration(LayoutGroupParametersSO configuration)
        {
            // A missing asset leaves all current settings, and a null padding keeps the existing
            // padding. Padding is copied into a new RectOffset so the group never shares the
            // asset's instance.
            if (configuration == null)
            {
                return;
            }

            if (configuration.m_Padding != null)
            {
                m_Padding = new RectOffset(configuration.m_Padding.left, configuration.m_Padding.right, configuration.m_Padding.top, configuration.m_Padding.bottom);
            }
            
            m_Spacing = configuration.m_Spacing;
            m_ChildControlHeight = configuration.m_ChildControlHeight;
            m_ChildControlWidth = configuration.m_ChildControlWidth;
            m_ChildForceExpandHeight = configuration.m_ChildForceExpandHeight;
            m_ChildForceExpandWidth = configuration.m_ChildForceExpandWidth;
            m_ChildAlignment = configuration.m_ChildAlignment;
            
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }
    }
}
