/*
 * Lets the admin panel step the board theme forward one id per click, wrapping after the last. It
 * tracks the current theme from ThemeChangeSignal, so the next click continues from whatever theme
 * is actually shown. It requests the change through the inventory model, tagged with the cheat
 * source type.
 */
using System.Linq;
using BoardKings.Board;
using BoardKings.Inventory;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.AdminPanel
{
    public class ThemeAdminPanelMediator : Mediator
    {
        private static readonly int[] _themes = {0, 1, 2, 3, 4};
        private int _themeIndex;

        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public ThemeChangeSignal BoardSkinChangedSignal { get; private set; }
        [Inject] public ThemeAdminPanelView MediatedAdminPanelView { get; private set; }
        [Inject] public IInventoryModel InventoryModel { get; private set; }

        public override void OnRegister()
        {
            BoardSkinChangedSignal.AddListener(OnBoardSkinChanged);
            MediatedAdminPanelView.SwitchThemeSignal.AddListener(OnSwitchTheme);
        }

        private void OnBoardSkinChanged(ThemeChangeData obj)
        {
            // IndexOf returns -1 for a skin not in _themes, so the next switch then yields
            // (-1+1)%5 = 0.
            _themeIndex = _themes.ToList().IndexOf(obj.CurrentSkin);
        }

        private void OnSwitchTheme()
        {
            // The index itself is sent as the theme id, which matches _themes because each entry
            // equals its position; e.g. from 4 the next id is (4+1)%5 = 0.
            _themeIndex = (_themeIndex + 1) % _themes.Length;
            InventoryModel.ChangeAppearence(new ChangeAppearanceData {BoardThemeId = _themeIndex},
                ChangeAppearanceSourceType.CheatEngine);
        }

        public override void OnRemove()
        {
            BoardSkinChangedSignal.RemoveListener(OnBoardSkinChanged);
            MediatedAdminPanelView.SwitchThemeSignal.RemoveListener(OnSwitchTheme);
        }
    }
}
