/*
 * Loaded building with no GameObject and nothing to clean up, shared through the static Default
 * instance.
 */
using UnityEngine;

namespace BoardKings.Building.BuildingLoader
{
	public class EmptyLoadedBuilding : ILoadedBuilding
	{
        public static readonly EmptyLoadedBuilding Default = new EmptyLoadedBuilding();

	    public GameObject GameObject
	    {
            get { return null; }
	    }

	    public BuildingOffsetData BuildingOffsetData
	    {
	        // A new offset object is created on every read, so a change made by one caller never
	        // reaches another caller of the shared instance.
	        get { return new BuildingOffsetData(); }
	    }

        public void CleanUp()
	    {
	        
	    }
	}
}
