using strange.extensions.context.impl;

namespace BoardKings.Preloader
{
    /// <summary>
    /// Scene root whose Awake builds the preloader's Strange context, using itself as the context
    /// view.
    /// </summary>
    public class BKPreloaderBootstrap : ContextView
    {
        protected void Awake()
        {
            context = new BKPreloaderContext(this);
        }
    }
}
