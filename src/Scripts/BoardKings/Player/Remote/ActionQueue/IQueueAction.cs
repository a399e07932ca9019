/*
 * Queued action lifecycle against a remote player view: entering the queue, executing, updating
 * with elapsed execution time, and applying a final state.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
	public interface IQueueAction
	{
		bool IsExecuting { get; }

		void OnEnterQueue( RemotePlayerView remotePlayerView );

		void OnExecute( RemotePlayerView remotePlayerView );

		void ApplyFinalState( RemotePlayerView remotePlayerView );

		void Update( RemotePlayerView remotePlayerView, float elapsedExecutionTime );
	}
}
