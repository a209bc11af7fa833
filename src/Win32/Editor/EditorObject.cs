/*
 * Wraps the scene records for units, items, regions, decorations, points and areas as objects the
 * editor view can draw and hit-test. EditorObject holds the shared record, a Selected flag, and
 * pens and a brush built from the record's colour; each subclass supplies its own bounds, hit test
 * and drawing in coordinates local to the object, while X and Y come from the record. Every render
 * pass resets pen widths to 1 divided by the camera scale. Whether an object is visible or
 * pickable depends on static flags on EditorDisplayPanel. Decorations and areas also paint
 * map-cell overlays through render_in_terrain. An area caches its cell set and recomputes it only
 * after render has marked it dirty.
 */
namespace GameEditorPlugin.Win32.Editor
{
    using CommonAI.Zone.ZoneEditor;
    using CommonLang;
    using System;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Base for every editor-side scene object. Position and name are read from and written to the
    /// wrapped record, so an edit here changes the scene data directly.
    /// </summary>
    public abstract class EditorObject : DisplayObject
    {
        /// <summary>
        /// Subclasses keep a second, typed Data field that is assigned the same record in their
        /// constructors. Name, X and Y read from this field.
        /// </summary>
        private readonly SceneObjectData Data;
        public readonly EditorWorld world;
        /// <summary>
        /// The pen and brush are built once, in the constructor, from the record's colour. A later
        /// change to that colour does not reach them.
        /// </summary>
        public readonly Pen pen;
        public readonly Pen pen_highlight;
        public readonly SolidBrush brush;
        /// <summary>
        /// Set from outside. render and render_end read it to add fills, highlight pens and extra
        /// markers.
        /// </summary>
        public bool Selected = false;

        /// <summary>
        /// Pickable reads a per-type static display flag. Visible also turns true whenever ShowAll
        /// is on, so an object can be drawn without being pickable.
        /// </summary>
        public abstract bool Pickable { get; }
        public abstract float Direction { get; set; }
        public abstract bool IsDirectionality { get; }
        public EditorObject(EditorWorld wd, SceneObjectData data)
        {
            this.world = wd;
            this.Data = data;
            this.pen = new Pen(Color.FromArgb(data.Color));
            this.pen_highlight = new Pen(Color.White);
            this.brush = new SolidBrush(Color.FromArgb(data.Color));
        }
        /// <summary>
        /// Adds the object's position to the LocalBounds offset to get a rectangle in world space.
        /// For example, at (10,20) with bounds (-1,-1,2,2), the rectangle handed to CMath starts at
        /// (9,19) and is 2 by 2.
        /// </summary>
        public virtual bool touch(float x, float y)
        {
            return CMath.includeRectPoint2(X + LocalBounds.X, Y + LocalBounds.Y, LocalBounds.Width, LocalBounds.Height, x, y);
        }

        /// <summary>
        /// The setter writes straight into the scene record.
        /// </summary>
        public string Name { get => Data.Name; set => Data.Name = value; }
        public override float X => Data.X;
        public override float Y => Data.Y;
        public override float Z => 0;
        /// <summary>
        /// Moves the object by writing the record. Direction and bounds are left alone.
        /// </summary>
        public void SetPos(float x, float y)
        {
            Data.X = x;
            Data.Y = y;
        }
        /// <summary>
        /// Scales the pen width inversely with the camera. At a scale of 4, both pens become 0.25
        /// units wide.
        /// </summary>
        public override void render_begin(Graphics g)
        {
            float w = 1 / world.getCameraScale();
            this.pen.Width = this.pen_highlight.Width = w;
        }
        /// <summary>
        /// The base pass runs first, and only after it does the selection overlay draw.
        /// </summary>
        public override void render_end(Graphics g)
        {
            base.render_end(g);
            if (this.Selected) render_selected(g);
        }

