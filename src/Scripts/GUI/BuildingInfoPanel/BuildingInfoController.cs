/*
 * Drives one building-info popup. To show a building, it anchors the popup over the building's top
 * on screen, resets every icon and reward row, enables only those for the building's type, fills
 * amounts from the static pass and land bonus tables, and starts the open animation. It keeps the
 * building's world position so SyncCanvasPosition can re-project the popup when the camera moves.
 * BuildingInfoView uses IsOpen to decide between hiding, swapping and re-syncing its two
 * controllers.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Economy;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BuildingInfoController : MonoBehaviour
{
    [SerializeField] private GameObject _passby;
    [SerializeField] private GameObject _passbyCarrots;
    [SerializeField] private GameObject _passbyCoins;
    [SerializeField] private Text _passbyAmount;
    [SerializeField] private GameObject _landon;
    [SerializeField] private GameObject _landonCarrots;
    [SerializeField] private GameObject _landonCoins;
    [SerializeField] private Text _landonAmount;
    [SerializeField] private GameObject _copsOnDuty;
    [SerializeField] private GameObject _iconPolice;
    [SerializeField] private GameObject _iconGacha;
    [SerializeField] private GameObject _iconHouse;
    [SerializeField] private GameObject _iconTownhall;
    [SerializeField] private GameObject _iconTrain;
    [SerializeField] private GameObject _iconPiggy;

    /// <summary>
    /// Keys for the bonus tables; several building types share the RegularBuilding entry.
    /// </summary>
    private enum PassBonusType
    {
        GoTile,
        RegularBuilding,
        PiggyBank
    }

    /// <summary>
    /// Hashed once so the triggers are set by id rather than by string each time.
    /// </summary>
    private static readonly int AnimationTriggerOpen = Animator.StringToHash("Open");
    private static readonly int AnimationTriggerClose = Animator.StringToHash("Close");

    private BKResource baseStep = new BKResource()
    {
        Cash = 100
    };

    /// <summary>
    /// Rewards for passing, which this class only displays: GoTile gives 5 keys, and
    /// RegularBuilding and PiggyBank give 20 cash each.
    /// </summary>
    private static Dictionary<PassBonusType, BKResource> passBonus = new Dictionary<PassBonusType, BKResource>()
    {
        {PassBonusType.GoTile, new BKResource() {Keys = 5}},
        {PassBonusType.RegularBuilding, new BKResource() {Cash = 20}},
        {PassBonusType.PiggyBank, new BKResource() {Cash = 20}}
    };

    /// <summary>
    /// Rewards for landing: GoTile gives 10 keys, RegularBuilding gives 100 cash, and PiggyBank
    /// gives 5 keys.
    /// </summary>
    private static Dictionary<PassBonusType, BKResource> landBonus = new Dictionary<PassBonusType, BKResource>()
    {
        {PassBonusType.GoTile, new BKResource() {Keys = 10}},
        {PassBonusType.RegularBuilding, new BKResource() {Cash = 100}},
        {PassBonusType.PiggyBank, new BKResource() {Keys = 5}}
    };

    private Animator _animator;
    /// <summary>
    /// State hashes passed to Animator.Play to choose the big or the small layout.
    /// </summary>
    private int _bigAnimHash;
    private int _smallAnimHash;
    private Canvas _canvas;
    private RectTransform _canvasRect;
    /// <summary>
    /// True from ShowBuildingInfo until HideBuildingInfo; the GameObject stays active either way.
    /// </summary>
    public bool IsOpen { get; set; }
    /// <summary>
    /// Kept so the popup can be re-projected after camera moves.
    /// </summary>
    private Vector3 _buildingTopWorldPosition;
    private RectTransform _rectTransform;

    private void Awake()
    {
        _rectTransform = transform as RectTransform;
        _animator = GetComponentInChildren<Animator>();
        _bigAnimHash = Animator.StringToHash("BuildingInfo_Big_Close");
        _smallAnimHash = Animator.StringToHash("BuildingInfo_Small_Close");
        // A parent Canvas is required; its rect size converts viewport coordinates into anchored
        // positions.
        _canvas = this.GetComponentInParents<Canvas>();
        _canvasRect = _canvas.transform as RectTransform;
    }

    public void ShowBuildingInfo(BuildingData buildingData, Vector3 buildingTopWorldPosition)
    {
        _animator.SetTrigger(AnimationTriggerOpen);
        IsOpen = true;
        _buildingTopWorldPosition = buildingTopWorldPosition;
        SyncCanvasPosition();
        // Clears every icon and row first, so each case only enables what it needs; a type not
        // listed in the switch leaves the popup blank.
        DisableAll();
        switch (buildingData.Type)
        {
            case BuildingType.Regular:
                SyncRegularBuildingInfo();
                // Layer -1 plays the first state with this hash, starting at normalized time 1,
                // the end of the big close state; Airport and Gatcha use the small one instead.
                _animator.Play(_bigAnimHash, -1, 1f);
                break;
            case BuildingType.Airport:
                SyncTrainBuildingInfo();
                _animator.Play(_smallAnimHash, -1, 1f);
                break;
            case BuildingType.PiggyBank:
                SyncPiggyBankInfo();
                _animator.Play(_bigAnimHash, -1, 1f);
                break;
            case BuildingType.Police:
                SyncPoliceInfo();
                _animator.Play(_bigAnimHash, -1, 1f);
                break;
            case BuildingType.Gatcha:
                SyncGatchaInfo();
                _animator.Play(_smallAnimHash, -1, 1f);
                break;
            case BuildingType.TownHall:
                SyncTownhallInfo();
                _animator.Play(_bigAnimHash, -1, 1f);
                break;
        }
    }

    private void SyncRegularBuildingInfo()
    {
        _iconHouse.SetActive(true);
        EnablePassByCoins();
        EnableLandOnCash();

        // Regular building: pass 20 cash and land 100 cash, both formatted with no decimal places.
        _passbyAmount.text = passBonus[PassBonusType.RegularBuilding].Cash.ToString("0");
        _landonAmount.text = landBonus[PassBonusType.RegularBuilding].Cash.ToString("0");
    }

    private void SyncTrainBuildingInfo()
    {
        _iconTrain.SetActive(true);
        EnablePassByCoins();

        // Airport, Police and Gatcha have no land-on row and show the RegularBuilding pass bonus
        // of 20 cash.
        _passbyAmount.text = passBonus[PassBonusType.RegularBuilding].Cash.ToString("0");
    }

    private void SyncPiggyBankInfo()
    {
        _iconPiggy.SetActive(true);
        EnablePassByCoins();
        EnableLandOnKeys();

        _passbyAmount.text = passBonus[PassBonusType.PiggyBank].Cash.ToString("0");
        // The piggy bank mixes resources: pass 20 cash, land 5 keys.
        _landonAmount.text = landBonus[PassBonusType.PiggyBank].Keys.ToString("0");
    }

    private void SyncPoliceInfo()
    {
        _iconPolice.SetActive(true);
        _copsOnDuty.SetActive(true);
        EnablePassByCoins();

        _passbyAmount.text = passBonus[PassBonusType.RegularBuilding].Cash.ToString("0");
    }

    private void SyncGatchaInfo()
    {
        _iconGacha.SetActive(true);
        EnablePassByCoins();

        _passbyAmount.text = passBonus[PassBonusType.RegularBuilding].Cash.ToString("0");
    }

    private void SyncTownhallInfo()
    {
        _iconTownhall.SetActive(true);
        EnablePassByKeys();
        EnableLandOnKeys();

        // The town hall reads the GoTile entries: pass 5 keys, land 10 keys.
        _passbyAmount.text = passBonus[PassBonusType.GoTile].Keys.ToString("0");
        _landonAmount.text = landBonus[PassBonusType.GoTile].Keys.ToString("0");
    }

    public void HideBuildingInfo()
    {
        // Only starts the close animation and clears IsOpen; the popup's contents stay until the
        // next show.
        _animator.SetTrigger(AnimationTriggerClose);
        IsOpen = false;
    }

    public void SyncCanvasPosition()
    {
        // Viewport coordinates run from 0 to 1 across the screen; this maps them to offsets from
        // the canvas centre, e.g. width 1080 and x 0.75 give 0.75*1080 - 540 = 270. This equals
        // anchoredPosition when the popup's anchors sit at the canvas centre.
        var viewPortSpacePoint = (Vector2)Camera.main.WorldToViewportPoint(_buildingTopWorldPosition);
        var canvasSpacePos = new Vector2(
            viewPortSpacePoint.x * _canvasRect.sizeDelta.x - _canvasRect.sizeDelta.x * 0.5f,
            viewPortSpacePoint.y * _canvasRect.sizeDelta.y - _canvasRect.sizeDelta.y * 0.5f
        );
        _rectTransform.anchoredPosition = canvasSpacePos;
    }

    private void EnablePassByCoins()
    {
        _passby.SetActive(true);
        _passbyCoins.SetActive(true);
    }

    /// <summary>
    /// Keys are shown with the carrots objects.
    /// </summary>
    private void EnablePassByKeys()
    {
        _passby.SetActive(true);
        _passbyCarrots.SetActive(true);
    }

    private void EnableLandOnCash()
    {
        _landon.SetActive(true);
        _landonCoins.SetActive(true);
    }

    private void EnableLandOnKeys()
    {
        _landon.SetActive(true);
        _landonCarrots.SetActive(true);
    }

    /// <summary>
    /// Turns off every toggled icon and row object so nothing from a previous building survives.
    /// </summary>
    private void DisableAll()
    {
        _passby.SetActive(false);
        _landon.SetActive(false);
        _passbyCarrots.SetActive(false);
        _passbyCoins.SetActive(false);
        _landonCoins.SetActive(false);
        _landonCarrots.SetActive(false);
        _copsOnDuty.SetActive(false);
        _iconPolice.SetActive(false);
        _iconGacha.SetActive(false);
        _iconHouse.SetActive(false);
        _iconTownhall.SetActive(false);
        _iconTrain.SetActive(false);
        _iconPiggy.SetActive(false);
    }
}
