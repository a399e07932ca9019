/*
 * Builds a mayor chat on the main UI canvas at the screen spot of a new mayor. The constructor
 * takes the mayor's world position and chat type from the signal context. Execute converts that
 * position to canvas space with the main camera. It then either loads a resource prefab at once or
 * waits for the board's layout asset and uses that asset's mayor chat object. A missing prefab or
 * a failed instantiation goes through Fail, which logs an error and dispatches
 * MayorChatEndedSignal, so listeners are not left waiting for a chat that never appears.
 */
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.DependencyBunnies.Signals;
using BoardKings.GameCamera;
using BoardKings.GUI.UICanvas;
using BoardKings.Logs;
using MideRel.Logs;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public class MayorChatCommand : Command
    {
        private const string MAYOR_CHAT_ERROR_MSG = "Could not create mayor chat";
        private const string MAYOR_CHAT_PREFAB_RRESOURCE_PATH = "MayorChat/MayorChat";
	    private readonly Vector3 _mayorPosition;
		private MayorChatType _mayorChatType;

        [Inject] public IMainUICanvas MainUICanvas { get; private set; }
        [Inject] public MayorChatEndedSignal MayorChatEndedSignal { get; private set; }
        [Inject] public ILayoutProvider LayoutProvider { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IBKLoggingService LoggingService { get; private set; }
		[Inject] public IRootCameraController RootCameraController { get; set; }

        public MayorChatCommand(StartMayorChatSignalContext context)
        {
            // Only the position is kept, copied at construction, so later movement of the mayor
            // transform does not move the chat.
            _mayorPosition = context.NewMayorTransform.position;
            _mayorChatType = context.MayorChatType;
        }

        public override void Execute()
        {
            Vector3 canvasPos = MainUICanvas.GetCanvasPosition(RootCameraController.MainCamera, _mayorPosition);
            
            // Any other chat type creates nothing here.
            switch (_mayorChatType)
            {
                case MayorChatType.CurrentLayout:
                    LoadCurrentLayoutChat(canvasPos);
                    break;
                case MayorChatType.NextLayout:
                    LayoutProvider.GetAsset(BoardModel.LayoutId).Then(layout =>
                    {
                        SetChat(canvasPos, layout.MayorChat);
                    });
                    // Retain keeps the command alive while the asset loads; every exit from
                    // SetChat calls Release.
                    Retain();
                    break;
            }
        }

        private void LoadCurrentLayoutChat(Vector3 canvasPos)
        {
            Object mayorChatPrefab = Resources.Load(MAYOR_CHAT_PREFAB_RRESOURCE_PATH);
            if (mayorChatPrefab == null)
            {
                Fail();
                return;
            }
            SetChat(canvasPos, mayorChatPrefab as GameObject);
        }

        private void SetChat(Vector3 canvasPos, GameObject mayorChatObject)
        {
            if (mayorChatObject == null)
            {
                Fail();
                Release();
                return;
            }
            var instance = Object.Instantiate(mayorChatObject, MainUICanvas.Canvas.transform, false);
            if (instance == null)
            {
                Fail();
                Release();
                return;
            }

            instance.AddComponent<MayorChatView>();
            instance.GetComponent<RectTransform>().anchoredPosition = canvasPos;
            // Making the instance the first child of the canvas draws it behind the canvas's other
            // UI.
            instance.transform.SetAsFirstSibling();
            Release();
        }

        public override void Fail()
        {
            LoggingService.Log(MAYOR_CHAT_ERROR_MSG, LogLevelType.Error);
            MayorChatEndedSignal.Dispatch();
            base.Fail();
        }
    }
}