        /// <summary>
        /// Draws an ellipse in the bounds and, for directional objects, a ray from the local
        /// origin. The angle goes to Math.Cos and Math.Sin, so it is in radians. The ray's length
        /// is 0.625 times the larger side of the bounds, so 2 by 2 bounds give a length of 1.25.
        /// </summary>
        protected virtual void render_selected(Graphics g)
        {
            g.DrawEllipse(this.pen_highlight, this.LocalBounds);
            if (this.IsDirectionality)
            {
                float cs = Math.Max(this.LocalBounds.Width, this.LocalBounds.Height) * 1.25f * 0.5f;
                g.DrawLine(this.pen_highlight, 0, 0, (float)Math.Cos(Direction) * cs, (float)Math.Sin(Direction) * cs);
            }
        }
        /// <summary>
        /// Does nothing by default. Only decorations and areas draw map-cell overlays here.
        /// </summary>
        public virtual void render_in_terrain(Graphics g){ }
    }

    /// <summary>
    /// Draws a unit as a circle sized from its UnitInfo, with a facing line.
    /// </summary>
    public class EditorUnit : EditorObject
    {
        public readonly UnitData Data;
        public readonly CommonAI.Zone.UnitInfo Info;
        /// <summary>
        /// Fixed at construction from BodySize. Changing BodySize afterwards does not resize the
        /// bounds.
        /// </summary>
        RectangleF mLocalBounds;
        public override RectangleF LocalBounds => mLocalBounds;
        public override bool Pickable => EditorDisplayPanel.ShowUnit;
        public override bool Visible => EditorDisplayPanel.ShowAll || Pickable;
        /// <summary>
        /// These pens are static and shared by every unit, which is why render sets their width on
        /// each call.
        /// </summary>
        private static Pen pen_hitbody = new Pen(Color.Green);
        private static Pen pen_guardrange = new Pen(Color.Yellow);
        public override float Direction { get => this.Data.Direction; set => this.Data.Direction = value; }
        public override bool IsDirectionality => true;
        /// <summary>
        /// The bounds are a square centred on the origin with side 2×BodySize; BodySize 3 gives
        /// (-3,-3,6,6). With no UnitInfo, a 2 by 2 square is used.
        /// </summary>
        public EditorUnit(EditorWorld wd, CommonAI.Zone.ZoneEditor.Plugin.EditorToScene.MsgPutUnit unit)
            : base(wd, unit.Data)
        {
            this.Data = unit.Data;
            this.Info = unit.UnitData;
            if (this.Info != null)
            {
                mLocalBounds = new RectangleF(-Info.BodySize, -Info.BodySize, Info.BodySize * 2, Info.BodySize * 2);
            }
            else
            {
                mLocalBounds = new RectangleF(-1f, -1f, 2f, 2f);
            }
        }
        /// <summary>
        /// With UnitInfo, the hit test uses a circle of radius BodySize around the unit's position.
        /// Without it, the test falls back to the base rectangle test.
        /// </summary>
        public override bool touch(float x, float y)
        {
            if (Info != null)
            {
                return CMath.includeRoundPoint(X, Y, Info.BodySize, x, y);
            }
            return base.touch(x, y);
        }
        /// <summary>
        /// The outline is always drawn. Selection adds a fill, the hit-size and guard-range circles
        /// when info is present, and a facing line in the highlight pen instead of the normal pen.
        /// </summary>
        public override void render(Graphics g)
        {
            float w = 1 / world.getCameraScale();
            // Every width is recomputed here because the camera scale may have changed since the
            // last frame.
            this.pen_highlight.Width = this.pen.Width = pen_hitbody.Width = pen_guardrange.Width = w;

            g.DrawEllipse(this.pen, mLocalBounds);

            if (Selected)
            {
                g.FillEllipse(this.brush, mLocalBounds);
                if (this.Info != null)
                {
                    // Each circle is centred on the local origin and has a diameter of twice its
                    // radius field.
                    g.DrawArc(pen_hitbody, -Info.BodyHitSize, -Info.BodyHitSize, Info.BodyHitSize * 2, Info.BodyHitSize * 2, 0, 360);
                    g.DrawArc(pen_guardrange, -Info.GuardRange, -Info.GuardRange, Info.GuardRange * 2, Info.GuardRange * 2, 0, 360);
                }
                // The facing line is as long as the bounds' width, which is twice BodySize. With
                // BodySize 3, the line reaches 6 units, past the body circle.
                g.DrawLine(this.pen_highlight, 0, 0, (float)Math.Cos(this.Data.Direction) * mLocalBounds.Width, (float)Math.Sin(this.Data.Direction) * mLocalBounds.Width);
            }
            else
            {
                g.DrawLine(this.pen, 0, 0, (float)Math.Cos(this.Data.Direction) * mLocalBounds.Width, (float)Math.Sin(this.Data.Direction) * mLocalBounds.Width);
            }
        }
    }

