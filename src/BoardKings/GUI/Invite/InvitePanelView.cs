/*
 * Drives the friend-invite panel. It shows the logged-in or logged-out layout and lists invitable
 * friends sorted by name and filtered by search. It also keeps the select-all toggle and the
 * invite button's caption, colour and interactivity in step with how many friends are selected.
 * InitializeInvitableFriends keeps the friend list, subscribes OnItemChanged to each entry's
 * OnSelectedChanged and builds the list provider. Each selection change recounts over the full
 * list and raises OnMarkedToInviteChange, and OnInviteClicked raises OnInvite with the selected
 * scoped IDs. _invitePanelState gates search and select-all, which act only while LoggedIn, and
 * ClearView and OnDestroy undo the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using MideRel.Logs;
using MideRel.Extensions;
using BoardKings.Player.Profile;
using BoardKings.Utils.GUI;
using BoardKings.Utils;

namespace BoardKings.GUI.Invite
{
  public class InvitePanelView : View
  {
    /// <summary>
    /// Invite button captions: plural for two or more selected, singular for exactly one, and the
    /// plain caption for none, chosen in SetInviteTextAndColor.
    /// </summary>
    private const string INVITE_BUTTON_PLURAL_FORMAT = "INVITE {0} FRIENDS";
    private const string INVITE_BUTTON_SINGULAR_FORMAT = "INVITE {0} FRIEND";
    private const string ZERO_FRIENDS_INVITE_BUTTON = "INVITE FRIENDS";
    private const string INVITABLE_FRIENDS_PERCENTAGE_FORMAT = "{0}%";

    private const int NO_FRIENDS_AMOUNT = 0;
    /// <summary>
    /// Upper bound of the inclusive 0 to 100 range that SetSliderValue accepts for both sliders,
    /// and the value ForceInviteAll shows.
    /// </summary>
    private const float ALREADY_INVITED_FRIEND_MAX_PERCENT = 100;
    private const int MARKED_TO_INVITE_BAR_ZERO_VALUE = 0;

    [SerializeField]
    private InvitableFriendsListItem _invitableFriendItemPrefab;

    [SerializeField]
    private InvitableFriendsList _invitableFriendsList;

    [SerializeField]
    private GameObject _loggedIn;

    [SerializeField]
    private GameObject _notLoggedIn;

    [SerializeField]
    private InputField _searchField;

    [SerializeField]
    private GameObject _searchXIcon;

    [SerializeField]
    private GameObject _noFriends;

    [SerializeField]
    private GameObject _selectAll;

    [SerializeField]
    private GameObject _unselect;

    [SerializeField]
    private GameObject _xIcon;

    [SerializeField]
    private GameObject _plusIcon;

    [SerializeField]
    private Button _inviteButton;

    [SerializeField]
    private Text _inviteText;

    [SerializeField]
    private GameObject _invitedAll;

    /// <summary>
    /// Caption colour when one or more friends are selected; the zero colour below is used when
    /// none are.
    /// </summary>
    [SerializeField]
    private Color32 _inviteFriendsButtonColor;

    [SerializeField]
    private Color32 _inviteZeroFriendsButtonColor;

    [SerializeField]
    private Slider _invitedSlider;

    [SerializeField]
    private Slider _markedToInviteSlider;

    [SerializeField]
    private Text _invitedPercentageText;

    [SerializeField]
    private Animator _giftAnimator;

    [SerializeField]
    private GameObject _giftOpened;

    [SerializeField]
    private GameObject _giftClosed;

    [SerializeField]
    private Text _inviteSubtext;

    /// <summary>
    /// Raised with the scoped IDs of every selected friend, including friends hidden by the current
    /// search.
    /// </summary>
    public readonly Signal<List<string>> OnInvite = new Signal<List<string>>();
    public readonly Signal OnUserPressFacebookLogin = new Signal();
    /// <summary>
    /// Raised with the number of selected friends after each selection change.
    /// </summary>
    public readonly Signal<int> OnMarkedToInviteChange = new Signal<int>();

    private InvitableFriendsListProvider _friendsListProvider;
    /// <summary>
    /// Full friend list, held by reference from the caller. Search results are subsets of the same
    /// objects, so selections survive filtering, and counting, select-all and invite all read this
    /// full list.
    /// </summary>
    private List<InvitableFriendData> _invitableFriendsData;
    private InvitePanelStateType _invitePanelState;
    private IProfilePictureProvider _profilePictureProvider;
    private int _inviteBonus;
    /// <summary>
    /// Mirrors whether select-all or unselect is showing. It starts true, so the select-all objects
    /// must begin active for SetSelectAllState's early return to match the scene.
    /// </summary>
    private bool _isSelectAllVisible = true;
    private bool _isPlayingGiftAnimation;
    private InputField.OnValidateInput _searchInputValidationDelegate;

    /// <summary>
    /// Adds item listeners and the input validator on every call, so ClearView is needed before
    /// loading a new list; the caller's list is also sorted in place.
    /// </summary>
    public void InitializeInvitableFriends(List<InvitableFriendData> friends, IProfilePictureProvider profilePictureProvider)
    {
      _invitableFriendsData = friends;
      _profilePictureProvider = profilePictureProvider;

      SetupInvitableFriendsListListeners();
      SetupListProvider(_invitableFriendsData);

      // Every typed character in the search field is passed through
      // TextInputUtils.IsValidCharacter.
      _searchField.onValidateInput += TextInputUtils.IsValidCharacter;
    }

    /// <summary>
    /// The bonus is handed to each list provider when it is built, so call this before
    /// InitializeInvitableFriends, or items keep the old value until a search rebuilds the
    /// provider.
    /// </summary>
    public void InitializeInvitableFriendsBonusText(int inviteBonus)
    {
      _inviteBonus = inviteBonus;
      _inviteSubtext.text = _inviteBonus.GetAdditionCurrencyText();
    }

    private void LoadSearchedFriends(List<InvitableFriendData> foundFriendsData)
    {
      SetupListProvider(foundFriendsData);
    }

    private void SetupListProvider(List<InvitableFriendData> friendsData)
    {
      // Sorts the given list in place with culture-aware invariant comparison; a fresh provider is
      // built and handed to the list on every call, including each search change.
      friendsData.Sort((a, b) => string.Compare(a.Friend.Name, b.Friend.Name, StringComparison.InvariantCulture));
      _friendsListProvider = new InvitableFriendsListProvider(_invitableFriendItemPrefab.gameObject, friendsData, _profilePictureProvider, _inviteBonus);
      _invitableFriendsList.Setup(_friendsListProvider);
    }

    public void ClearView()
    {
      ClearSearch();
      _searchField.onValidateInput -= TextInputUtils.IsValidCharacter;
      // Listeners are removed before the data reference is dropped below, because
      // RemoveAllItemsListeners walks that list.
      RemoveAllItemsListeners();

      if (_invitableFriendsList != null)
      {
        _invitableFriendsList.Clear();
      }
      // Select-all shown, button disabled and zero caption, matching a state with nothing
      // selected.
      SetSelectAllState(true);
      SetInviteButtonInteractivity(false);
      SetInviteTextAndColor(NO_FRIENDS_AMOUNT);

      _invitableFriendsData = null;
      _friendsListProvider = null;
    }

    public void OnSelectAllToggled()
    {
      // Acts only while LoggedIn; the ZeroFriends, LoggedOut and InvitedAll states ignore the
      // toggle.
      if (_invitePanelState != InvitePanelStateType.LoggedIn || _isPlayingGiftAnimation)
      {
        return;
      }

      // Selects or deselects the full list, not just the friends matching the current search.
      if (_isSelectAllVisible)
      {
        SetSelectAllState(false);
        SetInviteAllState(true);
      }
      else
      {
        SetSelectAllState(true);
        SetInviteAllState(false);
      }
    }

    public void ForceInviteAll()
    {
      // Order matters: ApplyUserLoggedIn sets the state to LoggedIn, so InvitedAll must come after
      // it. That state then blocks search and select-all.
      ApplyUserLoggedIn();
      _invitePanelState = InvitePanelStateType.InvitedAll;
      SetInvitedFriendsPercentage(ALREADY_INVITED_FRIEND_MAX_PERCENT);
      _invitedAll.SetActive(true);
      _giftAnimator.enabled = false;
      SetGiftState(true);
    }

    public void ApplyUserLoggedIn()
    {
      SetUserLoggedState(true);
    }

    public void ApplyUserLoggedOut()
    {
      SetUserLoggedState(false);
    }

    public void OnUserPressedLogin()
    {
      OnUserPressFacebookLogin.Dispatch();
    }

    /// <summary>
    /// Only sets the state and shows the no-friends object; the logged-in objects are left as they
    /// are.
    /// </summary>
    public void ApplyNoFriends()
    {
      _invitePanelState = InvitePanelStateType.ZeroFriends;
      _noFriends.SetActive(true);
    }

    public void OnHidePanel()
    {
      ClearSearch();
      ResetAllFriendsSelected();
    }

    private void ResetAllFriendsSelected()
    {
      // Deselects only while LoggedIn and with data loaded; every other case returns early.
      if (_invitePanelState == InvitePanelStateType.ZeroFriends || _invitePanelState != InvitePanelStateType.LoggedIn)
      {
        return;
      }
      if (_invitableFriendsData == null)
      {
        return;
      }
      foreach (InvitableFriendData data in _invitableFriendsData)
      {
        data.IsSelected = false;
      }
    }

    public IPromise PlayGiftOpenAnimation()
    {
      var promise = new Promise();
      promise.Dispatch();
      return promise;
    }

    private void SetGiftState(bool isOpened)
    {
      // The activeSelf checks skip SetActive calls that would change nothing; afterwards opened
      // and closed are always in opposite states.
      if (_giftOpened.activeSelf != isOpened)
      {
        _giftOpened.SetActive(isOpened);
      }
      if (_giftClosed.activeSelf == isOpened)
      {
        _giftClosed.SetActive(!isOpened);
      }
    }

    private void SetUserLoggedState(bool isLoggedIn)
    {
      _invitePanelState = isLoggedIn ? InvitePanelStateType.LoggedIn : InvitePanelStateType.LoggedOut;

      _loggedIn.SetActive(isLoggedIn);
      _notLoggedIn.SetActive(!isLoggedIn);
    }

    /// <summary>
    /// Needs loaded data; OnSelectAllToggled calls it only while LoggedIn.
    /// </summary>
    private void SetInviteAllState(bool state)
    {
      foreach (InvitableFriendData data in _invitableFriendsData)
      {
        data.IsSelected = state;
      }
    }

    private void SetSelectAllState(bool isSelectAll)
    {
      // No-op when already in the requested state. Otherwise select-all and plus show together,
      // and unselect and X show together, opposite to them.
      if (_isSelectAllVisible == isSelectAll)
      {
        return;
      }

      _selectAll.SetActive(isSelectAll);
      _plusIcon.SetActive(isSelectAll);
      _unselect.SetActive(!isSelectAll);
      _xIcon.SetActive(!isSelectAll);
      _isSelectAllVisible = isSelectAll;
    }

    public void OnInviteClicked()
    {
      // Collects from the full list. With nothing selected, an empty list is still dispatched,
      // though OnItemChanged keeps the button disabled in that case.
      List<string> scopedIds = new List<string>();
      foreach (InvitableFriendData data in _invitableFriendsData)
      {
        if (data.IsSelected)
        {
          scopedIds.Add(data.Friend.ScopedId);
        }
      }
      OnInvite.Dispatch(scopedIds);
    }

    public void SetInvitedFriendsPercentage(float percentage)
    {
      // An out-of-range value leaves the slider unchanged but still updates the text; for example,
      // 120 shows "120%".
      SetSliderValue(_invitedSlider, percentage);
      SetInvitedPercentageText(percentage);
    }

    public void SetMarkedToInviteFriendsPercentage(float percentage)
    {
      SetSliderValue(_markedToInviteSlider, percentage);
    }

    public void ClearMarkedToInvite()
    {
      SetMarkedToInviteFriendsPercentage(MARKED_TO_INVITE_BAR_ZERO_VALUE);
    }

    private void SetSliderValue(Slider slider, float percentage)
    {
      // Accepts 0 to 100 inclusive; outside that it logs an error and leaves the slider as it was.
      if (percentage < 0 || percentage > ALREADY_INVITED_FRIEND_MAX_PERCENT)
      {
        JellyLogger.Log("Invite Slider percentage is " + percentage + ", out of range !", LogLevelType.Error);
        return;
      }
      slider.value = percentage;
    }

    private void SetInvitedPercentageText(float percentage)
    {
      // The cast truncates, so 66.9 shows as "66%".
      _invitedPercentageText.text = string.Format(INVITABLE_FRIENDS_PERCENTAGE_FORMAT, (int)percentage);
    }

    public void OnSearchValueChanged()
    {
      if (_invitePanelState == InvitePanelStateType.ZeroFriends || _invitePanelState != InvitePanelStateType.LoggedIn || _isPlayingGiftAnimation)
      {
        return;
      }

      string searchCriteria = _searchField.text;
      // Case-insensitive substring match using current-culture lowercasing. An empty search
      // matches everyone, so clearing the field rebuilds the full sorted list before the X icon is
      // hidden.
      IEnumerable<InvitableFriendData> foundFriends = _invitableFriendsData.Where(x => x.Friend.Name.ToLower().Contains(searchCriteria.ToLower()));
      List<InvitableFriendData> friendsDataList = foundFriends.ToList();
      LoadSearchedFriends(friendsDataList);

      if (searchCriteria == string.Empty)
      {
        SetSearchXIconActiveState(false);
        return;
      }
      SetSearchXIconActiveState(true);
    }

    public void OnSearchXClicked()
    {
      ClearSearch();
    }

    private void ClearSearch()
    {
      _searchField.text = string.Empty;
    }

    private void SetSearchXIconActiveState(bool isActive)
    {
      if (_searchXIcon.activeInHierarchy == isActive)
      {
        return;
      }
      _searchXIcon.SetActive(isActive);
    }

    /// <summary>
    /// Each entry's selection change calls OnItemChanged; RemoveAllItemsListeners undoes this.
    /// </summary>
    private void SetupInvitableFriendsListListeners()
    {
      foreach (InvitableFriendData data in _invitableFriendsData)
      {
        data.OnSelectedChanged.AddListener(OnItemChanged);
      }
    }

    private void RemoveAllItemsListeners()
    {
      // Nothing to remove before any data is loaded or after ClearView.
      if (_invitableFriendsData == null)
      {
        return;
      }
      foreach (InvitableFriendData data in _invitableFriendsData)
      {
        data.OnSelectedChanged.RemoveListener(OnItemChanged);
      }

    }

    private void SetInviteButtonInteractivity(bool isInteractive)
    {
      _inviteButton.interactable = isInteractive;
    }

    private void SetInviteTextAndColor(int friendsAmount)
    {
      string text;
      Color32 textColor;
      // Examples: 0 gives "INVITE FRIENDS" in the zero colour, 1 gives "INVITE 1 FRIEND", and 5
      // gives "INVITE 5 FRIENDS".
      switch (friendsAmount)
      {
        case NO_FRIENDS_AMOUNT:
          text = ZERO_FRIENDS_INVITE_BUTTON;
          textColor = _inviteZeroFriendsButtonColor;
          break;
        case 1:
          text = string.Format(INVITE_BUTTON_SINGULAR_FORMAT, friendsAmount);
          textColor = _inviteFriendsButtonColor;
          break;
        default:
          text = string.Format(INVITE_BUTTON_PLURAL_FORMAT, friendsAmount);
          textColor = _inviteFriendsButtonColor;
          break;
      }
      _inviteText.text = text;
      _inviteText.color = textColor;
    }

    private void OnItemChanged()
    {
      // Recounts across the full list, so friends hidden by search still count.
      int selectedFriendsAmount = 0;
      foreach (InvitableFriendData data in _invitableFriendsData)
      {
        if (data.IsSelected)
        {
          selectedFriendsAmount++;
        }
      }
      OnMarkedToInviteChange.Dispatch(selectedFriendsAmount);

      // Unselect shows only when every friend is selected: 3 of 3 shows unselect, while 2 of 3
      // shows select-all.
      SetSelectAllState(selectedFriendsAmount != _invitableFriendsData.Count);
      SetInviteButtonInteractivity(selectedFriendsAmount != NO_FRIENDS_AMOUNT);
      SetInviteTextAndColor(selectedFriendsAmount);
    }

    protected override void OnDestroy()
    {
      // Unsubscribes so item events raised after destruction no longer call into this view.
      _searchField.onValidateInput -= TextInputUtils.IsValidCharacter;
      RemoveAllItemsListeners();
      base.OnDestroy();
    }

  }
}
