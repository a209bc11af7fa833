/*
 * Forms the base for the battle client's drawings of zone objects. It keeps the ZoneObject and the
 * world layer, and reports position and name by reading the object on every call. It also supplies
 * shared helpers for facing lines and attack shapes. Subclasses replace the default green pen and
 * brush and set mLocalBounds in their constructors. Rendering works in local coordinates centred
 * on the object, and RenderAttackShape saves and restores the graphics state so any offset it
 * applies does not affect later drawing.
 */
namespace GameEditorPlugin.Win32.BattleClient
{
    using CommonAI.Zone.Helper;
    using CommonAI.ZoneClient;
    using CommonFroms.Drawing;
    using CommonLang.Vector;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public abstract class DisplayLayerObject : DisplayObject
    {
        private readonly ZoneObject mObj;
        public readonly DisplayLayerWorld world;
        protected Pen pen;
        protected SolidBrush brush;
        /// <summary>
        /// This is left empty here, and each subclass sets it in its constructor.
        /// </summary>
        protected RectangleF mLocalBounds;

        public DisplayLayerObject(DisplayLayerWorld wd, ZoneObject obj)
        {
            this.world = wd;
            this.mObj = obj;
            this.pen = new Pen(Color.Green);
            this.brush = new SolidBrush(Color.Green);
        }

        public override bool Visible { get { return true; } }

        /// <summary>
        /// Position is read from the zone object each time, so the display follows movement without
        /// copying any state.
        /// </summary>
        public override float X { get { return mObj.X; } }

        public override float Y { get { return mObj.Y; } }

        public override float Z { get { return mObj.Z; } }

        public override RectangleF LocalBounds { get { return mLocalBounds; } }

        public String Name { get { return mObj.Name; } }

        public uint ObjectID { get { return mObj.ObjectID; } }

        public ZoneObject ZoneObjectData { get { return mObj; } }

        /// <summary>
        /// This is empty by default, so only subclasses that override it draw bars.
        /// </summary>
        public override void renderHP(Graphics g)
        {
        }

        /// <summary>
        /// Draws DisplayName centred just above the origin.
        /// </summary>
        public override void renderName(Graphics g, Font font, Brush brush)
        {
            SizeF size = g.MeasureString(mObj.DisplayName, font);
            g.DrawString(mObj.DisplayName, font, brush, -size.Width / 2, -size.Height);
        }

        public void RenderDirection(Graphics g, Pen pen, float direction, float range)
        {
            // Direction is in radians from the positive X axis, so direction 0 and range 2 draw
            // from (0,0) to (2,0).
            g.DrawLine(pen, 0, 0, (float)Math.Cos(direction) * range, (float)Math.Sin(direction) * range);
        }

        public void RenderAttackShape(Graphics g, Pen pen, AttackShape shape, float direction, float size, float distance, float angle, float strip_wide, float start_offset, ZoneObject target)
        {
            // The state is saved before any translation and restored in finally, so the offset
            // does not carry over to later drawing even if a draw call throws.
            var save = g.Save();
            try
            {
                // A non-zero start_offset shifts the whole shape that far along direction. For
                // example, offset 3 at direction 0 moves it to (3,0).
                if (start_offset != 0)
                {
                    float x = 0;
                    float y = 0;
                    MathVector.movePolar(ref x, ref y, direction, start_offset);
                    g.TranslateTransform(x, y);
                }

                // Shape values that have no case here draw nothing.
                switch (shape)
                {
                    case AttackShape.CenterCircle:
                        g.DrawEllipse(pen, new RectangleF(-size, -size, size * 2, size * 2));
                        break;
                    case AttackShape.Ring:
                        g.DrawEllipse(pen, new RectangleF(-size, -size, size * 2, size * 2));
                        // The inner circle's radius is size minus strip_wide, so size 5 and
                        // strip_wide 2 give circles of radius 5 and 3.
                        float innerSize = size - strip_wide;
                        g.DrawEllipse(pen, new RectangleF(-innerSize, -innerSize, innerSize * 2, innerSize * 2));
                        break;
                    case AttackShape.Fan:
                        g.DrawFan(pen, direction, size, angle);
                        break;
                    case AttackShape.Finfoil:
                        {
                            // This is a segment of length distance centred on the origin along
                            // direction, with half of strip_wide as its width argument. Distance
                            // 10 gives ends at -5 and 5.
                            float w = strip_wide / 2;
                            float d = distance / 2;
                            Vector2 p0 = new Vector2(0, 0);
                            Vector2 p1 = new Vector2(0, 0);
                            MathVector.movePolar(p0, direction, -d);
                            MathVector.movePolar(p1, direction, d);
                            g.DrawLineRoundRect(pen, p0.X, p0.Y, p1.X, p1.Y, w);
                        }
                        break;
                    case AttackShape.RightFinfoil:
                    case AttackShape.LeftFinfoil:
                        {
                            // The right and left variants draw the same segment, from the origin
                            // out to distance.
                            float w = strip_wide / 2;
                            Vector2 p0 = new Vector2(0, 0);
                            MathVector.movePolar(p0, direction, distance);
                            g.DrawLineRoundRect(pen, 0, 0, p0.X, p0.Y, w);
                        }
                        break;
                    case AttackShape.Rect:
                        {
                            float w = strip_wide / 2;
                            float d = distance / 2;
                            Vector2 p0 = new Vector2(0, 0);
                            Vector2 p1 = new Vector2(0, 0);
                            MathVector.movePolar(p0, direction, -d);
                            MathVector.movePolar(p1, direction, d);
                            g.DrawLineRect(pen, p0.X, p0.Y, p1.X, p1.Y, w);
                        }
                        break;
                    case AttackShape.RightRect:
                        {
                            float w = strip_wide / 2;
                            Vector2 p0 = new Vector2(0, 0);
                            // This starts at the origin and reaches distance along direction,
                            // unlike Rect, which is centred.
                            MathVector.movePolar(p0, direction, distance);
                            g.DrawLineRect(pen, 0, 0, p0.X, p0.Y, w);
                        }
                        break;
                    case AttackShape.PassRect:
                        {
                            float w = strip_wide / 2;
                            // The segment is turned a right angle from direction and spans
                            // strip_wide across it, while half of distance is passed as the width.
                            // Width and length therefore swap roles compared with Rect.
                            float dir = direction + (float)(Math.PI / 2);
                            float d = distance / 2;
                            Vector2 p0 = new Vector2(0, 0);
                            Vector2 p1 = new Vector2(0, 0);
                            MathVector.movePolar(p0, dir, -w);
                            MathVector.movePolar(p1, dir, w);
                            g.DrawLineRoundRect(pen, p0.X, p0.Y, p1.X, p1.Y, d);
                        }
                        break;
                    case AttackShape.TargetCircle:
                    case AttackShape.StraightCircle:
                        {
                            Vector2 p0 = new Vector2(0, 0);
                            // Both variants draw a line out to distance along direction and a
                            // circle of radius size around the origin, not at the line's end.
                            MathVector.movePolar(p0, direction, distance);
                            g.DrawLine(pen, 0, 0, p0.X, p0.Y);
                            g.DrawEllipse(pen, new RectangleF(-size, -size, size * 2, size * 2));
                        }
                        break;
                }
            }
            finally
            {
                g.Restore(save);
            }
        }
    }
}