    /// <summary>
    /// Draws an item the same way as a unit, using BodySize from its ItemTemplate, but without the
    /// hit and guard circles.
    /// </summary>
    public class EditorItem : EditorObject
    {
        public readonly ItemData Data;
        public readonly CommonAI.Zone.ItemTemplate Info;
        RectangleF mLocalBounds;
        public override RectangleF LocalBounds => mLocalBounds;
        public override bool Pickable => EditorDisplayPanel.ShowItem;
        public override bool Visible => EditorDisplayPanel.ShowAll || Pickable;
        public override float Direction { get => this.Data.Direction; set => this.Data.Direction = value; }
        public override bool IsDirectionality => true;
        /// <summary>
        /// The bounds are fixed here: a square of side 2×BodySize, or 2 by 2 when the template is
        /// null.
        /// </summary>
        public EditorItem(EditorWorld wd,
            CommonAI.Zone.ZoneEditor.Plugin.EditorToScene.MsgPutItem item)
            : base(wd, item.Data)
        {
            this.Data = item.Data;
            this.Info = item.Item;
            if (Info != null)
            {
                mLocalBounds = new RectangleF(-Info.BodySize, -Info.BodySize, Info.BodySize * 2, Info.BodySize * 2);
            }
            else
            {
                mLocalBounds = new RectangleF(-1f, -1f, 2f, 2f);
            }
        }

        /// <summary>
        /// Uses a circle hit test when the template exists, otherwise the base rectangle.
        /// </summary>
        public override bool touch(float x, float y)
        {
            if (Info != null)
            {
                return CMath.includeRoundPoint(X, Y, Info.BodySize, x, y);
            }
            return base.touch(x, y);
        }
        /// <summary>
        /// When selected, the item gets a fill and a highlight-pen facing line. Otherwise it gets
        /// only the outline and a plain facing line.
        /// </summary>
        public override void render(Graphics g)
        {
            float w = 1 / world.getCameraScale();
            this.pen.Width = this.pen_highlight.Width = w;
            g.DrawEllipse(this.pen, mLocalBounds);

            if (Selected)
            {
                g.FillEllipse(this.brush, mLocalBounds);
                g.DrawLine(this.pen_highlight, 0, 0, (float)Math.Cos(this.Data.Direction) * mLocalBounds.Width, (float)Math.Sin(this.Data.Direction) * mLocalBounds.Width);
            }
            else
            {
                g.DrawLine(this.pen, 0, 0, (float)Math.Cos(this.Data.Direction) * mLocalBounds.Width, (float)Math.Sin(this.Data.Direction) * mLocalBounds.Width);
            }
        }
    }

    /// <summary>
    /// Draws a region as a rectangle, circle or strip, depending on RegionType.
    /// </summary>
    public class EditorRegion : EditorObject
    {
        public readonly RegionData Data;
        public override bool Pickable => EditorDisplayPanel.ShowRegion;
        public override bool Visible => EditorDisplayPanel.ShowAll || Pickable;
        /// <summary>
        /// Regions have no facing. The setter discards values, and IsDirectionality is false, so
        /// the selection overlay draws no ray.
        /// </summary>
        public override float Direction { get => 0; set { ; } }
        public override bool IsDirectionality => false;
        /// <summary>
        /// The bounds are recomputed on every read from the current W and H. A Rectangle is W by H.
        /// Incircle and every other shape use a W by W square, so H does not affect their bounds.
        /// </summary>
        public override RectangleF LocalBounds { get {
                if(Data.RegionType == RegionData.Shape.Rectangle)
                {
                    return new RectangleF(-Data.W / 2, -Data.H / 2, Data.W, Data.H);
                }
                else if (Data.RegionType == RegionData.Shape.Incircle)
                {
                    return new RectangleF(-Data.W / 2, -Data.W / 2, Data.W, Data.W);
                }
                else
                {
                    return new RectangleF(-Data.W / 2, -Data.W / 2, Data.W, Data.W);
                }
            } }

