/*
 * Holds the choices offered in one choose-one step of a layout game.
 */
namespace BoardKings.LayoutGame
{
    public class LayoutGameChooseOneState
    {
        public LayoutGameChoice[] Choices { get; set; }
    }
}
