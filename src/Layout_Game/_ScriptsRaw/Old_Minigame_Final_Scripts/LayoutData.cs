/*
 * Serializable record of one layout: a string id, a theme number and a basic flag.
 */
using System;

namespace BoardKings.LoginSettings
{
    [Serializable]
    public class LayoutData
    {
        public string Id { get; set; }
        public int ThemeId { get; set; }
        public bool IsBasic { get; set; }
    }
}
