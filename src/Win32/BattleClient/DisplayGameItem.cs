/*
 * Shows a ground item as a red dashed circle sized by its template's body size, with a line for
 * its facing, and highlights it when the layer's current actor may pick it up.
 */
namespace GameEditorPlugin.Win32.BattleClient
{
    using CommonAI.Zone;
    using CommonAI.ZoneClient;
    using CommonLang;
    using CommonLang.Vector;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class DisplayGameItem : DisplayLayerObject
    {
        public readonly ZoneItem Data;
        public readonly ItemTemplate Info;
        /// <summary>
        /// The dash and gap are each one eighth of the body size, so the dashing grows with the
        /// item; without Info the body size is 1, as the fallback bounds below.
        /// </summary>
        public DisplayGameItem(DisplayLayerWorld wd, ZoneItem item):base(wd,item)
        {
            Data = item;
            Info = item.Info;
            pen = new Pen(Color.Red);
            pen.DashStyle = DashStyle.Custom;
            float size = Info != null ? Info.BodySize : 1;
            pen.DashPattern = new float[] { size / 8, size / 8 };
            pen.LineJoin = LineJoin.Round;
            brush = new SolidBrush(Color.Red);
            if (Info != null)
            {
                // The bounds reach one body size on each side, so a body size of 3 gives a 6 by 6
                // box.
                mLocalBounds = new RectangleF(-Info.BodySize, -Info.BodySize, Info.BodySize * 2, Info.BodySize * 2);
            }
            else
            {
                mLocalBounds = new RectangleF(-1, -1, 2, 2);
            }
        }

        public override void render(Graphics g)
        {
            if (world.Layer.Actor != null)
            {
                // The half-transparent yellow fill is drawn first so the dashed outline stays on
                // top. With no actor, nothing is highlighted.
                if (world.Layer.IsPickableItem(world.Layer.Actor, Data, false))
                {
                    using SolidBrush fill = new SolidBrush(Color.FromArgb(128, 255, 255, 0));
                    g.FillEllipse(fill, mLocalBounds);
                }
            }
            float penWidth = 1.0f / world.getCameraScale();
            pen.Width = penWidth;
            g.DrawEllipse(pen, mLocalBounds);
            // The facing line is one body size long, so it reaches the circle's edge.
            RenderDirection(g, pen, Data.Direction, Info != null ? Info.BodySize : 1);
        }
    }
}
