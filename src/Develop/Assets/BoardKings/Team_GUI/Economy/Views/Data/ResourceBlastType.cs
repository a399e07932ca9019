/*
 * Serializable blast sizes: NoBlast is -1, then Small 0, Medium 1 and Big 2.
 */
using System;

namespace BoardKings.GUI.Economy
{
	[Serializable]
	public enum ResourceBlastType
	{ 
		NoBlast = -1,
		Small = 0,
		Medium,
		Big
	}
}
