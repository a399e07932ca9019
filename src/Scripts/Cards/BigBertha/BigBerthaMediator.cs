/*
 * Connects the Big Bertha view to the rest of the game through StrangeIoC. On registration it
 * hands the injected board model and path tile controller to the view, then listens for
 * ActivateBigBerthaSignal. Each dispatch runs the view's preview and shakes the camera at the same
 * moment. Removal unsubscribes, so a removed view is no longer called.
 */
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Cards.Signals;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.Layouts;
using BoardKings.Layouts.Definitions;
using BoardKings.Player;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Cards
{
public class BigBerthaMediator : Mediator
{
    [Inject] public BigBerthaView                     MediatedView              { get; private set; }
    
    [Inject] public ActivateBigBerthaSignal           ActivateBigBerthaSignal   { get; private set; }
    
    [Inject] public IBoardModel                       BoardModel                { get; private set; }
    [Inject] public IPathTileController               PathTileController        { get; private set; }
    [Inject] public IGameCameraService                GameCameraService         { get; private set; }
    
    public override void OnRegister()
    {
        // Initialization comes before subscribing because the preview needs the prefab and board
        // model that the view sets up here.
        InitializeView();
        
        ActivateBigBerthaSignal.AddListener(PreviewBigBertha);
        
        base.OnRegister();
    }

    public override void OnRemove()
    {
        ActivateBigBerthaSignal.RemoveListener(PreviewBigBertha);
        
        base.OnRemove();
    }

    private void InitializeView()
    {
        MediatedView.Initialize(BoardModel, PathTileController);
    }

    private void PreviewBigBertha(BigBerthaCallbackStruct bigBerhaStruct)
    {
        // Tweens everything
        MediatedView.PreviewBigBertha(bigBerhaStruct);
        GameCameraService.ShakeCameraWithAnimator.Dispatch();
    }
}
}
