/*
 * Reports whether the application is playing; BoardBuilderService uses it to choose between pooled
 * and editor-time tile handling.
 */
using UnityEngine;


namespace BoardKings.BoardCreator
{
	public static class BoardCreatorUtils
	{
		public static bool IsRuntime()
		{
			return Application.isPlaying;
		}
	}
}
