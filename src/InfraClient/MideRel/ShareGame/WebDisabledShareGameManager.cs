/*
 * Sharing is unavailable here: ShareGameInternal does nothing and always returns false, which
 * ShareMessage passes on to the caller.
 */
using MideRel.Logs;
using UnityEngine;

namespace MideRel.ShareGame
{
    public class WebDisabledShareGameManager : BaseShareGameManager
    {
        public WebDisabledShareGameManager()
        {
        }

        protected override bool ShareGameInternal(string title, string text)
        {
            return false;
        }
    }
}
