/*
 * Unity view for the settings panel. It turns slider, toggle and button input into strange signals
 * for its mediator, and shows state through properties the mediator sets. Setters that write to
 * sliders or toggles detach the matching UI listener while writing, so state pushed in by code
 * does not come back as a user-change signal. Mute state is kept as which of the on/off icons is
 * enabled, and Facebook state is kept as a flag that also picks the button texts and which signal
 * OnFacebookClick dispatches.
 */
using MideRel.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Settings
{
    public class SettingsPanelView : strange.extensions.mediation.impl.View
    {
        /// <summary>
        /// Button and bonus texts swapped by IsFacebookLoggedIn.
        /// </summary>
        private const string FACEBOOK_LOGIN = "LOGIN";
        private const string FACEBOOK_LOGOUT = "LOGOUT";
        private const string FACEBOOK_CONNECTED_MESSAGE = "FACEBOOK CONNECTED";
        private const string FACEBOOK_NOT_CONNECTED_MESSAGE = "CONNECT TO EARN 30 ROLLS";

        [SerializeField]
        private Slider _musicSlider;
        [SerializeField]
        private Slider _SFXSlider;
        [SerializeField]
        private Image _SFXVolumeOnImage;
        [SerializeField]
        private Image _SFXVolumeOffImage;
        [SerializeField]
        private Image _musicVolumeOnImage;
        [SerializeField]
        private Image _musicVolumeOffImage;
        [SerializeField]
        private Text _facebookLoginButtonText;
        [SerializeField]
        private Text _facebookBonusText;
        [SerializeField]
        private Toggle _visitorNotificationsToggle;
        [SerializeField]
        private Toggle _generalNotificationsToggle;
        [SerializeField]
        private GameObject _facebookContainer;
        [SerializeField]
        private GameObject _notificationsContainer;
        [SerializeField]
        private Image _storeIcon;
        [SerializeField]
        private Sprite _googlePlayIcon;
        [SerializeField]
        private Sprite _appStoreIcon;

        public readonly strange.extensions.signal.impl.Signal ToggleMusicClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal ToggleSFXClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal SFXVolumeChanged = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal MusicVolumeChanged = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal AchievementsClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal CreditsClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal SupportClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal HelpClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal FacebookLoginClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal FacebookLogoutClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal ToggleVisitorNotificationsClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal ToggleGeneralNotificationsClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal<CommunityLinkType> CommunityLinkClicked = new strange.extensions.signal.impl.Signal<CommunityLinkType>();

        /// <summary>
        /// Set only through IsFacebookLoggedIn; it decides whether OnFacebookClick asks for logout
        /// or login.
        /// </summary>
        private bool _facebookConnected;

        // Mono Behaviour events
        protected override void Awake()
        {
            // Runtime listeners added here are removed and re-added by the property setters below,
            // which keeps one listener per control.
            _musicSlider.onValueChanged.AddListener(OnMusicVolumeSliderMoved);
            _SFXSlider.onValueChanged.AddListener(OnSFXVolumeSliderMoved);
            _generalNotificationsToggle.onValueChanged.AddListener(OnGeneralNotificationsToggle);
            _visitorNotificationsToggle.onValueChanged.AddListener(OnVisitorNotificationsToggle);
            SetStoreIcon();
        }

        /// <summary>
        /// Shows the App Store sprite on iOS and the Google Play sprite on Android. On other
        /// platforms, or when the matching sprite is unassigned, the icon object is hidden.
        /// </summary>
        private void SetStoreIcon()
        {
            Sprite storeSprite = null;
            switch (TargetPlatformHelper.CurrentDeploymentPlatform)
            {
                case TargetPlatformType.iOS:
                    storeSprite = _appStoreIcon;
                    break;
                case TargetPlatformType.Android:
                    storeSprite = _googlePlayIcon;
                    break;
                default: break;
            }

            if (storeSprite != null)
            {
                _storeIcon.sprite = storeSprite;
            }
            else
            {
                _storeIcon.gameObject.SetActive(false);
            }
        }

        protected override void OnDestroy()
        {
            // Clears the twelve parameterless signals; CommunityLinkClicked is not in the list and
            // is detached by the mediator's OnRemove.
            var signalsArray = new[] { ToggleMusicClicked, ToggleSFXClicked, SFXVolumeChanged, MusicVolumeChanged, AchievementsClicked, CreditsClicked, SupportClicked, HelpClicked, ToggleVisitorNotificationsClicked, ToggleGeneralNotificationsClicked, FacebookLoginClicked, FacebookLogoutClicked };
            foreach (strange.extensions.signal.impl.Signal signal in signalsArray)
            {
                signal.RemoveAllListeners();
            }
        }

        //Click events
        public void OnToggleMusicClick()
        {
            ToggleMusicClicked.Dispatch();
        }

        public void OnToggleSFXClick()
        {
            ToggleSFXClicked.Dispatch();
        }

        /// <summary>
        /// Writes the value back through SFXVolume so it is clamped to 0..1 before SFXVolumeChanged
        /// lets the mediator read it.
        /// </summary>
        public void OnSFXVolumeSliderMoved(float value)
        {
            SFXVolume = value;
            SFXVolumeChanged.Dispatch();
        }

        public void OnMusicVolumeSliderMoved(float value)
        {
            MusicVolume = value;
            MusicVolumeChanged.Dispatch();
        }

        /// <summary>
        /// The store icon's click raises AchievementsClicked, which the mediator handles by showing
        /// the achievements UI.
        /// </summary>
        public void OnStoreClicked()
        {
            AchievementsClicked.Dispatch();
        }

        public void OnCreditsClick()
        {
            CreditsClicked.Dispatch();
        }

        public void OnSupportClick()
        {
            SupportClicked.Dispatch();
        }

        public void OnHelpClick()
        {
            HelpClicked.Dispatch();
        }

        public bool IsVisitorNotificationsEnabled
        {
            get
            {
                return _visitorNotificationsToggle.isOn;
            }

            set
            {
                // Detaching first stops a value set from code from dispatching
                // ToggleVisitorNotificationsClicked, which would mark the setting dirty and save
                // it.
                _visitorNotificationsToggle.onValueChanged.RemoveListener(OnVisitorNotificationsToggle);
                _visitorNotificationsToggle.isOn = value;
                _visitorNotificationsToggle.onValueChanged.AddListener(OnVisitorNotificationsToggle);
            }
        }

        public bool IsGeneralNotificationsEnabled
        {
            get
            {
                return _generalNotificationsToggle.isOn;
            }

            set
            {
                _generalNotificationsToggle.onValueChanged.RemoveListener(OnGeneralNotificationsToggle);
                _generalNotificationsToggle.isOn = value;
                _generalNotificationsToggle.onValueChanged.AddListener(OnGeneralNotificationsToggle);
            }
        }

        /// <summary>
        /// The bool is ignored; the mediator reads IsVisitorNotificationsEnabled, which returns the
        /// toggle's current isOn.
        /// </summary>
        public void OnVisitorNotificationsToggle(bool value)
        {
            ToggleVisitorNotificationsClicked.Dispatch();
        }

        public void OnGeneralNotificationsToggle(bool value)
        {
            ToggleGeneralNotificationsClicked.Dispatch();
        }

        /// <summary>
        /// Relies on IsFacebookLoggedIn having been set by the mediator; if it is stale, the click
        /// dispatches the wrong signal.
        /// </summary>
        public void OnFacebookClick()
        {
            if (IsFacebookLoggedIn)
            {
                FacebookLogoutClicked.Dispatch();
            }
            else
            {
                FacebookLoginClicked.Dispatch();
            }
        }

        public void OnFacebookCommunityClick()
        {
            ProcessCommunityClick(CommunityLinkType.Facebook);
        }

        public void OnInstagramCommunityClick()
        {
            ProcessCommunityClick(CommunityLinkType.Instagram);
        }

        public void OnTwitterCommunityClick()
        {
            ProcessCommunityClick(CommunityLinkType.Twitter);
        }

        private void ProcessCommunityClick(CommunityLinkType communityLink)
        {
            CommunityLinkClicked.Dispatch(communityLink);
        }

        public float SFXVolume
        {
            get
            {
                return _SFXSlider.value;
            }

            set
            {
                // RemoveAllListeners only drops listeners added at runtime. Re-adding afterwards
                // leaves exactly the one from Awake, and no change event fires during the write.
                _SFXSlider.onValueChanged.RemoveAllListeners();
                // Clamps code-supplied values, so for example 1.4 is stored as 1 and -0.2 as 0.
                _SFXSlider.value = Mathf.Clamp01(value);
                _SFXSlider.onValueChanged.AddListener(OnSFXVolumeSliderMoved);
            }
        }

        public float MusicVolume
        {
            get
            {
                return _musicSlider.value;
            }

            set
            {
                _musicSlider.onValueChanged.RemoveAllListeners();
                _musicSlider.value = Mathf.Clamp01(value);
                _musicSlider.onValueChanged.AddListener(OnMusicVolumeSliderMoved);
            }
        }

        public bool IsSFXMuted
        {
            get
            {
                // Muted is read from whether the "off" icon is enabled; the setter always keeps
                // the two icons opposite.
                return _SFXVolumeOffImage.enabled;
            }

            set
            {
                _SFXVolumeOnImage.enabled = !value;
                _SFXVolumeOffImage.enabled = value;
            }
        }

        public bool IsMusicMuted
        {
            get
            {
                return _musicVolumeOffImage.enabled;
            }

            set
            {
                _musicVolumeOnImage.enabled = !value;
                _musicVolumeOffImage.enabled = value;
            }
        }

        public bool IsFacebookLoggedIn
        {
            get
            {
                return _facebookConnected;
            }
            set
            {
                // The flag is stored before the texts are swapped, so OnFacebookClick sees the new
                // state at once.
                _facebookConnected = value;
                if (_facebookConnected)
                {
                    _facebookBonusText.text = FACEBOOK_CONNECTED_MESSAGE;
                    _facebookLoginButtonText.text = FACEBOOK_LOGOUT;
                }
                else
                {
                    _facebookBonusText.text = FACEBOOK_NOT_CONNECTED_MESSAGE;
                    _facebookLoginButtonText.text = FACEBOOK_LOGIN;
                }
            }
        }
    }
}
