/*
 * Drives the challenge info popup. Initialize colours it from a tournament bundle. SetupActions
 * fills the action list with the actions whose names the bundle's action configurations list.
 * SetupTiers shows one pooled tier row per tier, or switches to an empty layout when there are
 * none. The empty flag and minimum score are kept in fields, so Initialize and SetupTiers can each
 * reapply the same layout whichever of them runs last. Open, Close and the close button only raise
 * events, and enable and disable are mirrored in IsEnabled and events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.Trial;
using BoardKings.GUI.Trial.Challenge.Configuration;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using DG.Tweening;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Challenge
{
    public class DynamicChallengeInfoView : View, IUIPanel, IScreenUIAdjustable
    {

        [SerializeField] private RectTransform _contentRectTransform;
        [SerializeField] private Image _popupBackgroundImage;
        [SerializeField] private Image _popupBackgroundBlurImage;
        [SerializeField] private Image _titleImage;
        [SerializeField] protected Text _okButtonLabel;
        [SerializeField] private Image _confirmButtonBaseImage;
        [SerializeField] private Image _confirmButtonShineImage;
        [SerializeField] private Image _confirmButtonFillImage;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Image _closeButtonBaseImage;
        [SerializeField] private Image _closeButtonXIconImage;
        [SerializeField] private Image _emptyTiersImage;

        [SerializeField] private Text _topDescriptionText;
        [SerializeField] private Text _topDescriptionText2;
        [SerializeField] private Image _topDescriptionIconImage;
        [SerializeField] private Vector2 _descriptionMinAnchorNoTiers;
        [SerializeField] private Vector2 _descriptionMinAnchorHasTiers;
        [SerializeField] private Vector2 _emptyImageAnchorsNoTiers;
        [SerializeField] private Vector2 _emptyImageAnchorsHasTiers;
        [SerializeField] private RectTransform _descriptionContainer;

        [SerializeField] protected TournamentActionInfoItemGroup _actionInfoItemGroupPrefab;
        [SerializeField] protected RectTransform _challengeActionsList;
        [SerializeField] private TournamentActionInfoItem _actionItemPrefab;
        [SerializeField] protected int _infoItemHeight;
        [SerializeField] protected int _infoItemDescriptionTextFontSize;
        [SerializeField] protected int _infoItemNumberTextFontSize;
        [SerializeField] protected int _infoItemDashHeight;

        [SerializeField] private GameObject _tiersContainer;
        [SerializeField] private DynamicChallengeTierView _tierPrefab;
        /// <summary>
        /// The filler image stays visible while the tier count is at or below this value; with the
        /// default 3, two or three tiers show it and four tiers hide it.
        /// </summary>
        [SerializeField] private int _numberOfMaxTiersToShowEmptyImage = 3;
        /// <summary>
        /// Pool of tier rows, created lazily in SetupTiers and grown by CreateATier; rows beyond
        /// the current tier count are kept but hidden, not destroyed.
        /// </summary>
        private List<DynamicChallengeTierView> _tiers;

        [SerializeField] private GameObject _loadingIndicator;

        private ScriptableTournamentBundle _config;
        /// <summary>
        /// RectTransforms under the action list at Initialize time; SetupActions passes them to
        /// ClearChildren as the ones to keep.
        /// </summary>
        private RectTransform[] _challengeActionsListLockedChildren;
        /// <summary>
        /// Last state given to SetupTiers, stored so Initialize can reapply it; before any
        /// SetupTiers call these are false and zero, which selects the has-tiers layout.
        /// </summary>
        private bool _isEmpty;
        private long _minChallengeScore;

        private const string TOP_TEXT_COLLECT_AMOUNT = "Collect ";
        private const string TOP_TEXT_DEFAULT_DESCRIPTION = "to start the challenge and win prizes";

        public bool IsEnabled { get; private set; }
        public event Action OpenRequested;
        public event Action CloseRequested;
        public event Action OnViewEnabled;
        public event Action OnViewDisabled;

        public void Initialize(ScriptableTournamentBundle config)
        {
            _config = config;
            SinglePlayerChallengeConfiguration challengeConfig = config.SinglePlayerChallengeConfiguration;

            _popupBackgroundImage.color = _config.UIBackgroundColor;
            _popupBackgroundBlurImage.color = challengeConfig.UIBackgroundBlurColor;
            _titleImage.sprite = _config.TitleSprite;

            _closeButtonBaseImage.color = _config.CloseButtonConfiguration.BaseColor;
            _closeButtonXIconImage.color = _config.CloseButtonConfiguration.XColor;

            // challenge button colors
            _okButtonLabel.color = challengeConfig.ConfirmButton.TextColor;
            _confirmButtonBaseImage.color = challengeConfig.ConfirmButton.BaseColor;
            _confirmButtonFillImage.color = challengeConfig.ConfirmButton.FillColor;
            _confirmButtonShineImage.color = challengeConfig.ConfirmButton.ShineColor;

            // description
            _topDescriptionText.text = _config.TopDescriptionText1;
            _topDescriptionText2.text = _config.TopDescriptionText2;
            _topDescriptionIconImage.sprite = _config.CollectibleSprite;

            // Hidden here, but the ToggleEmptyState call below activates it again; SetupTiers
            // makes the final choice from the tier count.
            _emptyTiersImage.gameObject.SafeSetActive(false);
            _emptyTiersImage.sprite = challengeConfig.EmptySpaceImage;
            _emptyTiersImage.preserveAspect = true;

            // GetComponentsInChildren also returns the list's own RectTransform, along with every
            // child already under it.
            _challengeActionsListLockedChildren = _challengeActionsList.GetComponentsInChildren<RectTransform>();

            // Reapplies the stored empty state; when that state is empty, this replaces the
            // description texts set above with the collect-amount message.
            ToggleEmptyState(_isEmpty, _minChallengeScore);
        }

        public void SetCloseButtonInteractive(bool interactable)
        {
            _closeButton.interactable = interactable;
        }

        public void SetLoadingIndicator(bool isEnabled)
        {
            _loadingIndicator.SetActive(isEnabled);
        }

        public void OnCloseButtonPressed()
        {
            Close(null);
        }

        public void SetupActions(List<TournamentActionInfo> actionInfoList)
        {
            // Clearing runs before the guards, so a null or empty action list or a missing config
            // leaves the list empty rather than showing old entries.
            _challengeActionsList.ClearChildren(_challengeActionsListLockedChildren);

            if (actionInfoList.IsNullOrEmpty() || _config == null)
            {
                return;
            }

            List<TournamentActionInfoConfiguraration> bundleSettingsList = _config.ActionsInfoConfiguraration.ToList();
            // Null when no configured action name matches any given action, in which case no group
            // is built.
            TournamentActionInfoVisualData tournamentInfoVisualData = GetChallengeActiveActionVisualSettingList(actionInfoList, bundleSettingsList);
            if (tournamentInfoVisualData == null)
            {
                return;
            }

            TrialActionInfoVisualConfiguration visualSettings = new TrialActionInfoVisualConfiguration
            {
                InfoItemHeight = _infoItemHeight,
                InfoItemDescriptionTextFontSize = _infoItemDescriptionTextFontSize,
                InfoItemDashHeight = _infoItemDashHeight,
                InfoItemNumberTextFontSize = _infoItemNumberTextFontSize
            };

            // A single group item holds all matched actions; it is parented under the list using
            // local rather than world position.
            TournamentActionInfoItemGroup header = Instantiate(_actionInfoItemGroupPrefab, _challengeActionsList, false);
            if (header == null)
            {
                JellyLogger.Log("Error creating ActionInfoItemGroup", LogLevelType.Error);
                return;
            }
            header.SetData(_actionItemPrefab, tournamentInfoVisualData, _config.CollectibleSprite, visualSettings);
        }

        /// <summary>
        /// Tier i is shown in pooled row i, and rows are created only when the pool is shorter than
        /// the tier list.
        /// </summary>
        public void SetupTiers(List<ChallengeTierInfo> tiers, long minScore)
        {
            if (_tiers == null)
            {
                _tiers = new List<DynamicChallengeTierView>();
            }
            // Every pooled row is hidden first, so rows left over from a longer earlier list stay
            // hidden.
            HideAllTiers();

            // Null and empty tier lists both count as empty; then only the layout and description
            // switch and no row is shown.
            _isEmpty = tiers.IsNullOrEmpty();
            _minChallengeScore = minScore;

            ToggleEmptyState(_isEmpty, _minChallengeScore);

            if (_isEmpty)
            {
                return;
            }

            for (int i = 0; i < tiers.Count; i++)
            {
                ChallengeTierInfo tierInfo = tiers[i];
                DynamicChallengeTierView view = GetTierView(i);
                view.gameObject.SafeSetActive(true);
                view.Initialize(_config, tierInfo);
            }

            // Overrides the visibility that ToggleEmptyState set: with the default limit 3, a list
            // of 3 tiers keeps the image and a list of 5 hides it.
            _emptyTiersImage.gameObject.SafeSetActive(_numberOfMaxTiersToShowEmptyImage >= tiers.Count);
        }

        /// <summary>
        /// Only anchors and pivot change between the two layouts; sizes and offsets set in the
        /// scene are left as they are.
        /// </summary>
        private void ToggleEmptyState(bool isEmpty, long minScore)
        {
            SetDescription(isEmpty, minScore);

            _descriptionContainer.anchorMin = isEmpty ? _descriptionMinAnchorNoTiers : _descriptionMinAnchorHasTiers;

            // Switch the empty tier image anchors between no tiers and tiers layout since when no tiers it must appear lower/higher to complement the view.
            _emptyTiersImage.gameObject.SafeSetActive(true);
            RectTransform imageRecTransform = _emptyTiersImage.rectTransform;
            Vector2 imageAnchors = isEmpty ? _emptyImageAnchorsNoTiers : _emptyImageAnchorsHasTiers;
            _emptyTiersImage.rectTransform.pivot = imageAnchors;
            // Pivot, anchorMin and anchorMax all get the same point, so the image is pinned at
            // that normalized spot of its parent; for example (0.5, 0) puts its bottom centre at
            // the parent's bottom centre.
            imageRecTransform.anchorMax = imageRecTransform.anchorMin = _emptyTiersImage.rectTransform.anchorMax = imageAnchors;
        }

        private void SetDescription(bool isEmpty, long minScore)
        {
            if (isEmpty)
            {
                // Example: minScore 500 gives "Collect 500" above the default second line.
                _topDescriptionText.text = TOP_TEXT_COLLECT_AMOUNT + minScore;
                _topDescriptionText2.text = TOP_TEXT_DEFAULT_DESCRIPTION;
                return;
            }
            // The non-empty case restores the bundle texts, undoing an earlier collect message;
            // without a config the texts are left as they are.
            if (_config != null)
            {
                _topDescriptionText.text = _config.TopDescriptionText1;
                _topDescriptionText2.text = _config.TopDescriptionText2;
            }
        }

        /// <summary>
        /// Walks the configurations in order, and for each one every action whose ActionName it
        /// lists. The first match creates the result and fixes its text and dotted-line colours;
        /// later matches only append. An action named by two configurations is appended twice. Each
        /// matched description is upper-cased in place, which changes the caller's objects.
        /// </summary>
        protected TournamentActionInfoVisualData GetChallengeActiveActionVisualSettingList(List<TournamentActionInfo> actionInfoList, List<TournamentActionInfoConfiguraration> bundleSettingsList)
        {
            if (bundleSettingsList.IsNullOrEmpty())
            {
                return null;
            }

            TournamentActionInfoVisualData tournamentActionInfoInfoList = null;
            foreach (TournamentActionInfoConfiguraration confData in bundleSettingsList)
            {
                if (confData.ActionNames.IsNullOrEmpty())
                {
                    continue;
                }

                foreach (TournamentActionInfo actionInfo in actionInfoList)
                {
                    if (!confData.ActionNames.Contains(actionInfo.ActionName))
                    {
                        continue;
                    }
                    if (tournamentActionInfoInfoList == null)
                    {
                        tournamentActionInfoInfoList = new TournamentActionInfoVisualData();
                        tournamentActionInfoInfoList.TextColor = confData.TextColor;
                        tournamentActionInfoInfoList.DottedLineColor = confData.DottedLineColor;
                        tournamentActionInfoInfoList.TournamentActionsInfo = new List<TournamentActionInfo>();
                    }
                    actionInfo.TournamentActionDescription = actionInfo.TournamentActionDescription.ToUpper();
                    tournamentActionInfoInfoList.TournamentActionsInfo.Add(actionInfo);
                }
            }
            return tournamentActionInfoInfoList;
        }

        private void HideAllTiers()
        {
            for (int i = 0; i < _tiers.Count; i++)
            {
                _tiers[i].gameObject.SafeSetActive(false);
            }
        }

        /// <summary>
        /// Returns the pooled row at index or a new one; because SetupTiers walks indices upward, a
        /// missing index is always the next one, so one row is added at a time. Returns null when
        /// no prefab is set.
        /// </summary>
        private DynamicChallengeTierView GetTierView(int index)
        {
            if (_tierPrefab == null)
            {
                return null;
            }
            DynamicChallengeTierView tierView;
            if (_tiers.Count > index)
            {
                tierView = _tiers[index];
            }
            else
            {
                tierView = CreateATier();
            }
            tierView.gameObject.SetActive(true);
            // CreateATier instantiates rows under this view, and they are moved into the container
            // here; passing false keeps their local layout values instead of their world position.
            tierView.transform.SetParent(_tiersContainer.transform, false);
            return tierView;
        }

        private DynamicChallengeTierView CreateATier()
        {
            DynamicChallengeTierView tierView = Instantiate(_tierPrefab, transform, false);
            _tiers.Add(tierView);
            return tierView;
        }

        protected override void OnEnable()
        {
            IsEnabled = true;
            OnViewEnabled.SafeInvoke();
        }

        protected override void OnDisable()
        {
            IsEnabled = false;
            OnViewDisabled.SafeInvoke();
        }

        /// <summary>
        /// The interface overload does nothing; setup needs the bundle overload.
        /// </summary>
        public void Initialize(object context)
        {
        }

        /// <summary>
        /// Neither Open nor Close changes visibility here; both only notify subscribers.
        /// </summary>
        public void Open(object context)
        {
            OpenRequested.SafeInvoke();
        }

        public void Close(object context)
        {
            CloseRequested.SafeInvoke();
        }

        /// <summary>
        /// The uniform scale is the inverse of GoldenAspectRatio; a ratio of 1.25 gives a scale of
        /// 0.8.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            float scaleValue = 1 / canvasScreenManager.GoldenAspectRatio;
            _contentRectTransform.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
        }
    }
}
