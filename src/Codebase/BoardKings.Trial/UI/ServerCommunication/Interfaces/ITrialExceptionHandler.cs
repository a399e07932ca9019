/*
 * Handles a trial action exception, with an optional error code that is null when omitted.
 */
using System;

namespace BoardKings.GUI.Trial
{
	public interface ITrialExceptionHandler
	{
		void HandleTrialActionException(Exception ex, Nullable<int> errorCode = null);
	}
}
