/*
 * Mini-game contract that is generic over its config type. Setup takes a config of type T, Execute
 * runs the game, and four signals mark setup, execution, finish and cleanup.
 */
using strange.extensions.signal.impl;

namespace BoardKings.MiniGames.BaseMiniGame
{
	public interface IMiniGame<T> where T : IMiniGameConfig
	{
		Signal MiniGameSetupComplete { get; }

		Signal MiniGameExecuted { get; }

		Signal MiniGameFinished { get; }

		Signal MiniGamePostCleanup { get; }

		void Execute();

		void Setup( T config );
	}
}
