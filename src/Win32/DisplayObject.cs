using System.Drawing;

namespace GameEditorPlugin.Win32
{
    /// <summary>
    /// One object a DisplayTerrain draws. X and Y are its world position; render draws it in its
    /// own local frame, with the origin at that position and world units as the scale.
    /// </summary>
    public abstract class DisplayObject
    {
        public abstract float X { get; }
        public abstract float Y { get; }
        public abstract float Z { get; }
        /// <summary>Bounds in the local frame, used for culling and picking.</summary>
        public abstract RectangleF LocalBounds { get; }
        public abstract bool Visible { get; }

        public virtual void render_begin(Graphics g) { }
        public abstract void render(Graphics g);
        public virtual void render_end(Graphics g) { }
        /// <summary>Drawn in pixels around the object's position.</summary>
        public virtual void renderHP(Graphics g) { }
        /// <summary>Drawn in pixels around the object's position.</summary>
        public virtual void renderName(Graphics g, Font font, Brush brush) { }
    }
}
