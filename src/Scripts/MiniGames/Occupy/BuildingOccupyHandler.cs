/*
 * Drives the occupy flow at one building, using views pooled by IOccupyService. ShowOccupySequence
 * hides the sign and spawns an occupy mini-game. When the mini-game finishes, the occupier gets
 * the sign, the mini-game is cleaned and returned, and BuildingOccupied is published.
 * TakeBackBuilding spawns the take-back view and returns a promise that resolves when its
 * animation ends. Initialize must run before any of this, and Cleanup returns each pooled object
 * the handler still holds.
 */
using BoardKings.Audio.SFX;
using BoardKings.Building;
using UnityEngine;
using RSG;
using BoardKings.GameCamera;
using BoardKings.GUI.Base;
using BoardKings.Minigames.Occupy.TakeBack;
using BoardKings.MiniGames.Occupy;
using BoardKings.Occupy;
using BoardKings.Player.Profile;
using BoardKings.Player;
using BoardKings.Services;
using BoardKings.Tournament;
using BoardKings.Types;
using BoardKings.Utils;
using MideRel.Extensions;


namespace BoardKings.Occupy
{
public class BuildingOccupyHandler : MonoBehaviour 
{
    [SerializeField] private Transform            _modelRoot = null;

    private Transform                             _occupyAnchor;

    private IProfilePictureProvider               _profilePictureProvider;
    private IGameCameraService                    _gameCameraService;
    private ISFXManager                           _sfxManager;
    private IOccupyService                        _occupyService;
    private IBKEventService                       _bkEventService;

    private MiniGameOccupyView                    _occupyMiniGame;
    private OccupyTakeBackView                    _occupyTakeBack;
    private Player3DProfileView                   _occupySign;

    /// <summary>
    /// This is where the sign, mini-game and take-back view are placed: the anchor from
    /// SetOccupyAnchor if one is set, otherwise the model root.
    /// </summary>
    private Vector3                               _occupyPosition => _occupyAnchor == null ? _modelRoot.position : _occupyAnchor.position;

    public void Initialize
    (
        IProfilePictureProvider profilePictureProvider, IGameCameraService gameCameraService,
        ISFXManager sfxManager, IOccupyService occupyService, IBKEventService bkEventService
    )
    {
        _occupyService                        = occupyService;
        _profilePictureProvider               = profilePictureProvider;
        _gameCameraService                    = gameCameraService;
        _sfxManager                           = sfxManager;
        _bkEventService                       = bkEventService;
    }

    public void SetOccupyAnchor(Transform occupyAnchor)
    {
        _occupyAnchor = occupyAnchor;
    }

    public void Cleanup()
    {
        _occupyAnchor = null;

        if (_occupySign != null)
        {
            _occupyService.ReturnOccupySign(_occupySign);
            _occupySign = null;
        }

        ResetOccupyMiniGame();
        // Cleanup returns the mini-game without going through the finish path, so no occupier is
        // set and no BuildingOccupied event is published.
        OnTakeBackAnimationFinished();
    }

    public void ShowOccupySequence(bool interactive, BasePlayer occupiedBy)
    {
        ShowHideOccupySign(false);

        // A mini-game that is still held is finished first. Its occupier gets the sign and the
        // event fires before the new mini-game replaces it.
        if (_occupyMiniGame != null)
        {
            OnOccupyMiniGameFinished();
        }

        _occupyMiniGame = _occupyService.ProvideOccupyMinigame();
        
        _occupyMiniGame.transform.SetParent(transform, false);
        
        _occupyMiniGame.MiniGameFinished.AddListener(OnOccupyMiniGameFinished);
        // The same point is passed both in world space and in the model root's local space.
        _occupyMiniGame.SetupMinigame(_occupyPosition, _modelRoot.InverseTransformPoint(_occupyPosition), interactive);
        _occupyMiniGame.SetupOccupyView(occupiedBy, _profilePictureProvider, _modelRoot, _occupyAnchor);
    }

    public void OccupyBuilding(BasePlayer player)
    {
        ShowHideOccupySign(true);
        
        _occupySign.SetupView(player, _profilePictureProvider, _modelRoot, _occupyAnchor);
    }

    public IPromise TakeBackBuilding(BasePlayer occupiedBy)
    {
        ShowHideOccupySign(false);

        var promise = new Promise();
        
        _sfxManager.Play("TakeBackBuilding");

        _occupyTakeBack = _occupyService.ProvideTakebackMinigame();
        
        _occupyTakeBack.transform.SetParent(transform, false);
        _occupyTakeBack.transform.localRotation = Quaternion.identity;
        _occupyTakeBack.transform.position = _occupyPosition;
        
        _occupyTakeBack.Initialize(occupiedBy, _profilePictureProvider, _gameCameraService, _modelRoot, _occupyAnchor);
        
        // The promise resolves before the view goes back to the pool, so continuations run while
        // this handler still holds it.
        _occupyTakeBack.OnTakeBackAnimationFinished.AddOnce(() =>
        {
            promise.Resolve();
            OnTakeBackAnimationFinished();
        });

        return promise;
    }

    private void OnOccupyMiniGameFinished()
    {
        _occupyMiniGame.MiniGameFinished.RemoveListener(OnOccupyMiniGameFinished);
        // The occupier is read before ResetOccupyMiniGame hands the view back to the pool and
        // clears the field.
        OccupyBuilding(_occupyMiniGame.Occupier);
        ResetOccupyMiniGame();
        _bkEventService.PublishEvent(BKEventType.BuildingOccupied);
    }

    private void ResetOccupyMiniGame()
    {
        if (_occupyMiniGame == null)
        {
            return;
        }
        
        // Forced cleanup runs here because ReturnOccupyMinigame pools the view without cleaning
        // it.
        _occupyMiniGame.ForceMiniGameCleanup();
        
        _occupyService.ReturnOccupyMinigame(_occupyMiniGame);
        
        _occupyMiniGame = null;
    }

    private void OnTakeBackAnimationFinished()
    {
        if (_occupyTakeBack == null)
        {
            return;
        }

        _occupyService.ReturnTakebackMinigame(_occupyTakeBack);
           
        _occupyTakeBack = null;
    }

    /// <summary>
    /// A sign is fetched from the pool only when showing and none is held. Hiding never returns it,
    /// so the same sign is reused until Cleanup.
    /// </summary>
    public void ShowHideOccupySign(bool show)
    {
        if (show && _occupySign == null)
        {
            _occupySign = _occupyService.ProvideOccupySign();
            _occupySign.transform.SetParent(transform);
        }

        if (_occupySign != null)
        {
            _occupySign.gameObject.SetActive(show);
        }
    }

}

}
