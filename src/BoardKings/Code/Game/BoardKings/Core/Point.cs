/*
 * An integer grid point with unit direction constants, a DirectionType lookup, addition, scaling
 * by int or float, and value equality in which both coordinates must match.
 */
using System;

namespace BoardKings.Core
{
    /// <summary>
    /// A cell of the board's grid: x runs along the world's x axis, y along the world's z axis.
    /// </summary>
    public struct Point : IEquatable<Point>
    {
        public static readonly Point One = new Point(1, 1);
        public static readonly Point Up = new Point(0, 1);
        public static readonly Point Down = new Point(0, -1);
        public static readonly Point Left = new Point(-1, 0);
        public static readonly Point Right = new Point(1, 0);

        public int x;
        public int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Point GetDirectionPointFromType(DirectionType direction)
        {
            switch (direction)
            {
                case DirectionType.Left:
                    return Left;
                case DirectionType.Up:
                    return Up;
                case DirectionType.Right:
                    return Right;
                // Every value not matched above, Down or any other, maps to Down.
                default:
                    return Down;
            }
        }

        public static Point operator +(Point a, Point b)
        {
            return new Point(a.x + b.x, a.y + b.y);
        }

        public static Point operator *(Point point, int factor)
        {
            return new Point(point.x * factor, point.y * factor);
        }

        public static Point operator *(Point point, float factor)
        {
            // Math.Floor rounds toward negative infinity, so (3, -3) times 0.5f gives (1, -2); a
            // plain cast would truncate -1.5 to -1.
            return new Point((int)Math.Floor(point.x * factor), (int)Math.Floor(point.y * factor));
        }

        public bool Equals(Point other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is Point other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (x * 397) ^ y: (1, 2) hashes to
            // 397 ^ 2 = 399, and a large x wraps around in the default unchecked context.
            return x * 397 ^ y;
        }
    }
}
