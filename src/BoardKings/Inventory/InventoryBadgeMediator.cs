/*
 * Drives the inventory badge from the count of newly collected items. The badge shows that count
 * when it is above zero and hides otherwise, and it updates on each CollectionChanged until
 * removal.
 */
using BoardKings.GUI.Base;

namespace BoardKings.Inventory
{
	public class InventoryBadgeMediator: BaseBadgeMediator
	{
		#region implemented abstract members of BaseBadgeMediator

		/// <summary>
		/// Hands the injected view to the base mediator's badge handling.
		/// </summary>
		protected override BaseBadgeView BaseBadgeView
		{
			get { return MediatedBadgeView; }
		}

		#endregion

		[Inject]
		public InventoryBadgeView MediatedBadgeView { get; private set; }

		[Inject]
		public IInventoryNewCollectedModel InventoryNewCollectedModel { get; private set; }
		#region implemented abstract members of EventMediator
		public override void OnRegister()
		{
			base.OnRegister();

			InventoryNewCollectedModel.CollectionChanged.AddListener(OnNewCollectedChange);

			// Runs once immediately so the badge matches the current count before any change
			// arrives.
			OnNewCollectedChange();
		}

		void OnNewCollectedChange()
		{
			int newCollectedCount = InventoryNewCollectedModel.GetNewCollectedCount();

			if(newCollectedCount > 0)
			{
				SetAndShowBadge(newCollectedCount);
			}
			else
			{
				HideBadge();
			}
		}

		public override void OnRemove()
		{
			base.OnRemove();

			InventoryNewCollectedModel.CollectionChanged.RemoveListener(OnNewCollectedChange);
		}

		#endregion
	}
}
