/*
 * Four board directions stored in one byte, with Left = 0, Up = 1, Right = 2 and Down = 3.
 */
namespace BoardKings.Core
{
    public enum DirectionType : byte
    {
        Left,
        Up,
        Right,
        Down,
    }
}
