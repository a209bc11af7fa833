// Stand-in for the maker's CommonLang.CMath: plane geometry tests. Edges count as inside, angles are radians.
using System;

namespace CommonLang
{
    public static class CMath
    {
        public static float getDistance(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1, dy = y2 - y1;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
        public static float RadiansToDegrees(float radians) { return radians * 180f / (float)Math.PI; }
        /// <summary>Sign of the value: -1, 0 or 1.</summary>
        public static int getDirect(int value) { return Math.Sign(value); }

        public static bool includeRoundPoint(float cx, float cy, float r, float px, float py)
        {
            float dx = px - cx, dy = py - cy;
            return dx * dx + dy * dy <= r * r;
        }
        public static bool includeRectPoint2(float x, float y, float w, float h, float px, float py)
        {
            return px >= x && px <= x + w && py >= y && py <= y + h;
        }
        public static bool includeEllipsePoint(float cx, float cy, float rx, float ry, float px, float py)
        {
            float dx = (px - cx) / rx, dy = (py - cy) / ry;
            return dx * dx + dy * dy <= 1;
        }
        /// <summary>The point lies in the flat-ended strip of half-width w around segment (x1,y1)-(x2,y2).</summary>
        public static bool includeStripWidthPoint(float x1, float y1, float x2, float y2, float w, float px, float py)
        {
            float u, v, len;
            toSegmentFrame(x1, y1, x2, y2, px, py, out u, out v, out len);
            return u >= 0 && u <= len && Math.Abs(v) <= w;
        }
        /// <summary>The second circle holds the first one entirely.</summary>
        public static bool includeRound2(float cx, float cy, float r, float cx2, float cy2, float r2)
        {
            return getDistance(cx, cy, cx2, cy2) + r <= r2;
        }

        public static bool intersectRect2(float x, float y, float w, float h, float x2, float y2, float w2, float h2)
        {
            return x <= x2 + w2 && x2 <= x + w && y <= y2 + h2 && y2 <= y + h;
        }
        /// <summary>Segments (x1,y1)-(x2,y2) and (x3,y3)-(x4,y4) share a point (touching counts).</summary>
        public static bool intersectLine(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            double d1 = cross(x3, y3, x4, y4, x1, y1), d2 = cross(x3, y3, x4, y4, x2, y2);
            double d3 = cross(x1, y1, x2, y2, x3, y3), d4 = cross(x1, y1, x2, y2, x4, y4);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            return (d1 == 0 && onBox(x3, y3, x4, y4, x1, y1)) || (d2 == 0 && onBox(x3, y3, x4, y4, x2, y2))
                || (d3 == 0 && onBox(x1, y1, x2, y2, x3, y3)) || (d4 == 0 && onBox(x1, y1, x2, y2, x4, y4));
        }
        public static bool intersectRectRound(float minx, float miny, float maxx, float maxy, float cx, float cy, float r)
        {
            return includeRoundPoint(cx, cy, r, Math.Max(minx, Math.Min(cx, maxx)), Math.Max(miny, Math.Min(cy, maxy)));
        }
        /// <summary>The circle meets the strip of half-width w around the segment, with rounded ends (a capsule).</summary>
        public static bool intersectRoundStripCapsule(float cx, float cy, float r, float x1, float y1, float x2, float y2, float w)
        {
            return distanceToSegment(x1, y1, x2, y2, cx, cy) <= r + w;
        }
        /// <summary>The circle meets the flat-ended strip of half-width w around the segment.</summary>
        public static bool intersectRoundStripWidth(float cx, float cy, float r, float x1, float y1, float x2, float y2, float w)
        {
            float u, v, len;
            toSegmentFrame(x1, y1, x2, y2, cx, cy, out u, out v, out len);
            float du = u - Math.Max(0, Math.Min(u, len)), dv = Math.Abs(v) - Math.Min(Math.Abs(v), w);
            return du * du + dv * dv <= r * r;
        }
        /// <summary>The circle (cx,cy,cr) meets the sector of radius fr at (fx,fy) spanning startAngle..endAngle.</summary>
        public static bool intersectFanRound(float fx, float fy, float fr, float cx, float cy, float cr, float startAngle, float endAngle)
        {
            float d = getDistance(fx, fy, cx, cy);
            if (d > fr + cr) return false;
            double span = endAngle - startAngle;
            double a = Math.Atan2(cy - fy, cx - fx) - startAngle;
            a -= Math.Floor(a / (2 * Math.PI)) * 2 * Math.PI;
            if (d == 0 || span >= 2 * Math.PI || a <= span) return true;
            // Outside the angular range the nearest part of the sector is one of its two edges.
            return distanceToSegment(fx, fy, fx + fr * (float)Math.Cos(startAngle), fy + fr * (float)Math.Sin(startAngle), cx, cy) <= cr
                || distanceToSegment(fx, fy, fx + fr * (float)Math.Cos(endAngle), fy + fr * (float)Math.Sin(endAngle), cx, cy) <= cr;
        }

        static float distanceToSegment(float x1, float y1, float x2, float y2, float px, float py)
        {
            float u, v, len;
            toSegmentFrame(x1, y1, x2, y2, px, py, out u, out v, out len);
            float du = u - Math.Max(0, Math.Min(u, len));
            return (float)Math.Sqrt(du * du + v * v);
        }
        /// <summary>u: distance along the segment from (x1,y1); v: signed distance across it; a point segment runs along +x.</summary>
        static void toSegmentFrame(float x1, float y1, float x2, float y2, float px, float py, out float u, out float v, out float len)
        {
            len = getDistance(x1, y1, x2, y2);
            float ux = len > 0 ? (x2 - x1) / len : 1, uy = len > 0 ? (y2 - y1) / len : 0;
            float dx = px - x1, dy = py - y1;
            u = dx * ux + dy * uy;
            v = dy * ux - dx * uy;
        }
        static double cross(float ax, float ay, float bx, float by, float px, float py)
        {
            return (double)(bx - ax) * (py - ay) - (double)(by - ay) * (px - ax);
        }
        static bool onBox(float ax, float ay, float bx, float by, float px, float py)
        {
            return px >= Math.Min(ax, bx) && px <= Math.Max(ax, bx) && py >= Math.Min(ay, by) && py <= Math.Max(ay, by);
        }
    }
}
