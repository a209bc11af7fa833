/*
 * Draws zone flags in the battle client's world layer as filled regions in the flag's editor
 * colour, placed at the flag's X and Y with Z fixed at 0. DisplayGameFlag holds the pen, the brush
 * and the local bounds, and chooses a rectangle or an ellipse through mIsRect, leaving
 * mLocalBounds for a subclass to set. DisplayGameDecoration sets those bounds from the
 * decoration's width and height and replaces the drawing: a half-transparent fill for enabled,
 * blocking regions, then an outline in one of three shapes.
 */
namespace GameEditorPlugin.Win32.BattleClient
{
    using CommonAI.Zone;
    using CommonAI.ZoneClient;
    using CommonFroms.Drawing;
    using CommonLang;
    using CommonLang.Vector;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class DisplayGameFlag : DisplayObject
    {
        public readonly ZoneFlag Flag;
        public readonly DisplayLayerWorld world;
        public readonly Pen pen;
        public readonly SolidBrush brush;
        protected RectangleF mLocalBounds;
        protected bool mIsRect = false;

        public DisplayGameFlag(DisplayLayerWorld wd, ZoneFlag data)
        {
            this.world = wd;
            this.Flag = data;
            // Color.FromArgb on a single stored integer takes alpha from its top byte, so the
            // editor colour carries its own transparency.
            this.pen = new Pen(Color.FromArgb(Flag.EditorData.Color));
            this.brush = new SolidBrush(Color.FromArgb(Flag.EditorData.Color));
        }

        public String Name { get { return Flag.Name; } }

        public override void render(Graphics g)
        {
            // The stroke width is the inverse of the camera scale, for example 0.25 at scale 4, so
            // it grows thinner in world units as the view zooms in.
            float penWidth = 1.0f / world.getCameraScale();
            pen.Width = penWidth;
            if (mIsRect)
            {
                g.FillRectangle(brush, mLocalBounds);
            }
            else
            {
                g.FillEllipse(brush, mLocalBounds);
            }
        }

        public override bool Visible { get { return true; } }

        public override float X { get { return Flag.X; } }

        public override float Y { get { return Flag.Y; } }

        public override float Z { get { return 0; } }

        public override RectangleF LocalBounds { get { return mLocalBounds; } }
    }


    public class DisplayGameDecoration : DisplayGameFlag
    {
        private ZoneEditorDecoration LayerFlag;
        public DisplayGameDecoration(DisplayLayerWorld wd, ZoneEditorDecoration zed)
            : base(wd, zed)
        {
            var edata = zed.Data;
            // The bounds are centred on the flag's origin, so W 10 and H 4 give a box from (-5,-2)
            // to (5,2).
            mLocalBounds = new RectangleF(-edata.W / 2, -edata.H / 2, edata.W, edata.H);
            // Only Rectangle counts as a rectangle here, and every other shape makes the base
            // render fill an ellipse.
            mIsRect = edata.RegionType == CommonAI.Zone.ZoneEditor.DecorationData.Shape.Rectangle;
            LayerFlag = zed;
        }

        public override void renderName(Graphics g, Font font, Brush brush)
        {
            if (world.ShowFlagName)
            {
                SizeF size = g.MeasureString(Name, font);
                g.DrawString(this.LayerFlag.Name, font, brush, -size.Width / 2, -size.Height);
            }
        }

        public override void render(Graphics g)
        {
            float penWidth = 1.0f / world.getCameraScale();
            pen.Width = penWidth;
            var data = LayerFlag.Data;
            // The fill appears only while the decoration is enabled and blocking, but the outline
            // below is drawn in every case.
            if (LayerFlag.Enable && data.Blockable)
            {
                using SolidBrush db = new SolidBrush(Color.FromArgb(128, pen.Color));
                if (data.RegionType == CommonAI.Zone.ZoneEditor.DecorationData.Shape.Rectangle)
                {
                    g.FillRectangle(db, -data.W / 2, -data.H / 2, data.W, data.H);
                }
                else if (data.RegionType == CommonAI.Zone.ZoneEditor.DecorationData.Shape.Incircle)
                {
                    g.FillEllipse(db, -data.W / 2, -data.H / 2, data.W, data.H);
                }
                else if (data.RegionType == CommonAI.Zone.ZoneEditor.DecorationData.Shape.Strip)
                {
                    // A strip is a segment of length H through the origin along StripDirection,
                    // drawn with W/2 as its width argument. For example, H 10 gives ends 5 before
                    // and 5 after the origin.
                    float wide = data.W / 2;
                    Line2 bl = new Line2(0, 0, 0, 0);
                    MathVector.movePolar(bl.p, data.StripDirection, -data.H / 2);
                    MathVector.movePolar(bl.q, data.StripDirection, data.H / 2);
                    DrawingUtils.FillLineRect(g, db, bl.p.X, bl.p.Y, bl.q.X, bl.q.Y, wide);
                }
            }
            // Region types other than these three draw no outline.
            if (data.RegionType == CommonAI.Zone.ZoneEditor.DecorationData.Shape.Rectangle)
            {
                g.DrawRectangle(pen, -data.W / 2, -data.H / 2, data.W, data.H);
            }
            else if (data.RegionType == CommonAI.Zone.ZoneEditor.DecorationData.Shape.Incircle)
            {
                g.DrawEllipse(pen, -data.W / 2, -data.H / 2, data.W, data.H);
            }
            else if (data.RegionType == CommonAI.Zone.ZoneEditor.DecorationData.Shape.Strip)
            {
                float wide = data.W / 2;
                Line2 bl = new Line2(0, 0, 0, 0);
                MathVector.movePolar(bl.p, data.StripDirection, -data.H / 2);
                MathVector.movePolar(bl.q, data.StripDirection, data.H / 2);
                DrawingUtils.DrawLineRect(g, pen, bl.p.X, bl.p.Y, bl.q.X, bl.q.Y, wide);
            }
        }
    }
}
