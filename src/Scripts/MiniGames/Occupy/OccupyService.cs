/*
 * Loads the occupy prefabs for the current tournament campaign and event asset type, and serves
 * them from FastPool pools. Initialize reads the occupy type, builds three Resources paths, and
 * creates pools for the sign, the occupy mini-game and the take-back mini-game. Every Provide and
 * Return method needs Initialize to have run first. Signs and take-back views have Cleanup called
 * before they are pooled; occupy mini-games are pooled as they are.
 */
using BoardKings.GUI.Base;
using BoardKings.MiniGames.Occupy;
using BoardKings.Minigames.Occupy.TakeBack;
using BoardKings.Tournament;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Occupy
{
public class OccupyService : IOccupyService
{

    private const string            EVENTS_ASSETS_PATH       = "EventsAssets/";
    private const string            PREFABS_OCCUPY_PATH      = "/Prefabs/Occupy/";
    private const string            OCCUPY_PATH_NAME         = "Occupy";
    private const string            TAKEBACK_PATH_NAME       = "Takeback";
    private const string            MINIGAME_PATH_NAME       = "Minigame";

    private OccupyType              _occupyType;
    private FastPool                _occupySignPool;
    private FastPool                _occupyMinigamePool;
    private FastPool                _takebackMinigamePool;
    
    [Inject]
    public ITournamentCampaignService TournamentCampaignService { get; private set; }

    public OccupyType OccupyType => _occupyType;

    public void Initialize()
    {
        var newOccupyType = TournamentCampaignService.TournamentCampaignOccupyType;
        
        // If the campaign gives an undefined value, the previous occupy type is kept; on the first
        // call that is the enum's default.
        if (System.Enum.IsDefined(typeof(OccupyType), newOccupyType))
        {
            _occupyType = (OccupyType) newOccupyType;
        }

        var eventAssetsType = EventAssetsTypeExtension.Load();

        // Paths start with EventsAssets/{assets type}/Prefabs/Occupy/. They end with {type} for
        // the sign, Occupy{type}Minigame for the occupy game and Takeback{type}Minigame for the
        // take-back game.
        Player3DProfileView presentOccupyView =
            Resources.Load<Player3DProfileView>(EVENTS_ASSETS_PATH + eventAssetsType + PREFABS_OCCUPY_PATH + _occupyType);
        GameObject occupyMinigame = Resources.Load<GameObject>(EVENTS_ASSETS_PATH + eventAssetsType + PREFABS_OCCUPY_PATH + OCCUPY_PATH_NAME +
                                                               _occupyType + MINIGAME_PATH_NAME);
        GameObject takebackMinigame = Resources.Load<GameObject>(EVENTS_ASSETS_PATH + eventAssetsType + PREFABS_OCCUPY_PATH + TAKEBACK_PATH_NAME +
                                                                 _occupyType + MINIGAME_PATH_NAME);

        _occupySignPool = FastPoolManager.CreatePool(presentOccupyView.gameObject);
        // ParentOnCache is set on all three pools.
        _occupySignPool.ParentOnCache = true;

        _occupyMinigamePool = FastPoolManager.CreatePool(occupyMinigame);
        _occupyMinigamePool.ParentOnCache = true;
        // The two mini-game pools differ in when pooled items are notified: on enable for occupy,
        // on spawn for take-back.
        _occupyMinigamePool.NotificationType = PoolItemNotificationType.OnEnable;

        _takebackMinigamePool = FastPoolManager.CreatePool(takebackMinigame);
        _takebackMinigamePool.ParentOnCache = true;
        _takebackMinigamePool.NotificationType = PoolItemNotificationType.OnSpawn;
    }

    public Player3DProfileView ProvideOccupySign()
    {
        return _occupySignPool.FastInstantiate<Player3DProfileView>();
    }

    public void ReturnOccupySign(Player3DProfileView occupySign)
    {
        // Cleanup restores the sign's shared material and frees its avatar copy before the object
        // is cached.
        occupySign.Cleanup();
        _occupySignPool.FastDestroy(occupySign.gameObject);
    }

    public MiniGameOccupyView ProvideOccupyMinigame()
    {
        return _occupyMinigamePool.FastInstantiate<MiniGameOccupyView>();
    }

    public OccupyTakeBackView ProvideTakebackMinigame()
    {
        return _takebackMinigamePool.FastInstantiate<OccupyTakeBackView>();
    }

    public void ReturnOccupyMinigame(MiniGameOccupyView minigame)
    {
        _occupyMinigamePool.FastDestroy(minigame.gameObject);
    }

    public void ReturnTakebackMinigame(OccupyTakeBackView minigame)
    {
        minigame.Cleanup();
        _takebackMinigamePool.FastDestroy(minigame.gameObject);
    }

}
}
