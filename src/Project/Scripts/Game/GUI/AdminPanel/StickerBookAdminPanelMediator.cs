/*
 * Shows the sticker book admin panel only while the sticker book is active, rechecking on register
 * and on each admin panel toggle. The pack count the view sends is stored in the admin model as
 * the next dice throw's sticker packs.
 */
using BoardKings.Admin;
using BoardKings.GUI.Signals;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.AdminPanel
{
	public class StickerBookAdminPanelMediator : BaseMediator<StickerBookAdminPanelView>
	{
		[Inject]
		public ToggleAdminPanelSignal ToggleAdminPanelSignal { get; private set; }
		
		[Inject]
		public IAdminModel AdminModel { get; private set; }

		[Inject]
		public IStickerBookService StickerBookService { get; private set; }

		public override void OnRegister()
		{
			this.MediatedView.SetResultSignal.AddListener(this.OnSetResult);
			
			this.ToggleAdminPanelSignal.AddListener(this.OnAdminPanelToggle);

			this.ResetPanel();
		}

		public override void OnRemove()
		{
			this.MediatedView.SetResultSignal.RemoveListener(this.OnSetResult);
			
			this.ToggleAdminPanelSignal.RemoveListener(this.OnAdminPanelToggle);
		}

		private void ResetPanel()
		{
			this.MediatedView.gameObject.SafeSetActive(this.StickerBookService.IsStickerBookActive);
		}

		private void OnSetResult(int? newPacks)
		{
			// Null clears any forced pack count.
			this.AdminModel.NextThrowDiceStickerPacks = newPacks;
		}

		private void OnAdminPanelToggle()
		{
			this.ResetPanel();
		}
	}
}
