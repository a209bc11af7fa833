/*
 * Draws a zone's cell grid and whatever subclasses add through a camera that maps world units to
 * window pixels. setWindow must be given the drawing rectangle before render, because the screen
 * mapping, the world transform and the visible-bounds rectangle are all computed from it. The
 * panel calls setWindow on every paint. render works out the visible world rectangle once, sets
 * the world transform, draws only the cells in that rectangle plus the grid border, then the
 * subclass objects. It then restores the Graphics and lets the subclass draw overlays in pixels.
 * Cell colours are cached per flag value, and GenShowItems turns bool members marked "show" into
 * menu toggles by reflection.
 */
using CommonAI.Zone;
using CommonLang.Property;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace GameEditorPlugin.Win32
{
    /// <summary>
    /// A view of a zone's cell grid. The camera (CameraX, CameraY) is the world point at the
    /// window's centre and the scale is pixels per world unit. render draws the terrain, then the
    /// objects in world space, then renderScreen in screen space.
    /// </summary>
    public abstract class DisplayTerrain
    {
        /// <summary>
        /// Screen rectangle in pixels. Until setWindow is called it is empty, so the window centre
        /// used by every mapping is (0, 0).
        /// </summary>
        private RectangleF window;
        /// <summary>
        /// Pixels per world unit on each axis; 1 means one pixel per unit.
        /// </summary>
        private float scaleX = 1, scaleY = 1;
        /// <summary>
        /// One brush per distinct flag value, created the first time a cell with that value is
        /// drawn and kept for later frames.
        /// </summary>
        private readonly Dictionary<int, SolidBrush> cell_brushes = new Dictionary<int, SolidBrush>();
        private readonly Pen grid_pen = new Pen(Color.FromArgb(64, 255, 255, 255));
        private readonly Pen border_pen = new Pen(Color.FromArgb(128, 255, 255, 255));
        private readonly Font name_font = new Font("微软雅黑", 9, FontStyle.Regular);
        private readonly SolidBrush name_brush = new SolidBrush(Color.White);

        public ZoneInfo Terrain { get; private set; }
        /// <summary>
        /// Both cell sizes are 0 while no terrain is set; renderTerrain runs only with a terrain,
        /// and drawGrid checks for this case itself.
        /// </summary>
        public int CellW { get { return Terrain == null ? 0 : Terrain.GridCellW; } }
        public int CellH { get { return Terrain == null ? 0 : Terrain.GridCellH; } }
        /// <summary>World size of the whole grid.</summary>
        public float Width { get { return Terrain == null ? 0 : Terrain.XCount * CellW; } }
        /// <summary>
        /// Example: XCount 100 with GridCellW 16 gives a Width of 1600 world units.
        /// </summary>
        public float Height { get { return Terrain == null ? 0 : Terrain.YCount * CellH; } }
        public float CameraX { get; private set; }
        public float CameraY { get; private set; }

        /// <summary>
        /// Centres the camera on the middle of the grid and leaves the scale as it was.
        /// </summary>
        protected virtual void InitTerrain(ZoneInfo zone)
        {
            this.Terrain = zone;
            setCamera(Width / 2, Height / 2);
        }

        public virtual void Dispose()
        {
        }

        #region camera
        public void setWindow(RectangleF rect) { this.window = rect; }
        /// <summary>
        /// No clamping: the camera may sit outside the grid.
        /// </summary>
        public void setCamera(float x, float y)
        {
            this.CameraX = x;
            this.CameraY = y;
        }
        public void setCameraScale(float sx, float sy)
        {
            this.scaleX = sx;
            this.scaleY = sy;
        }
        /// <summary>
        /// Returns only the X scale; the panel's zoom always sets both axes to the same value.
        /// </summary>
        public float getCameraScale() { return scaleX; }

        /// <summary>
        /// Example with a window of (0, 0, 800, 600), camera (500, 300) and scale 2: world x 600
        /// maps to 0 + 400 + 100 * 2 = 800 pixels. screenToWorldX(800) maps back to 500 + 400 / 2 =
        /// 600.
        /// </summary>
        public float worldToScreenX(float x) { return window.X + window.Width / 2 + (x - CameraX) * scaleX; }
        public float worldToScreenY(float y) { return window.Y + window.Height / 2 + (y - CameraY) * scaleY; }
        /// <summary>
        /// These divide by the scale, so a zero scale gives infinite world values.
        /// </summary>
        public float screenToWorldX(float x) { return CameraX + (x - window.X - window.Width / 2) / scaleX; }
        public float screenToWorldY(float y) { return CameraY + (y - window.Y - window.Height / 2) / scaleY; }
        public float worldToScreenSizeX(float w) { return w * scaleX; }
        public float worldToScreenSizeY(float h) { return h * scaleY; }
        public float screenToWorldSizeX(float w) { return w / scaleX; }
        public float screenToWorldSizeY(float h) { return h / scaleY; }

        /// <summary>The part of the world the window shows.</summary>
        private RectangleF WorldBounds
        {
            get
            {
                // With the example above and positive scales, the window's left edge maps to 500 +
                // (0 - 400) / 2 = 300, and its width is 800 / 2 = 400. The visible world x range
                // is therefore 300 to 700.
                return new RectangleF(screenToWorldX(window.X), screenToWorldY(window.Y),
                    screenToWorldSizeX(window.Width), screenToWorldSizeY(window.Height));
            }
        }
        #endregion

        #region render
        public virtual void render(Graphics g)
        {
            // Bounds are taken before any transform, in the same world units the cells and objects
            // use.
            RectangleF bounds = WorldBounds;
            // The restore in finally keeps a failing subclass draw from leaving the world
            // transform on the Graphics. renderScreen therefore always starts in plain pixels.
            GraphicsState state = g.Save();
            try
            {
                beginWorldSpace(g);
                if (Terrain != null) renderTerrain(g, bounds);
                renderObjects(g, bounds);
            }
            finally
            {
                g.Restore(state);
            }
            renderScreen(g, bounds);
        }

        /// <summary>Runs the action with the world transform set; the action gets the visible world bounds.</summary>
        public void drawInWorldSpace(Graphics g, Action<Graphics, RectangleF> action)
        {
            RectangleF bounds = WorldBounds;
            GraphicsState state = g.Save();
            try
            {
                beginWorldSpace(g);
                action(g, bounds);
            }
            finally
            {
                g.Restore(state);
            }
        }

        private void beginWorldSpace(Graphics g)
        {
            // GDI+ prepends each transform by default, so a point is first moved by minus the
            // camera, then scaled, then moved to the window centre. This is the same sequence as
            // worldToScreenX and worldToScreenY.
            g.TranslateTransform(window.X + window.Width / 2, window.Y + window.Height / 2);
            g.ScaleTransform(scaleX, scaleY);
            g.TranslateTransform(-CameraX, -CameraY);
        }

        /// <summary>Calls renderCell for every cell inside rect.</summary>
        protected virtual void renderTerrain(Graphics g, RectangleF rect)
        {
            // Visible cell range: with bounds from 300 to 700 and CellW 16, the columns run from
            // floor(18.75) = 18 to floor(43.75) = 43. The range is clamped to 0 and XCount - 1, so
            // cells off the grid are never read.
            int x0 = Math.Max(0, (int)Math.Floor(rect.Left / CellW));
            int y0 = Math.Max(0, (int)Math.Floor(rect.Top / CellH));
            int x1 = Math.Min(Terrain.XCount - 1, (int)Math.Floor(rect.Right / CellW));
            int y1 = Math.Min(Terrain.YCount - 1, (int)Math.Floor(rect.Bottom / CellH));
            for (int bx = x0; bx <= x1; bx++)
            {
                for (int by = y0; by <= y1; by++)
                {
                    // TerrainMatrix is indexed by column first, then row.
                    renderCell(g, bx, by, Terrain.TerrainMatrix[bx, by]);
                }
            }
            // A width of 1 / scale cancels the world scaling, so the border stays one pixel wide
            // at any zoom.
            border_pen.Width = 1 / scaleX;
            g.DrawRectangle(border_pen, 0, 0, Width, Height);
        }

        /// <summary>Fills a non-zero cell in its ARGB colour; 0 is open ground and stays empty.</summary>
        protected virtual void renderCell(Graphics g, int bx, int by, int flag)
        {
            // The flag value itself is the fill colour as ARGB, and each cell is filled in world
            // units at (bx * CellW, by * CellH).
            if (flag != 0)
            {
                SolidBrush brush;
                if (!cell_brushes.TryGetValue(flag, out brush))
                {
                    brush = new SolidBrush(Color.FromArgb(flag));
                    cell_brushes.Add(flag, brush);
                }
                g.FillRectangle(brush, bx * CellW, by * CellH, CellW, CellH);
            }
        }

        /// <summary>
        /// Hook for subclasses; it runs with the world transform set.
        /// </summary>
        protected virtual void renderObjects(Graphics g, RectangleF worldBounds) { }

        /// <summary>
        /// Hook for subclasses; it runs after the world transform is removed, so it draws in
        /// pixels, and it still receives the visible world bounds.
        /// </summary>
        protected virtual void renderScreen(Graphics g, RectangleF worldBounds) { }

        /// <summary>Grid lines on the cell edges inside bounds.</summary>
        protected void drawGrid(Graphics g, RectangleF bounds, float cw, float ch)
        {
            // The spacing is given separately from the cell size, so the grid may be finer or
            // coarser than the cells.
            if (Terrain == null || cw <= 0 || ch <= 0) return;
            grid_pen.Width = 1 / scaleX;
            // The lines are clipped to both the visible bounds and the grid extent.
            float left = Math.Max(0, bounds.Left), right = Math.Min(Width, bounds.Right);
            float top = Math.Max(0, bounds.Top), bottom = Math.Min(Height, bounds.Bottom);
            // The first line sits on the first multiple of cw at or right of left. For example,
            // left 300 with cw 16 gives ceil(18.75) * 16 = 304.
            for (float x = (float)Math.Ceiling(left / cw) * cw; x <= right; x += cw)
            {
                g.DrawLine(grid_pen, x, top, x, bottom);
            }
            for (float y = (float)Math.Ceiling(top / ch) * ch; y <= bottom; y += ch)
            {
                g.DrawLine(grid_pen, left, y, right, y);
            }
        }

        /// <summary>
        /// Draws each visible object that meets bounds, translated to its position: render_begin,
        /// render, render_end; then, in pixels, its HP bar and name when asked.
        /// </summary>
        protected void drawObjects<T>(Graphics g, RectangleF bounds, IEnumerable<T> objects, bool showHP = false, bool showName = false) where T : DisplayObject
        {
            foreach (T obj in objects)
            {
                if (!obj.Visible) continue;
                RectangleF lb = obj.LocalBounds;
                // Each object's bounds are its position plus its LocalBounds. A zero width or
                // height is widened to 0.001, so an object with empty local bounds still meets the
                // view when it lies inside it.
                if (!bounds.IntersectsWith(new RectangleF(obj.X + lb.X, obj.Y + lb.Y, Math.Max(lb.Width, 0.001f), Math.Max(lb.Height, 0.001f)))) continue;
                GraphicsState state = g.Save();
                try
                {
                    // After this translation the object's render calls draw in its own
                    // coordinates, centred on its position, still in world units.
                    g.TranslateTransform(obj.X, obj.Y);
                    obj.render_begin(g);
                    obj.render(g);
                    obj.render_end(g);
                    if (showHP || showName)
                    {
                        // Undoing the world scale makes the HP bar and the name keep pixel sizes
                        // at the object's screen position.
                        g.ScaleTransform(1 / scaleX, 1 / scaleY);
                        if (showHP) obj.renderHP(g);
                        if (showName) obj.renderName(g, name_font, name_brush);
                    }
                }
                finally
                {
                    // Each object is restored separately, so the next one starts again from plain
                    // world space.
                    g.Restore(state);
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds one checkable item per public bool member marked [Desc(text, "show")]; checking it
        /// sets the member.
        /// </summary>
        public void GenShowItems(ToolStripDropDownItem dropDown)
        {
            // Only public instance members count. Fields always qualify, but properties need both
            // a getter and a setter, and the member must be a bool carrying a DescAttribute whose
            // Category is "show".
            foreach (MemberInfo m in GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldInfo f = m as FieldInfo;
                PropertyInfo p = m as PropertyInfo;
                if (f == null && (p == null || !p.CanRead || !p.CanWrite)) continue;
                if ((f != null ? f.FieldType : p.PropertyType) != typeof(bool)) continue;
                DescAttribute desc = (DescAttribute)Attribute.GetCustomAttribute(m, typeof(DescAttribute));
                if (desc == null || desc.Category != "show") continue;
                ToolStripMenuItem item = new ToolStripMenuItem(desc.Desc);
                item.CheckOnClick = true;
                // The item starts checked from the member's current value. Its handler writes
                // every later toggle back to that same member, which the closure captures per
                // iteration.
                item.Checked = f != null ? (bool)f.GetValue(this) : (bool)p.GetValue(this, null);
                item.CheckedChanged += (s, e) =>
                {
                    if (f != null) f.SetValue(this, item.Checked);
                    else p.SetValue(this, item.Checked, null);
                };
                dropDown.DropDownItems.Add(item);
            }
        }
    }
}
