/*
 * Links GridMapView to the grid model. On register it pushes the model's current GridData into the
 * view and listens to the view's GridModified, re-dispatching each GridData as GridChangedSignal.
 * On removal it stops listening.
 */
using BoardKings.Game.Commands;
using BoardKings.Grid.Signals;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Grid
{
	public class GridMapMediator : EventMediator
	{
		[Inject]
		public IGridModel Grid { get; set; }

		[Inject]
		public GridChangedSignal GridChangedSignal { get; set; }
		#region implemented abstract members of EventMediator

		public override void OnRegister()
		{
			MediatedGridMapView.GridModified.AddListener(OnGridModified);
			MediatedGridMapView.Initialize(Grid.Data);
		}

		void OnGridModified(GridData gridData)
		{
			GridChangedSignal.Dispatch(gridData);
		}

		public override void OnRemove()
		{
			MediatedGridMapView.GridModified.RemoveListener(OnGridModified);
		}

		#endregion

		[Inject]
		public GridMapView MediatedGridMapView { get; set; }
	}
}
