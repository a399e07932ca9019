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

        // the world vector a quarter turn back from the direction (Left -> Down, Up -> Left, ...), the side the board builder steps to from the path
        public static Vector3 GetPerpendicularDirection(this DirectionType direction)
        {
            return (direction == DirectionType.Left ? DirectionType.Down : direction - 1).GetWorldDirection();
        }
    }
}
