/*
 * Opens the level-up panel when LevelUpSignal fires. Contexts that are not LevelUpSignalContext
 * are dropped before the base loader runs.
 */
using BoardKings.LevelUp.Signals;
using BoardKings.Utils.GUI;

namespace BoardKings.GUI.LevelUp
{
    public class LevelUpLazyLoader : LazyUILoader
    {
        [Inject]
        public LevelUpSignal LevelUpSignal { get; private set; }

        /// <summary>
        /// The listener is added after injection because LevelUpSignal is null until it is
        /// injected.
        /// </summary>
        [PostConstruct]
        public void RegisterToDependencyUpgrade()
        {
            LevelUpSignal.AddListener(OpenPanel);
        }

        protected override void OpenPanel(object context)
        {
            var signalContext = context as LevelUpSignalContext;
            if (signalContext == null)
            {
                return;
            }

            base.OpenPanel(context);
        }
    }
}
