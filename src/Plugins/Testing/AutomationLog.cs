/*
 * Collects the text of every Unity log message received after construction into a buffer, one per
 * line, dropping stack trace and log type. GetLogs hands back what has accumulated and starts a
 * fresh buffer, so each call returns only messages since the previous one.
 */
using System.Linq;
using System.Text;
using UnityEngine;

namespace PirateKings.Assets.UnityTestingAutomation.Queries
{
    public class AutomationLog
    {
        private StringBuilder _stringBuilder;

        public AutomationLog()
        {
            _stringBuilder = new StringBuilder();
            SubscribeTologMessageReceivedThreaded();
        }

        private void MessageReceived(string condition, string stackTrace, LogType type)
        {
            _stringBuilder.Append(condition);
            _stringBuilder.AppendLine();
        }

        public string GetLogs()
        {
            var currentLogs = _stringBuilder.ToString();
            _stringBuilder = new StringBuilder();
            return currentLogs;
        }

        private void SubscribeTologMessageReceivedThreaded()
        {
            // Removing first keeps this instance from being subscribed twice.
            Application.logMessageReceived -= MessageReceived;
            Application.logMessageReceived += MessageReceived;
        }

    }
}
