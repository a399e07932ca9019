/*
 * Lists the two layout game choice kinds: Resources and Card.
 */
namespace BoardKings.LayoutGame
{
    public enum LayoutGameChoiceType
    {
        Resources,
        Card
    }
}
