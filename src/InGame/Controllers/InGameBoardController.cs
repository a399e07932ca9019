/*
 * Shows the board only once both a theme material and a layout renderer exist. SetTheme turns the
 * board on if the layout is already present. InitModel turns it on if a material is already set,
 * and otherwise hides the model, so the two calls may arrive in either order.
 */
using BoardKings.Layouts.Theme;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Layouts.InGame
{
    public class InGameBoardController : BaseBoard
    {
        private bool IsThemeInitialized => _boardMaterial != null;
        private bool IsLayoutInitialized => BodyRenderer != null;

        public void SetTheme(ThemeBoardData themeData, string themeName)
        {
            // init board data theme
            base.SetTheme(themeData);
            // Stored before TurnBoardOn, which passes it on to TrySetIgnoreChannelsValues.
            _themeName = themeName;
            if (IsLayoutInitialized)
            {
                TurnBoardOn();
            }
        }

        public override void InitModel(BoardLayoutData data)
        {
            base.InitModel(data);

            // With null data the base still runs, but the model's visibility is left alone.
            if (data == null)
                return;

            if (IsThemeInitialized)
            {
                InnerSetTheme();
            }
            else
            {
                BoardModel.SafeSetActive(false);
            }
        }

        private void InnerSetTheme()
        {
            if (!IsLayoutInitialized)
            {
                return;
            }

            TurnBoardOn();
        }

        private void TurnBoardOn()
        {
            BodyRenderer.material = _boardMaterial;
            BoardModel.SafeSetActive(true);
            TrySetIgnoreChannelsValues(_themeName, _perThemeValues);
        }
    }
}
