/*
 * Holds the previous and current skin ids plus an Immediate flag. All three are set together by
 * the single constructor and stay public, writable fields.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class ThemeChangeData
    {
        public int OldSkin;
        public int CurrentSkin;
        public bool Immediate;
        
        public ThemeChangeData(int oldSkin, int currentSkin, bool immediate)
        {
            OldSkin = oldSkin;
            CurrentSkin = currentSkin;
            Immediate = immediate;
        }
    }
}
