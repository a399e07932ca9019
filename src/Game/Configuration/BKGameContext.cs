using UnityEngine;

namespace BoardKings.Game.Configuration
{
	public class BKGameContext : BKCommonContext
	{
		public BKGameContext(MonoBehaviour contextView) : base(contextView)
		{
		}

		protected override void mapBindings()
		{
			base.mapBindings();
			BindModels();
			BindServices();
			BindSignals();
			BindCommands();
			BindMediators();
		}

		private void BindModels()
		{
		}

		private void BindServices()
		{
		}

		private void BindSignals()
		{
		}

		private void BindCommands()
		{
		}

		private void BindMediators()
		{
		}
	}
}
