/*
 * Plays the Big Bertha reward effect. A dice prefab is spawned at the layout's anchor and turned
 * to the rolled side. A DOTween sequence then spreads coins over the board, highlights every path
 * tile, collects the coins and fades out. Initialize must run first: it loads the prefab, caches
 * the main camera and prepares the coin manager that PreviewBigBertha's callbacks rely on.
 */
using BoardKings.Board;
using BoardKings.Effects;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Cards
{
public class BigBerthaView : View
{
    private const string                         BIG_BERTHA_OUT_TRIGGER         = "BigBerthaOut";
    private const string                         BIG_BERTHA_RESOURCES_PATH      = "Prefabs/BigBertha/Big_Bertha";
    
    [UnityEngine.HeaderAttribute("Animation Parameters:")]
    [SerializeField] private float               _popDelay = 0.5f;
    [SerializeField] private float               _tilesHighlightInTime = 0.1f;
    [SerializeField] private float               _tilesHighlightOutTime = 1f;
    [SerializeField] private float               _pickDelay = 1f;
    [SerializeField] private float               _outDelay = 0f;
    
    [SerializeField]
    private PassByCoinsManager                   _passByCoinsManager;
    
    private Transform                            _cameraTransform;
    private BigBerthaDice                        _bigBerthaPrefab;
    private IBoardModel                          _boardModel;
    private IPathTileController                  _pathTileController;
    private Sequence                             _bigBerthaSequence;
    /// <summary>
    /// Set at the start of each preview and read later by ShowCoins. A second preview started
    /// before the first one reaches ShowCoins overwrites it.
    /// </summary>
    private long                                 _rewardAmount;

    public void Initialize(IBoardModel boardModel, IPathTileController pathTileController)
    {
        _boardModel = boardModel;
        _pathTileController = pathTileController;

        _bigBerthaPrefab = Resources.Load<BigBerthaDice>(BIG_BERTHA_RESOURCES_PATH);

        _cameraTransform = Camera.main.transform;

        _passByCoinsManager.Init();
    }
    
    public void PreviewBigBertha(BigBerthaCallbackStruct bigBerhaStruct)
    {
        _rewardAmount = bigBerhaStruct.RewardAmount;
        
        BigBerthaDice bigBertha = Instantiate(_bigBerthaPrefab);
        
        if (_boardModel.DefinitionLayout.Anchors.BigBertha != null)
        {
            bigBertha.transform.SetPositionAndRotation(_boardModel.DefinitionLayout.Anchors.BigBertha.position, _boardModel.DefinitionLayout.Anchors.BigBertha.rotation);
        }
        else
        {
            bigBertha.transform.ResetLocalTransformations();
        }
        
        bigBertha.RotateDice(bigBerhaStruct.DiceSide);
        
        // With the default fields the timeline runs as follows: a 0.5 s wait, coins shown, a 0.1 s
        // highlight to full, a 1 s wait, coins collected, a 0 s wait, the out trigger, then a 1 s
        // highlight fade. That is about 2.6 s in all.
        _bigBerthaSequence = DOTween.Sequence();
        _bigBerthaSequence.AppendInterval(_popDelay);
        _bigBerthaSequence.AppendCallback(ShowCoins);
        _bigBerthaSequence.Append(DOTween.To(() => 0f, delegate (float val)
        {
            foreach (IPathTile pathTile in _pathTileController.TileDictionary.Values)
            {
                pathTile.SetHighlight(val);
            }
        }, 1f, _tilesHighlightInTime));
        _bigBerthaSequence.AppendInterval(_pickDelay);
        _bigBerthaSequence.AppendCallback(PickCoins);
        _bigBerthaSequence.AppendInterval(_outDelay);
        _bigBerthaSequence.AppendCallback(() =>
        {
            bigBertha.GetComponent<Animator>().SetTrigger(BIG_BERTHA_OUT_TRIGGER);
            // The dice object is destroyed after _tilesHighlightOutTime, so it goes away as the
            // highlight fade appended next ends.
            Destroy(bigBertha.gameObject, _tilesHighlightOutTime);
        });
        _bigBerthaSequence.Append(DOTween.To(() => 1f, delegate (float val)
        {
            foreach (IPathTile pathTile in _pathTileController.TileDictionary.Values)
            {
                pathTile.SetHighlight(val);
            }
        }, 0f, _tilesHighlightOutTime));
        // Only the latest sequence is stored, so OnDestroy kills just that one.
        _bigBerthaSequence.SetAutoKill().Play();
    }

    private void ShowCoins()
    {
        var tilesCount = _boardModel.PathTileCount;
        
        if (tilesCount == 0) return;
        
        // Integer division spreads the total evenly and drops the remainder: 1000 over 3 path
        // tiles gives 333 per tile. The zero check above keeps this from dividing by zero.
        long perTileRewardAmount = _rewardAmount / tilesCount;
        
        foreach (var defTile in _boardModel.DefinitionLayout.Tiles)
        {
            _passByCoinsManager.InitPassByCoinItemGame(defTile, perTileRewardAmount, _cameraTransform);
        }
    }

    private void PickCoins()
    {
        _passByCoinsManager.CollectAll();
    }

    /// <summary>
    /// Drops the board references and stops the running sequence, so its callbacks do not reach
    /// this view after it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        _boardModel = null;
        _pathTileController = null;
        _bigBerthaSequence.Kill();
    }
}
}
