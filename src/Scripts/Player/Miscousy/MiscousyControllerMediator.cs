/*
 * Connects the controller's bubble signal to the view. The post-construct step hands the main UI
 * canvas to the view, OnRegister subscribes ShowBubble and OnRemove unsubscribes it, so a removed
 * mediator no longer receives bubbles. Bubbles are placed at the player view's BottomPivot.
 */
using BoardKings.GUI.UICanvas;
using BoardKings.Player.Base;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace BoardKings.Player.Miscousy
{
	public class MiscousyControllerMediator : Mediator
	{
		[Inject]
		public IMiscousyController MiscousyController { get; private set; }
		
		[Inject]
		public IMainUICanvas MainUiCanvas { get; private set; }

		[Inject]
		public MiscousyControllerView MediateMiscousyControllerView { get; private set; }
		
		[PostConstruct]
		public void Initialize()
		{
			MediateMiscousyControllerView.Initialize( MainUiCanvas );
		}
		
		public override void OnRegister()
		{
			base.OnRegister();

			MiscousyController.ShowMiscousyBubble().AddListener( ShowBubble );
		}

		public override void OnRemove()
		{
			base.OnRemove();

			MiscousyController.ShowMiscousyBubble().RemoveListener( ShowBubble );
		}

		public void ShowBubble( BasePlayerView basePlayerView )
		{
			MediateMiscousyControllerView.ShowBubble( basePlayerView.BottomPivot );
		}
	}
}
