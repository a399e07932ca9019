using BoardKings.Preloader.UI;
using UnityEngine;

namespace BoardKings.Preloader
{
    /// <summary>
    /// Preloader context: on top of the common bindings, it binds the loading tips model to its
    /// interface. It also pairs the preloader UI view and the loading tips view with their
    /// mediators.
    /// </summary>
    public class BKPreloaderContext : Game.BKCommonContext
    {
        public BKPreloaderContext(MonoBehaviour contextView) : base(contextView)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();
          

            injectionBinder.Bind<ILoadingTipsModel>().To<LoadingTipsModel>();
            
           
            mediationBinder.Bind<PreloaderUIView>().To<PreloaderUIMediator>();
            mediationBinder.Bind<LoadingTipsView>().To<LoadingTipsMediator>();
        }
    }
}
