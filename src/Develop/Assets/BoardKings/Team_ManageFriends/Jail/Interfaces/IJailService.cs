/*
 * Jail actions: pay the fine or go home, each returning a promise.
 */
using RSG;

namespace BoardKings.Jail
{
	public interface IJailService
	{
		IPromise PayFine();
		IPromise GoHome();
	}
}
