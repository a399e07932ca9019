/*
 * Opens the lazily loaded level-up panel when LayoutLevelUpSignal fires, listening from
 * post-construction until deconstruction.
 */
using BoardKings.LayoutTransition.Signals;
using BoardKings.Utils.GUI;
using strange.extensions.injector.api;

namespace BoardKings.GUI.LevelUp
{
	public class TransitionLevelUpLazyLoader : LazyUILoader
	{
		[Inject]
		public LayoutLevelUpSignal LayoutLevelUpSignal { get; private set; }
    
		[PostConstruct]
		public void RegisterToDependencyUpgrade()
		{
			LayoutLevelUpSignal.AddListener(OpenPanel);
		}
    
		[Deconstruct]
		public void UnregisterDependencyUpgrade()
		{
			LayoutLevelUpSignal.RemoveListener(OpenPanel);
		}

		protected override void OpenPanel(object context)
		{
			// Any context that is not a TransitionLevelUpSignalContext, null included, is ignored
			// and the panel stays closed.
			var signalContext = context as TransitionLevelUpSignalContext;
			
			if (signalContext == null)
			{
				return;
			}
			
			base.OpenPanel(context);
		}
	}
}
