/*
 * An animation act that is initialized as looped or not, started from an index, and can be
 * cancelled; it signals when it ends.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.MissionQuest.Tutorial
{
	public interface IAnimationAct
	{
		void Inizialize(bool looped = false);
		void StartAct(int startIndex = 0);
		void CancelAct();

		Signal ActEndedSignal { get; }
	}
}