        public EditorRegion(EditorWorld wd, CommonAI.Zone.ZoneEditor.Plugin.EditorToScene.MsgPutRegion data) : base(wd, data.Data)
        {
            this.Data = data.Data;
        }

        /// <summary>
        /// Each shape has its own test. Incircle treats W as the diameter, so a W of 6 gives radius
        /// 3. Any shape not listed falls back to the rectangle test.
        /// </summary>
        public override bool touch(float x, float y)
        {
            if(Data.RegionType == RegionData.Shape.Rectangle)
            {
                return base.touch(x, y);
            }
            else if(Data.RegionType == RegionData.Shape.Incircle)
            {
                return CMath.includeRoundPoint(X, Y, Data.W / 2, x, y);
            }
            else if (Data.RegionType == RegionData.Shape.Strip)
            {
                // For a strip, both endpoints start at the region's world position. movePolar
                // shifts them along StripDirection by -H/2 and +H/2. Together with the half-width
                // W/2, this forms the strip tested against the point.
                float w2 = Data.W / 2;
                var p1 = new CommonLang.Vector.Vector2(X, Y);
                var p2 = new CommonLang.Vector.Vector2(X, Y);
                CommonLang.Vector.MathVector.movePolar(p1, Data.StripDirection, -Data.H / 2);
                CommonLang.Vector.MathVector.movePolar(p2, Data.StripDirection, Data.H / 2);
                return CMath.includeStripWidthPoint(p1.X, p1.Y, p2.X, p2.Y, w2, x, y);
            }
            return base.touch(x, y);
        }
        /// <summary>
        /// Rectangle and Incircle always draw an outline and fill only when selected. A Strip is
        /// always filled and gets no outline.
        /// </summary>
        public override void render(Graphics g)
        {
            float w = 1 / world.getCameraScale();
            this.pen.Width = this.pen_highlight.Width = w;
            if (Data.RegionType == RegionData.Shape.Rectangle)
            {
                g.DrawRectangle(this.pen, -Data.W / 2, -Data.H / 2, Data.W, Data.H);
                if (Selected)
                {
                    g.FillRectangle(this.brush, -Data.W / 2, -Data.H / 2, Data.W, Data.H);
                }
            }
            else if(Data.RegionType == RegionData.Shape.Incircle)
            {
                g.DrawEllipse(this.pen, -Data.W / 2, -Data.W / 2, Data.W, Data.W);
                if (Selected)
                {
                    g.FillEllipse(this.brush, -Data.W / 2, -Data.W / 2, Data.W, Data.W);
                }
            }
            else if (Data.RegionType == RegionData.Shape.Strip)
            {
                float w2 = Data.W / 2;
                // The strip's segment here starts at the local origin, not the world position used
                // by touch, because drawing is in local coordinates.
                var line = new CommonLang.Vector.Line2(0, 0, 0, 0);
                CommonLang.Vector.MathVector.movePolar(line.p, Data.StripDirection, -Data.H / 2);
                CommonLang.Vector.MathVector.movePolar(line.q, Data.StripDirection, Data.H / 2);
                CommonFroms.Drawing.DrawingUtils.FillLineRect(g, brush, line.p.X, line.p.Y, line.q.X, line.q.Y, w2);
            }
        }
    }

    /// <summary>
    /// Draws a decoration shape, with the resource points of the selected one and, if it blocks,
    /// the map cells it covers.
    /// </summary>
    public class EditorDecoration : EditorObject
    {
        public readonly DecorationData Data;
        public override bool Pickable => EditorDisplayPanel.ShowDecoration;
        /// <summary>
        /// A half-transparent white brush, shared by every decoration, used to paint blocked cells.
        /// </summary>
        private static SolidBrush deco_block_brush = new SolidBrush(Color.FromArgb(128, 255, 255, 255));
        public override bool Visible => EditorDisplayPanel.ShowAll || Pickable;
        public override bool IsDirectionality => true;

