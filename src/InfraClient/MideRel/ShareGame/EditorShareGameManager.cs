/*
 * Inside the editor, sharing only writes the title and message to JellyLogger at Log level and
 * reports success.
 */
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace MideRel.ShareGame
{
    public class EditorShareGameManager : BaseShareGameManager
    {
        public EditorShareGameManager()
        {
        }

        protected override bool ShareGameInternal(string title, string message)
        {
            // With title "T" and message "M" this gives "[EditorShareGameManager.ShareMessage()] :
            // T M".
            string parameters = string.Concat("[EditorShareGameManager.ShareMessage()] ", ": ", title, " ", message);
            JellyLogger.Log(parameters, LogLevelType.Log);

            return true;
        }
    }
}
