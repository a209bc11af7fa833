/*
 * Draws a spell object in yellow as its attack shape, built from the spell's template and from its
 * own live body size, distance and target, and draws no name label.
 */
namespace GameEditorPlugin.Win32.BattleClient
{
    using CommonAI.Zone;
    using CommonAI.ZoneClient;
    using CommonFroms.Drawing;
    using CommonLang;
    using CommonLang.Vector;
    using System.Drawing;

    public class DisplayGameSpell : DisplayLayerObject
    {
        public readonly ZoneSpell Data;
        public readonly SpellTemplate Info;

        private float mSize;
        /// <summary>
        /// mSize stays 0 when Info is null, and the bounds fall back to a 2 by 2 square. Without
        /// Info there is no shape to draw.
        /// </summary>
        public DisplayGameSpell(DisplayLayerWorld wd, ZoneSpell spell):base(wd,spell)
        {
            Data = spell;
            Info = spell.Info;
            pen = new Pen(Color.Yellow);
            brush = new SolidBrush(Color.Yellow);
            if (Info != null)
            {
                mLocalBounds = new RectangleF(-Info.BodySize, -Info.BodySize, Info.BodySize * 2, Info.BodySize * 2);
                mSize = Info.BodySize;
            }
            else
            {
                mLocalBounds = new RectangleF(-1, -1, 2, 2);
            }
        }

        public override void render(Graphics g)
        {
            // The width is the inverse of the camera scale, as for the other display objects.
            float penWidth = 1.0f / world.getCameraScale();
            pen.Width = penWidth;
            // Size and distance come from the spell object rather than from its template. The
            // start offset is 0, so the shape is centred on the spell's position.
            if (Info != null) RenderAttackShape(g, pen, Info.BodyShape, Data.Direction, Data.BodySize, Data.Distance, Data.Info.FanAngle,Data.Info.RectWide, 0,Data.Target);
        }

        public override void renderName(Graphics g, Font font, Brush brush)
        {
        }
    }
}
