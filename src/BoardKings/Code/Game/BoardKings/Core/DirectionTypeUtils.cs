namespace BoardKings.Core
{
    public static class DirectionTypeUtils
    {
        // the direction after this one going round the board (Left, Up, Right, Down, Left, ...)
        public static DirectionType LoopNextDirection(this DirectionType direction)
        {
            return direction == DirectionType.Down ? DirectionType.Left : direction + 1;
        }
    }
}
