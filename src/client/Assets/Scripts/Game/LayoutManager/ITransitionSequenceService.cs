/*
 * Extends ITransitionManager with RegisterManager, which takes a manager, and UnregisterManager,
 * which takes no argument, plus strange signals for the start and end of the open-box flow.
 */
using BoardKings.Board.Data;
using BoardKings.Economy;
using BoardKings.Path.Data;
using RSG;

using strange.extensions.signal.impl;

namespace BoardKings.LayoutTransition
{
	public interface ITransitionSequenceService : ITransitionManager
	{
		void RegisterManager(ITransitionManager manager);
		void UnregisterManager();
		
		Signal OpenBoxFlowStartedSignal { get; }
		Signal OpenBoxFlowEndedSignal { get; }
	}
}
