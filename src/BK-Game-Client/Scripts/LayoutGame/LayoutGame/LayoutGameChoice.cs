/*
 * One choice in a layout game: a selection id, a graphic id and a choice type.
 */
namespace BoardKings.LayoutGame
{
    public class LayoutGameChoice
    {
        public string SelectionId { get; set; }

        public string GraphicId { get; set; }

        public LayoutGameChoiceType ChoiceType { get; set; }
    }
}
