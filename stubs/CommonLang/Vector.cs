// Stand-in for the maker's CommonLang.Vector library: points, segments and polar moves (angles in radians).
using System;

namespace CommonLang.Vector
{
    public class Vector2
    {
        public float X { get; private set; }
        public float Y { get; private set; }
        public Vector2() { }
        public Vector2(float x, float y) { X = x; Y = y; }
        public void SetX(float x) { X = x; }
        public void SetY(float y) { Y = y; }
    }

    public class Line2
    {
        public Vector2 p;
        public Vector2 q;
        public Line2() : this(0, 0, 0, 0) { }
        public Line2(float x1, float y1, float x2, float y2)
        {
            p = new Vector2(x1, y1);
            q = new Vector2(x2, y2);
        }
    }

    /// <summary>A circle: centre (x, y), radius r.</summary>
    public class Round
    {
        public float x;
        public float y;
        public float r;
    }

    /// <summary>A sector of a circle: centred on direction (radians), spreading angle_range in all (half on each side).</summary>
    public class Fan : Round
    {
        public float direction;
        public float angle_range;
    }

    public static class MathVector
    {
        /// <summary>Moves the point by distance along the angle (radians).</summary>
        public static void movePolar(Vector2 v, float angle, float distance)
        {
            v.SetX(v.X + (float)Math.Cos(angle) * distance);
            v.SetY(v.Y + (float)Math.Sin(angle) * distance);
        }
        public static void movePolar(ref float x, ref float y, float angle, float distance)
        {
            x += (float)Math.Cos(angle) * distance;
            y += (float)Math.Sin(angle) * distance;
        }
        /// <summary>Angle of the vector (dx, dy) in radians.</summary>
        public static float getDegree(float dx, float dy)
        {
            return (float)Math.Atan2(dy, dx);
        }
    }
}
