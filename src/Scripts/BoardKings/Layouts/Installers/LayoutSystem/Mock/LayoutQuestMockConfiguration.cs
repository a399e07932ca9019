/*
 * Serializable settings for a mock layout quest: an enable flag and three item counts.
 */
using System;

namespace BoardKings.Layouts
{
    [Serializable]
    public class LayoutQuestMockConfiguration
    {
        public bool EnableLayoutQuest { get; set; }
        public int ItemsRequired { get; set; }
        public int ItemsPerBoard { get; set; }
        public int ItemsStartWith { get; set; }
    }
}
