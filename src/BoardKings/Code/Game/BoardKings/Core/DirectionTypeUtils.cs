using UnityEngine;

namespace BoardKings.Core
{
    public static class DirectionTypeUtils
    {
        // the direction after this one going round the board (Left, Up, Right, Down, Left, ...)
        public static DirectionType LoopNextDirection(this DirectionType direction)
        {
            return direction == DirectionType.Down ? DirectionType.Left : direction + 1;
        }

        // the direction as a world vector on the board's plane (a grid point's y runs along the world's z axis)
        public static Vector3 GetWorldDirection(this DirectionType direction)
        {
            Point point = Point.GetDirectionPointFromType(direction);
            return new Vector3(point.x, 0f, point.y);
        }

        // the world direction a quarter turn before this one (Left: Down, Up: Left, Right: Up, Down: Right), as the grid builder turns
        public static Vector3 GetPerpendicularDirection(this DirectionType direction)
        {
            return ((DirectionType)(((int)direction + 3) % 4)).GetWorldDirection();
        }
    }
}
