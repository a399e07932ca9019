/*
 * A pair of float X/Y offsets used by promotion buttons and popups.
 */
namespace BoardKings.LoginSettings
{
    public class Coordinates
    {
        public float XOffset { get; set; }
        public float YOffset { get; set; }
    }
}