        /// <summary>
        /// For a strip, setting the direction also rotates the strip's axis. The getter returns
        /// only Direction.
        /// </summary>
        public override float Direction {
            get => this.Data.Direction;
            set
            {
                if(Data.RegionType == DecorationData.Shape.Strip)
                {
                    Data.StripDirection = value;
                }
                Data.Direction = value;
            }
        }
        /// <summary>
        /// A strip reports a W by W square, matching the circle of diameter W that render draws at
        /// its centre. Every other shape reports W by H.
        /// </summary>
        public override RectangleF LocalBounds
        {
            get
            {
                if (Data.RegionType == DecorationData.Shape.Strip)
                {
                    return new RectangleF(-Data.W / 2, -Data.W / 2, Data.W, Data.W);
                }
                else
                {
                    return new RectangleF(-Data.W / 2, -Data.H / 2, Data.W, Data.H);
                }
            }
        }

        public EditorDecoration(EditorWorld wd, CommonAI.Zone.ZoneEditor.Plugin.EditorToScene.MsgPutDecoration data) : base(wd, data.Data)
        {
            this.Data = data.Data;
        }
        /// <summary>
        /// Unlike a region, an Incircle decoration is tested as an ellipse with half-axes W/2 and
        /// H/2. A strip is tested the same way as a region strip.
        /// </summary>
        public override bool touch(float x, float y)
        {
            if(Data.RegionType == DecorationData.Shape.Rectangle)
            {
                return base.touch(x, y);
            }
            else if(Data.RegionType == DecorationData.Shape.Incircle)
            {
                return CMath.includeEllipsePoint(X, Y, Data.W / 2, Data.H / 2, x, y);
            }
            else if (Data.RegionType == DecorationData.Shape.Strip)
            {
                float w2 = Data.W / 2;
                var p1 = new CommonLang.Vector.Vector2(X, Y);
                var p2 = new CommonLang.Vector.Vector2(X, Y);
                CommonLang.Vector.MathVector.movePolar(p1, Data.StripDirection, -Data.H / 2);
                CommonLang.Vector.MathVector.movePolar(p2, Data.StripDirection, Data.H / 2);
                return CMath.includeStripWidthPoint(p1.X, p1.Y, p2.X, p2.Y, w2, x, y);
            }
            return base.touch(x, y);
        }
        /// <summary>
        /// The fill is drawn before the outline in each branch, so the outline stays on top.
        /// </summary>
        public override void render(Graphics g)
        {
            float w = 1 / world.getCameraScale();
            this.pen.Width = this.pen_highlight.Width = w;
            if (Data.RegionType == DecorationData.Shape.Rectangle)
            {
                if (Selected)
                {
                    g.FillRectangle(this.brush, -Data.W / 2, -Data.H / 2, Data.W, Data.H);
                }
                g.DrawRectangle(this.pen, -Data.W / 2, -Data.H / 2, Data.W, Data.H);
            }
            else if (Data.RegionType == DecorationData.Shape.Incircle)
            {
                if (Selected)
                {
                    g.FillEllipse(this.brush, -Data.W / 2, -Data.H / 2, Data.W, Data.H);
                }
                g.DrawEllipse(this.pen, -Data.W / 2, -Data.H / 2, Data.W, Data.H);
            }
            else if (Data.RegionType == DecorationData.Shape.Strip)
            {
                float w2 = Data.W / 2;
                var line = new CommonLang.Vector.Line2(0, 0, 0, 0);
                CommonLang.Vector.MathVector.movePolar(line.p, Data.StripDirection, -Data.H / 2);
                CommonLang.Vector.MathVector.movePolar(line.q, Data.StripDirection, Data.H / 2);
                if (Selected)
                {
                    CommonFroms.Drawing.DrawingUtils.FillLineRect(g, brush, line.p.X, line.p.Y, line.q.X, line.q.Y, w2);
                }
                // A strip shows a centre circle of diameter W plus the outline of the strip
                // itself, and the strip is filled only when selected.
                g.DrawEllipse(this.pen, -Data.W / 2, -Data.W / 2, Data.W, Data.W);
                CommonFroms.Drawing.DrawingUtils.DrawLineRect(g, pen, line.p.X, line.p.Y, line.q.X, line.q.Y, w2);
            }

            // The pooled list of resource points is released when the using block ends. The
            // graphics state is saved and restored in finally, so the optional rotation cannot
            // leak into later drawing, even if drawing throws.
            if (Selected)
            {
                using (var lists = CommonLang.ListObjectPool<CommonLang.Geometry.Vector2>.AllocAutoRelease())
                {
                    // This local pen shadows the inherited field and is disposed at the end of the
                    // block. The crosses are 2×w in size, so their size follows the same
                    // camera-scaled width as the outlines.
                    using var pen = new Pen(Color.Yellow);
                    pen.Width = w;
                    this.Data.GetResourcePoints(lists);
                    var s = g.Save();
                    try
                    {
                        if (Data.ShapDirectionality)
                        {
                            // With ShapDirectionality set, the points are drawn in a frame rotated
                            // by StripDirection, which is converted from radians to degrees for
                            // RotateTransform.
                            g.RotateTransform(CMath.RadiansToDegrees(Data.StripDirection));
                        }
                        foreach (var item in lists)
                        {
                            CommonFroms.Drawing.DrawingUtils.DrawCross(g, pen, item.X, item.Y, 2 * w);
                        }
                    }
                    finally
                    {
                        g.Restore(s);
                    }
                }
            }
        }

