/*
 * Exposes an array of GameObjects that serve as animation acts.
 */
using UnityEngine;

namespace BoardKings.GUI.Tutorials.Common
{
	public interface IAnimationActsProvider
	{
        GameObject[] AnimationActs { get; }
	}
}
