/*
 * Base for the platform share managers: ShareMessage calls the subclass's ShareGameInternal and
 * turns any exception into a message logged at Exception level and a false result, so callers
 * never see a throw.
 */
using MideRel.Logs;
using System;

namespace MideRel.ShareGame
{
    public abstract class BaseShareGameManager : IShareGameManager
    {
        protected BaseShareGameManager()
        {
        }

        public bool ShareMessage(string title, string message)
        {
            try
            {
                return ShareGameInternal(title, message);
            }
            catch (Exception ex)
            {
                JellyLogger.Log(string.Format("[ShareGameManager.ShareMessage()] {0}", ex.Message), LogLevelType.Exception);
                return false;
            }
        }

        /// <summary>
        /// Returns whether sharing was started; implementations may throw, since ShareMessage
        /// catches.
        /// </summary>
        protected abstract bool ShareGameInternal(string title, string message);
    }
}
