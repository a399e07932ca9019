/*
 * Base for pooled effect components: subclasses supply initialization, cleanup and their
 * GameObject, and Dispose runs CleanUp before handing that object back to the assigned EffectPool.
 */
using UnityEngine;

namespace BoardKings.Effects
{
    public abstract class BaseEffect : MonoBehaviour
    {
	    #region Public properties

	    public FastPool EffectPool { get; set; }

	    public abstract GameObject GameObject { get; }

	    #endregion

	    #region Public methods

	    public abstract void Initialize();

	    public void Dispose()
	    {
		    CleanUp();
			EffectPool.FastDestroy(GameObject);
	    }

	    #endregion

	    #region Private methods

	    public abstract void CleanUp();

	    #endregion
    }
}
