/*
 * Runs a mini-game in three phases. Setup activates the object, runs the subclass setup coroutine
 * and reports completion. Execute reports the start, runs the subclass body, reports the finish
 * and then cleans up. Cleanup runs the subclass hook, deactivates the object and reports
 * post-cleanup. The three virtual steps do nothing unless a subclass overrides them.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.MiniGames.BaseMiniGame
{
	public abstract class BaseMiniGameView<T> : View, IFastPoolItem, IMiniGame<T> where T : IMiniGameConfig
	{
		public Signal MiniGameSetupComplete { get; private set; }
		
		public Signal MiniGameExecuted { get; private set; }
		
		public Signal MiniGameFinished { get; private set; }
		
		public Signal MiniGamePostCleanup { get; private set; }

		protected BaseMiniGameView()
		{
			MiniGameSetupComplete = new Signal();
			MiniGameExecuted = new Signal();
			MiniGameFinished = new Signal();
			MiniGamePostCleanup = new Signal();
		}

		protected virtual IEnumerator SetupMiniGame(T config)
		{
			yield break;
		}
		
		protected virtual IEnumerator ExecuteMiniGame()
		{
			yield break;
		}

		protected virtual void CleanUpMiniGame()
		{
			
		}

		public void Setup(T config)
		{
			InternalSetupMiniGame(config);
		}

		public void Execute()
		{
			InternalExecuteMiniGame();
		}
		
		public void ForceCleanup()
		{
			InternalCleanUpMiniGame();
		}

		private void InternalSetupMiniGame(T config)
		{
			// Activating first is needed because Unity cannot start a coroutine on an inactive
			// object.
			gameObject.SetActive(true);
			StartCoroutine(InternalSetupMiniGameCoro(config));
		}

		private IEnumerator InternalSetupMiniGameCoro(T config)
		{
			yield return StartCoroutine(SetupMiniGame(config));
			
			MiniGameSetupComplete.Dispatch();
		}

		private void InternalExecuteMiniGame()
		{
			StartCoroutine(InternalExecuteMiniGameCoro());
		}

		private IEnumerator InternalExecuteMiniGameCoro()
		{
			MiniGameExecuted.Dispatch();
			
			yield return StartCoroutine(ExecuteMiniGame());
			
			MiniGameFinished.Dispatch();
			
			// Cleanup follows execution automatically, so ForceCleanup is only needed to end a
			// game early.
			InternalCleanUpMiniGame();
		}

		private void InternalCleanUpMiniGame()
		{
			CleanUpMiniGame();
			
			// Deactivating stops this object's coroutines, so a forced cleanup during execution
			// ends the run before MiniGameFinished is dispatched.
			gameObject.SetActive(false);
			
			MiniGamePostCleanup.Dispatch();
		}

		public void OnFastInstantiate() { }
		
		public void OnFastDestroy() { }
	}
}