        /// <summary>
        /// Only passes the call to the base method, so pen widths are set the same way as for other
        /// objects.
        /// </summary>
        public override void render_begin(Graphics g)
        {
            base.render_begin(g);
        }
        /// <summary>
        /// Paints each map cell the shape covers, but only for blockable decorations that are
        /// selected or whose type is pickable. Cell (bx,by) is filled at bx×CellW, by×CellH, so
        /// cell (3,2) with 16 by 16 cells becomes the rectangle (48,32,16,16).
        /// </summary>
        public override void render_in_terrain(Graphics g)
        {
            if (this.Data.Blockable)
            {
                if (this.Selected || this.Pickable)
                {
                    var rect = this.LocalBounds;
                    CommonAI.RTS.Manhattan.AstarManhattan.ForEachTerrainAction foreach_action = (bx, by) =>
                    {
                        g.FillRectangle(deco_block_brush, bx * this.world.CellW, by * this.world.CellH, this.world.CellW, this.world.CellH);
                    };
                    var map = world.ManhattanMap;
                    switch (this.Data.RegionType)
                    {
                        case CommonAI.Zone.ZoneEditor.DecorationData.Shape.Rectangle:
                            {
                                // The map walk needs world coordinates, so the local bounds offset
                                // is added to the position to get the top-left corner.
                                CommonAI.RTS.Manhattan.AstarManhattan.ForEachTerrainRect(map,
                                    this.X + rect.X, this.Y + rect.Y,
                                    rect.Width, rect.Height, foreach_action
                                    );
                                break;
                            }
                        case CommonAI.Zone.ZoneEditor.DecorationData.Shape.Incircle:
                            {
                                // The ellipse walk takes the same world-space bounding box as the
                                // rectangle case.
                                CommonAI.RTS.Manhattan.AstarManhattan.ForEachTerrainEllipse(map,
                                    this.X + rect.X, this.Y + rect.Y,
                                    rect.Width, rect.Height, foreach_action
                                    );
                                break;
                            }
                        case CommonAI.Zone.ZoneEditor.DecorationData.Shape.Strip:
                            {
                                // The segment starts at the record's world position, unlike
                                // render, which builds it around the local origin. This is because
                                // cells are drawn in world units.
                                CommonLang.Vector.Line2 line = new CommonLang.Vector.Line2(this.Data.X, this.Data.Y, this.Data.X, this.Data.Y);
                                CommonLang.Vector.MathVector.movePolar(line.p, this.Data.StripDirection, -this.Data.H / 2);
                                CommonLang.Vector.MathVector.movePolar(line.q, this.Data.StripDirection, this.Data.H / 2);
                                CommonAI.RTS.Manhattan.AstarManhattan.ForEachTerrainStripWidth(map,
                                    line.p.X, line.p.Y,
                                    line.q.X, line.q.Y,
                                    this.Data.W / 2,
                                    foreach_action
                                    );
                                break;
                            }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Draws a waypoint as a small circle, with arrows to each point named in NextNames.
    /// </summary>
    public class EditorPoint : EditorObject
    {
        public readonly PointData Data;
        /// <summary>
        /// These link pen and brush are static and shared by every point. Their half-transparent
        /// colour is fixed, so it does not depend on the record.
        /// </summary>
        static Pen pen_link = new Pen(Color.FromArgb(128, 128, 128, 255));
        static Brush brush_link = new SolidBrush(Color.FromArgb(128, 128, 128, 255));
        /// <summary>
        /// The bounds shrink in world units as the camera zooms in. At a scale of 2, w is 0.5 and
        /// the bounds are (-2,-2,4,4).
        /// </summary>
        public override RectangleF LocalBounds
        {
            get
            {
                float w = 1 / world.getCameraScale();
                float sr = -4 * w;
                float sw = 8 * w;
                return new RectangleF(sr, sr, sw, sw);
            }
        }
        public override bool Pickable => EditorDisplayPanel.ShowPoint;
        public override bool Visible => EditorDisplayPanel.ShowAll || Pickable;
        public override float Direction { get => 0; set { ; } }
        public override bool IsDirectionality => false;

        public EditorPoint(EditorWorld wd, CommonAI.Zone.ZoneEditor.Plugin.EditorToScene.MsgPutPoint data) : base(wd, data.Data)
        {
            Data = data.Data;
        }

        /// <summary>
        /// The hit radius 4×w matches the drawn circle's radius, so the clickable area follows the
        /// zoom as well.
        /// </summary>
        public override bool touch(float x, float y)
        {
            float w = 1 / world.getCameraScale();
            return CMath.includeRoundPoint(X, Y, 4 * w, x, y);
        }
        /// <summary>
        /// Each linked name is looked up through world.GetObject, and names with no object are
        /// skipped. The arrow runs from the local origin to the target's offset (ax, ay). It is
        /// drawn before the circle, so the circle sits on top, and it is filled only while this
        /// point is selected.
        /// </summary>
        public override void render(Graphics g)
        {
            float w = 1 / world.getCameraScale();
            this.pen.Width = this.pen_highlight.Width = pen_link.Width = w;
            if (Data.NextNames != null)
            {
                float cr = 4 * w;
                float cs = 12 * w;
                float ct = 16 * w;
                foreach (var next in Data.NextNames)
                {
                    EditorObject p = world.GetObject(next);
                    if (p != null)
                    {
                        float ax = p.X - X;
                        float ay = p.Y - Y;
                        if (Selected)
                        {
                            CommonFroms.Drawing.DrawingUtils.FillCursor(g, brush_link, 0, 0, ax, ay, cr, cs, ct);
                        }
                        CommonFroms.Drawing.DrawingUtils.DrawCursor(g, pen_link, 0, 0, ax, ay, cr, cs, ct);
                    }
                }
            }
            float sr = -4 * w;
            float sw = 8 * w;
            g.DrawEllipse(this.pen, sr, sr, sw, sw);
            if (Selected)
            {
                g.FillEllipse(this.brush, sr, sr, sw, sw);
            }
        }
    }
    /// <summary>
    /// Draws an area marker and, over the terrain, the outline of the connected map cells around it
    /// that MapAreaGenerator reports.
    /// </summary>
    public class EditorArea : EditorObject
    {
        public readonly AreaData Data;
        /// <summary>
        /// The bounds are an 8 by 8 marker scaled by 1/camera scale, the same as EditorPoint. They
        /// do not use W and H.
        /// </summary>
        public override RectangleF LocalBounds
        {
            get
            {
                float w = 1 / world.getCameraScale();
                float sr = -4 * w;
                float sw = 8 * w;
                return new RectangleF(sr, sr, sw, sw);
            }
        }
        public override bool Pickable => EditorDisplayPanel.ShowArea;
        public override bool Visible => EditorDisplayPanel.ShowAll || Pickable;
        public override float Direction { get => 0; set { ; } }
        public override bool IsDirectionality => false;

        /// <summary>
        /// These hold the position and size seen at the last render, to detect changes. area_dirty
        /// starts true, so the first terrain pass computes the cell set.
        /// </summary>
        CommonLang.Vector.Vector2 old_pos = new CommonLang.Vector.Vector2();
        CommonLang.Vector.Vector2 old_size = new CommonLang.Vector.Vector2();
        bool area_dirty = true;
        public EditorArea(EditorWorld wd, CommonAI.Zone.ZoneEditor.Plugin.EditorToScene.MsgPutArea data) : base(wd, data.Data)
        {
            Data = data.Data;
            // Masking with 0xffffff drops the record's alpha. The link pen then uses alpha 64 and
            // the border pen is fully opaque.
            Color color = Color.FromArgb(0xffffff & data.Data.Color);
            pen_link = new Pen(Color.FromArgb(64, color));
            pen_border = new Pen(Color.FromArgb(255, color));
        }

        Pen pen_link;
        Pen pen_border;
        /// <summary>
        /// The cached cell set, refreshed only in render_in_terrain when area_dirty is set.
        /// </summary>
        CommonAI.Zone.Helper.ManhattanMapAreaGenerator.ContinuousMapNode area_blocks;
        public override bool touch(float x, float y)
        {
            float w = 1 / world.getCameraScale();
            return CMath.includeRoundPoint(X, Y, 4 * w, x, y);
        }
        /// <summary>
        /// When selected, the area's W by H extent is drawn around the marker with the highlight
        /// pen.
        /// </summary>
        public override void render(Graphics g)
        {
            float w = 1 / world.getCameraScale();
            this.pen.Width = this.pen_highlight.Width = this.pen_link.Width = this.pen_border.Width = w;
            float sr = -4 * w;
            float sw = 8 * w;
            g.DrawEllipse(this.pen, sr, sr, sw, sw);
            if (Selected)
            {
                g.FillEllipse(this.brush, sr, sr, sw, sw);
            }
            if (Selected)
            {
                g.DrawRectangle(this.pen_highlight, -Data.W / 2, -Data.H / 2, Data.W, Data.H);
            }
            // render only ever sets the flag, and render_in_terrain clears it. If terrain drawing
            // runs before render in a frame, that frame uses the previous frame's flag.
            if (world.IsAreaDirty || !(old_pos.X == X && old_pos.Y == Y && old_size.X == Data.W && old_size.Y == Data.H))
            {
                area_dirty = true;
            }
            old_pos.SetX(X);
            old_pos.SetY(Y);
            old_size.SetX(Data.W);
            old_size.SetY(Data.H);
        }

        /// <summary>
        /// Recomputes the cell set from the centre and half-extents only when dirty. A null result
        /// draws nothing, and no drawing happens unless TryGetValue finds a value at the area's
        /// position.
        /// </summary>
        public override void render_in_terrain(Graphics g)
        {
            if (this.Selected || this.Pickable)
            {
                if (this.area_dirty)
                {
                    this.area_dirty = false;
                    this.area_blocks = world.MapAreaGenerator.GetContinuousMapNode(X, Y, Data.W / 2, Data.H / 2);
                }
                if (area_blocks != null)
                {
                    int bs;
                    if (world.MapAreaGenerator.TryGetValue(X, Y, out bs))
                    {
                        int ax, ay;
                        int W = world.CellW, H = world.CellH;
                        // Each cell gets a faint outline. An opaque border is drawn on each side
                        // whose neighbour is not in the set, which traces the outer edge. A lone
                        // cell at (2,3) with 16 by 16 cells gets all four sides, from (32,48) to
                        // (48,64).
                        foreach (var block in this.area_blocks)
                        {
                            ax = block.BX * W;
                            ay = block.BY * H;
                            g.DrawRectangle(this.pen_link, ax, ay, W, H);
                            if (this.area_blocks.GetIndex(block.BX, block.BY - 1) == null) g.DrawLine(this.pen_border, ax, ay, ax + W, ay);
                            if (this.area_blocks.GetIndex(block.BX, block.BY + 1) == null) g.DrawLine(this.pen_border, ax, ay + H, ax + W, ay + H);
                            if (this.area_blocks.GetIndex(block.BX - 1, block.BY) == null) g.DrawLine(this.pen_border, ax, ay, ax, ay + H);
                            if (this.area_blocks.GetIndex(block.BX + 1, block.BY) == null) g.DrawLine(this.pen_border, ax + W, ay, ax + W, ay + H);
                        }
                    }
                }
            }
        }
    }
}
