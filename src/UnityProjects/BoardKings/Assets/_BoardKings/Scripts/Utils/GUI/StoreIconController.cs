/*
 * Picks a store icon and tint for the current deployment platform and applies them to a target
 * image. It runs on Awake and again whenever ApplyIcon is called. iOS and Android each have their
 * own sprite and color, and every other platform uses the default pair. If the chosen sprite is
 * unassigned, the image's game object is deactivated and IsIconVisible reports false.
 */
using MideRel.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
    public class StoreIconController : MonoBehaviour
    {
        [SerializeField]
        private Image _targetImage;
        [SerializeField]
        private Sprite _androidIcon;
        [SerializeField]
        private Sprite _appleIcon;
        [SerializeField]
        private Sprite _defaultIcon;

        [SerializeField]
        private Color _androidTint = Color.white;
        [SerializeField]
        private Color _appleTint = Color.white;
        [SerializeField]
        private Color _defaultTint = Color.white;

        public bool IsIconVisible { get; private set; }

        private void Awake()
        {
            ApplyIcon();
        }

        public void ApplyIcon()
        {
            Sprite iconType = null;
            Color targetColor = Color.white;
            
            switch (TargetPlatformHelper.CurrentDeploymentPlatform)
            {
                case TargetPlatformType.iOS:
                {
                    iconType = _appleIcon;
                    targetColor = _appleTint;
                    break;
                }
                case TargetPlatformType.Android:
                {
                    iconType = _androidIcon;
                    targetColor = _androidTint;
                    break;
                }
                default:
                {
                    iconType = _defaultIcon;
                    targetColor = _defaultTint;
                    break;
                }
            }

            bool iconAvailable = iconType != null;
            // Visibility is set before the sprite. When the sprite is missing, the image keeps its
            // previous sprite and color.
            SetIconActive(iconAvailable);

            if (iconAvailable)
            {
                _targetImage.sprite = iconType;
                _targetImage.color = targetColor;
            }
        }
        
        private void SetIconActive(bool active)
        {
            IsIconVisible = active;
            GameObjectUtils.SafeSetActive(_targetImage.gameObject, active);
        }
    }
}
