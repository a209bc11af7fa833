/*
 * A Windows Forms test bench that draws a grid terrain, runs Manhattan A* path searches on it from
 * mouse input, and lets the user paint blocked or open cells. The form owns one nested
 * AStarTerrain, which holds the terrain (random, or a clone of a loaded scene's zone), an
 * AstarManhattan finder that is rebuilt whenever the terrain or the space-division size changes,
 * and the current path endpoints. Mouse handlers convert panel coordinates to world coordinates
 * and then either paint cells or drive BeginFindPath and EndFindPath. The panel calls render,
 * which draws cells, space-division anchors and links, the found path, a straight-line probe and
 * timing counters. The right-hand spin boxes push their values into the finder, and Load applies
 * them once after the panel is given the display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor;
using CommonAI.RTS.Manhattan;
using CommonLang;
using CommonLang.Property;
using GameEditorPlugin.Win32;
using CommonLang.Vector;
using System.Diagnostics;

namespace GameEditorPlugin.Tools
{
    public class FormAstar : System.Windows.Forms.Form
    {
        /// <summary>
        /// The terrain and finder that every handler works on; created in the constructor and
        /// disposed in Dispose(bool).
        /// </summary>
        private AStarTerrain display;
        /// <summary>
        /// Panel position of a pending path start. Only whether it is null matters: non-null means
        /// a start has been placed and the next click, drag or release ends the path.
        /// </summary>
        private Vector2 mPathBegin;
        /// <summary>
        /// Folder the scene-file dialog opens in; null leaves the dialog's default.
        /// </summary>
        private string mScenePath;
        /// <summary>
        /// World position of the last mouse-down or mouse-move, printed by renderScreen. Being
        /// static, it is shared by every open instance of this form.
        /// </summary>
        public static CommonLang.Vector.Vector2 pic_lastMousePos = new CommonLang.Vector.Vector2(0, 0);

        private DisplayTerrainPanel displayTerrainPanel1;
        private ToolStrip toolStrip1;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripMenuItem resetToolStripMenuItem;
        private ToolStripMenuItem btn_LoadScene;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripDropDownButton toolStripDropDownButton2;
        private ToolStripMenuItem btn_FreeMove;
        private ToolStripMenuItem btn_Optimize;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btn_FillTerrain;
        private ToolStripComboBox com_FillTerrainSize;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton btn_CleanTerrain;
        private SplitContainer splitContainer1;
        private NumericUpDown num_OptimizePathLimit;
        private Label label1;
        private NumericUpDown num_EnableSpaceDivDistance;
        private Label label4;
        private NumericUpDown num_SpaceDivDistance;
        private Label label3;
        private ToolStripDropDownButton toolStripDropDownButton3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem gCToolStripMenuItem;
        private IContainer components = null;

        /// <summary>
        /// Every argument is optional, and a null zone gives a random map. An exception from Reset
        /// is shown in a message box and the form still opens.
        /// </summary>
        public FormAstar(string scene_path = null, TerrainDefinitionMap define = null,SceneData zone = null)
        {
            InitializeComponent();
            mScenePath = scene_path;
            display = new AStarTerrain(define);
            try
            {
                // Seeding from the current millisecond gives each opening a different random map.
                display.RandomSeed = DateTime.Now.Millisecond;
                display.Reset(zone);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A display that adds a path finder, a paint pointer, path drawing and timing overlays to
        /// DisplayManhattanTerrain. The finder does not exist until Reset reaches InitTerrain.
        /// </summary>
        private class AStarTerrain : DisplayManhattanTerrain
        {
            /// <summary>
            /// Cell value written for blocked cells. Zero marks an open cell, both in random
            /// generation and in FillTerrain.
            /// </summary>
            const int BLOCK_VALUE = 0x7F7F0000;
            ZoneInfo zone_data;
            TerrainDefinitionMap define;

            /// <summary>
            /// May be null before the first InitTerrain; renderScreen and renderCell check for
            /// that.
            /// </summary>
            public override AstarManhattan PathFinder { get { return path_finder; } }
            public override int SpaceDivSize
            {
                get { return path_finder.SpaceDivSize; }
            }

            AstarManhattan path_finder;

            /// <summary>
            /// Head of the last found path. It is cleared by BeginFindPath and replaced by each
            /// EndFindPath.
            /// </summary>
            AstarManhattan.MWayPoint current_path;

            /// <summary>
            /// Path endpoints in world coordinates. A null path_end with a set path_begin means a
            /// start is placed and no search has run yet.
            /// </summary>
            Vector2 path_begin;
            Vector2 path_end;

            public int RandomSeed
            {
                get { return random_seed_index; }
                set { random_seed_index = value; }
            }

            [DescAttribute("显示点", "show")]
            public bool ShowPoint = true;

            /// <summary>
            /// Advanced by one on every random Reset, so repeated resets give different maps.
            /// </summary>
            int random_seed_index = 1;

            /// <summary>
            /// Raw Stopwatch ticks, not milliseconds, of the last search and the last line probe.
            /// </summary>
            long last_pathfind_tick = 0;
            long last_touchmap_tick = 0;

            /// <summary>
            /// Centre of the paint pointer in world coordinates and its edge length in cells.
            /// </summary>
            Vector2 point_pos = new Vector2();
            int point_size = 1;


            Pen path_pen = new Pen(Color.Red);
            SolidBrush path_brush = new SolidBrush(Color.FromArgb(128, Color.Gray));
            Pen pen_point = new Pen(Color.FromArgb(160, 255, 255, 255));
            Pen pen_begin = new Pen(Color.FromArgb(255, 0, 255, 0));

            Pen pen_space_div = new Pen(Color.FromArgb(32, 255, 255, 255));
            Pen pen_space_div_next = new Pen(Color.FromArgb(32, 255, 255, 255));
            Pen pen_path_begin = new Pen(Color.FromArgb(16, 255, 255, 255));

            Pen pen_ray = new Pen(Color.Yellow);

            public AStarTerrain(TerrainDefinitionMap define)
            {
                this.define = define;
                ShowSpaceDiv = true;
                ShowTerrainMesh = true;
            }

            /// <summary>
            /// Does nothing until a zone exists, and rebuilds only when the size changes.
            /// </summary>
            public void SetSpaceDiv(int value)
            {
                if (zone_data != null)
                {
                    // The finder is rebuilt only when the size actually changes. Nothing happens
                    // until a zone exists. The new finder keeps the old one's distances, and the
                    // old one is disposed.
                    if (path_finder == null || path_finder.SpaceDivSize != value)
                    {
                        AstarManhattan last = path_finder;
                        path_finder = new AstarManhattan(zone_data.TemplateID, new EditorZoneManhattanMap(zone_data, define), true, value);
                        if (last != null)
                        {
                            path_finder.SpaceDivEnableDistance = last.SpaceDivEnableDistance;
                            path_finder.SpaceOptimizePathLimitDistance = last.SpaceOptimizePathLimitDistance;
                            last.Dispose();
                        }
                    }
                }
            }

            /// <summary>
            /// With no scene, it builds a random grid whose XCount and YCount each lie in 50..199
            /// (Random.Next excludes its upper bound), with 32 by 32 cells. Otherwise it works on a
            /// clone of the scene's zone. Either way InitTerrain then builds a new finder.
            /// </summary>
            public void Reset(SceneData sd = null)
            {
                if (sd == null)
                {
                    Random rand = new Random(random_seed_index);
                    random_seed_index++;

                    // init zone_data
                    zone_data = new ZoneInfo(rand.Next(50, 200), rand.Next(50, 200), 32, 32);

                    for (int x = 0; x < zone_data.XCount; x++)
                    {
                        for (int y = 0; y < zone_data.YCount; y++)
                        {
                            // A cell stays open (0) when CUtils.RandomPercent(rand, 85) is true,
                            // and otherwise gets BLOCK_VALUE.
                            zone_data.TerrainMatrix[x, y] = CUtils.RandomPercent(rand, 85) ? 0 : BLOCK_VALUE;
                        }
                    }

                    InitTerrain(zone_data);
                }
                else
                {
                    zone_data = (ZoneInfo)sd.ZoneData.Clone();
                    InitTerrain(zone_data);
                }
            }

            /// <summary>
            /// Releases the finder and every GDI pen and brush before the base display.
            /// </summary>
            public override void Dispose()
            {
                if (path_finder != null)
                {
                    path_finder.Dispose();
                }
                path_pen.Dispose();
                path_brush.Dispose();
                pen_point.Dispose();
                pen_begin.Dispose();
                pen_space_div.Dispose();
                pen_space_div_next.Dispose();
                pen_path_begin.Dispose();
                pen_ray.Dispose();
                base.Dispose();
            }

            /// <summary>
            /// The base terrain is set up first, then the finder is replaced for the new zone.
            /// </summary>
            protected override void InitTerrain(ZoneInfo zone)
            {
                base.InitTerrain(zone);

                AstarManhattan last = path_finder;
                if (path_finder != null)
                {
                    path_finder.Dispose();
                }

                // A freshly loaded terrain keeps the previous finder's space-division size and
                // distances, which the form's spin boxes show; the first terrain gets size 8. The
                // previous finder is disposed first.
                path_finder = new AstarManhattan(zone.TemplateID, new EditorZoneManhattanMap(zone, define), true, last != null ? last.SpaceDivSize : 8);
                if (last != null)
                {
                    path_finder.SpaceDivEnableDistance = last.SpaceDivEnableDistance;
                    path_finder.SpaceOptimizePathLimitDistance = last.SpaceOptimizePathLimitDistance;
                }
            }

            /// <summary>
            /// Stores the pointer that FillTerrain paints and renderTerrain outlines.
            /// </summary>
            internal void SetPointer(float sx, float sy, int r)
            {
                point_pos.SetX(sx);
                point_pos.SetY(sy);
                point_size = r;
            }

            /// <summary>
            /// Clears the end and the old path so render shows only the new start marker.
            /// </summary>
            internal void BeginFindPath(float sx, float sy)
            {
                path_begin = new Vector2(sx, sy);
                path_end = null;
                current_path = null;
            }

            /// <summary>
            /// Needs a prior BeginFindPath, because it searches from path_begin. The search runs
            /// synchronously on the UI thread and is timed for the overlay. In free-move mode it is
            /// called on every drag step with the same start.
            /// </summary>
            internal void EndFindPath(float dx, float dy, bool optimize)
            {
                path_end = new Vector2(dx, dy);
                Stopwatch sw = Stopwatch.StartNew();
                path_finder.findPath(path_begin.X, path_begin.Y, dx, dy, out current_path, optimize);
                sw.Stop();
                last_pathfind_tick = sw.ElapsedTicks;
            }

            /// <summary>
            /// Paints a square of point_size cells centred on the pointer's cell. For example, size
            /// 5 at cell (20,30) gives 5/2 = 2, so it covers x 18..22 and y 28..32. With size 4 it
            /// covers x 18..21, so even sizes extend one cell further toward lower indices.
            /// </summary>
            internal void FillTerrain(bool block)
            {
                int bx, by;
                path_finder.PosToBlock(point_pos.X, point_pos.Y, out bx, out by);
                path_finder.FillTerrainByBlock(bx - point_size / 2, by - point_size / 2, point_size, point_size, block ? AStarTerrain.BLOCK_VALUE : 0);
            }

            public override void render(Graphics g)
            {
                // Drawing happens in world units, so dividing by the camera scale keeps lines one
                // screen pixel wide at any zoom. At scale 2, for example, the width is 0.5 world
                // units.
                pen_path_begin.Width = pen_ray.Width = path_pen.Width = pen_begin.Width = pen_space_div.Width = pen_space_div_next.Width = pen_point.Width = 1.0F / getCameraScale();

                base.render(g);
            }

            protected override void renderTerrain(Graphics g, RectangleF rect)
            {
                base.renderTerrain(g, rect);

                if (ShowPoint)
                {
                    int bx, by;
                    path_finder.PosToBlock(point_pos.X, point_pos.Y, out bx, out by);
                    // Uses the same integer halving as FillTerrain, so the outline matches the
                    // square that would be painted.
                    g.DrawRectangle(pen_point, (bx - point_size / 2) * CellW, (by - point_size / 2) * CellH, point_size * CellW, point_size * CellH);
                }
            }

            /// <summary>
            /// Only a cell whose indices are both multiples of SpaceDivSize triggers drawing, once
            /// per region. With size 8, cell (16,24) maps to region (2,3). That region's anchor
            /// cell is outlined and its link path to each neighbouring region is drawn. A size of 0
            /// or less skips this step.
            /// </summary>
            protected override void renderCell(Graphics g, int bx, int by, int flag)
            {
                base.renderCell(g, bx, by, flag);

                if (ShowSpaceDiv)
                {
                    if (path_finder != null && path_finder.SpaceDivSize > 0)
                    {
                        if (bx % path_finder.SpaceDivSize == 0 && by % path_finder.SpaceDivSize == 0)
                        {
                            int sx = bx / path_finder.SpaceDivSize;
                            int sy = by / path_finder.SpaceDivSize;

                            AstarManhattan.MSpaceAStar.MSpaceNode snode = path_finder.GetSpaceMapNode(sx, sy);


                            if (snode != null && snode.AnchorNode != null)
                            {
                                g.DrawRectangle(pen_space_div, snode.AnchorNode.BX * CellW, snode.AnchorNode.BY * CellH, CellW, CellH);

                                foreach (AstarManhattan.MSpaceAStar.MSpaceNode snext in snode.NextsSpaceNode)
                                {
                                    AstarManhattan.MWayPoint path = snode.GetNextLink(snext);

                                    if (path != null)
                                    {
                                        renderPath(g, new Vector2(snode.AnchorNode.PosX, snode.AnchorNode.PosY), path, pen_space_div_next, pen_space_div_next);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            protected override void renderMeshCell(Graphics g, AstarManhattan.MMapNode tn)
            {
                base.renderMeshCell(g, tn);
            }

            /// <summary>
            /// When both a start and pen_begin are given, it first draws a segment from the start
            /// to the first waypoint. It then walks the waypoint chain, filling each cell when a
            /// brush is given and joining each waypoint to its Next.
            /// </summary>
            protected void renderPath(Graphics g, Vector2 path_begin, AstarManhattan.MWayPoint path, Pen pen_line, Pen pen_begin = null, Brush pen_brush = null)
            {
                if (path_begin != null && pen_begin != null)
                {
                    g.DrawLine(pen_begin, path_begin.X, path_begin.Y, path.PosX, path.PosY);
                }

                if (path != null)
                {
                    foreach (AstarManhattan.MWayPoint pwp in path)
                    {
                        if (pen_brush != null)
                        {
                             g.FillRectangle(pen_brush, pwp.BX * CellW, pwp.BY * CellH, CellW, CellH);
                        }

                        if (pwp.Next != null)
                        {
                            g.DrawLine(pen_line, pwp.PosX, pwp.PosY, pwp.Next.PosX, pwp.Next.PosY);
                        }
                    }
                }
            }

            /// <summary>
            /// Endpoints are drawn as circles of radius 1 in world units. When both exist, a faint
            /// straight line joins them, and a yellow probe shows where that line first meets the
            /// terrain, or reaches the end when nothing is hit. The found path is drawn last, on
            /// top.
            /// </summary>
            protected override void renderObjects(Graphics g, RectangleF worldBounds)
            {
                if (path_begin != null)
                {
                    g.DrawArc(path_pen, path_begin.X - 1, path_begin.Y - 1, 2, 2, 0, 360);
                }

                if (path_end != null)
                {
                    g.DrawArc(path_pen, path_end.X - 1, path_end.Y - 1, 2, 2, 0, 360);
                }

                if (path_begin != null && path_end != null)
                {
                    g.DrawLine(pen_path_begin, path_begin.X, path_begin.Y, path_end.X, path_end.Y);

                    float hit_x, hit_y, dist_ret;

                    // The line probe runs again on every frame, so the touchmap figure reflects
                    // the most recent frame.
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    bool touched_ret = PathFinder.GetLineTouchPoint(path_begin.X, path_begin.Y, path_end.X, path_end.Y, out hit_x, out hit_y, out dist_ret);

                    sw.Stop();
                    last_touchmap_tick = sw.ElapsedTicks;

                    if (touched_ret)
                    {
                        g.DrawLine(pen_ray, path_begin.X, path_begin.Y, hit_x, hit_y);
                        g.DrawArc(pen_ray, hit_x - 1, hit_y - 1, 2, 2, 0, 360);
                    }
                    else
                    {
                        g.DrawLine(pen_ray, path_begin.X, path_begin.Y, path_end.X, path_end.Y);
                        g.DrawArc(pen_ray, path_end.X - 1, path_end.Y - 1, 2, 2, 0, 360);
                    }
                }

                if (current_path != null)
                {
                    renderPath(g, path_begin, current_path, path_pen, pen_begin, path_brush);
                }
            }

            protected override void renderSpaceDiv(Graphics g, RectangleF rect)
            {
                base.renderSpaceDiv(g, rect);
            }

            protected override void renderScreen(Graphics g, RectangleF worldBounds)
            {
                // The overlay shows the ActiveObjectCount statics of MMapNode, BlockMesh and
                // MWayPoint, the finder's grid cell total, the two tick timings and the last mouse
                // position.
                g.DrawString(string.Format(" mnodes={0}/{1}" +
                                                   " mesh={2}" +
                                                   " wps={3}" +
                                                   " pathfind={4}(t)" +
                                                   " touchmap={5}(t)" +
                                                   ", Mouse=({6},{7})"
                                            , AstarManhattan.MMapNode.ActiveObjectCount, PathFinder != null ? PathFinder.MMap.XCount * PathFinder.MMap.YCount : 0

                                            , AstarManhattan.MMapNode.BlockMesh.ActiveObjectCount
                                            , AstarManhattan.MWayPoint.ActiveObjectCount

                                            , last_pathfind_tick
                                            , last_touchmap_tick

                                            , pic_lastMousePos.X, pic_lastMousePos.Y
                                            )
                                            , Control.DefaultFont, Brushes.White, 10, 10);
            }
        }

        private void FormAstar_Load(object sender, EventArgs e)
        {
            // The display must be attached before the finder is touched, and SetSpaceDiv must come
            // last so that a rebuilt finder inherits the two distances set just before. With the
            // designer defaults, the finder built with size 8 is replaced by one of size 9, which
            // keeps distances 4 and 4.
            displayTerrainPanel1.Display = display;
            display.PathFinder.SpaceDivEnableDistance = (int)num_EnableSpaceDivDistance.Value;
            display.PathFinder.SpaceOptimizePathLimitDistance = (int)num_OptimizePathLimit.Value;
            display.SetSpaceDiv((int)num_SpaceDivDistance.Value);
            display.GenShowItems(toolStripDropDownButton3);
        }

        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Produces a new random map from the next seed; any loaded scene is discarded.
            display.Reset();
        }

        /// <summary>
        /// A failure in reading or parsing the XML is reported in a message box, and the current
        /// terrain stays in place.
        /// </summary>
        private void btn_LoadScene_Click(object sender, EventArgs e)
        {
            using OpenFileDialog dialog = new OpenFileDialog();
            if (mScenePath != null)
            {
                dialog.InitialDirectory = mScenePath;
            }

            if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try {
                    string data = File.ReadAllText(dialog.FileName);
                    SceneData scene_data = EditorTemplates.DataFromXML<SceneData>(data);
                    
                    display.Reset(scene_data);
                } catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Fill and Clean exclude each other: clicking one unchecks the other, so a drag either
        /// blocks or clears cells, never both.
        /// </summary>
        private void btn_FillTerrain_Click(object sender, EventArgs e)
        {
            btn_CleanTerrain.Checked = false;
        }

        private void btn_CleanTerrain_Click(object sender, EventArgs e)
        {
            btn_FillTerrain.Checked = false;
        }

        private void num_SpaceDivDistance_ValueChanged(object sender, EventArgs e)
        {
            // The finder is rebuilt only if the size really changed.
            display.SetSpaceDiv((int)num_SpaceDivDistance.Value);
        }

        private void num_EnableSpaceDivDistance_ValueChanged(object sender, EventArgs e)
        {
            // Set on the current finder. SetSpaceDiv and InitTerrain copy it to any replacement
            // finder.
            display.PathFinder.SpaceDivEnableDistance = (int)num_EnableSpaceDivDistance.Value;
        }

        private void num_OptimizePathLimit_ValueChanged(object sender, EventArgs e)
        {
            display.PathFinder.SpaceOptimizePathLimitDistance = (int)num_OptimizePathLimit.Value;
        }

        /// <summary>
        /// Paint mode takes priority over path finding, and a left press paints at once. Otherwise
        /// a left press with no pending start places one. With a pending start and free-move off, a
        /// left press ends the path and runs the search. With free-move on, a press while a start
        /// is pending does nothing here, because MouseMove and MouseUp finish that path.
        /// </summary>
        private void displayTerrainPanel1_PictureBoxMouseDown(object sender, MouseEventArgs e)
        {
            float sx = display.screenToWorldX(e.X);
            float sy = display.screenToWorldY(e.Y);

            pic_lastMousePos.SetX(sx);
            pic_lastMousePos.SetY(sy);

            if (btn_FillTerrain.Checked || btn_CleanTerrain.Checked)
            {
                display.ShowPoint = true;

                // The list offers sizes 1 to 50. Text that is not a number gives size 0, which
                // paints nothing.
                int r;
                int.TryParse(com_FillTerrainSize.Text, out r);

                display.SetPointer(sx, sy, r);
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    display.FillTerrain(btn_FillTerrain.Checked);
                }
            }
            else if (mPathBegin == null)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    // Panel coordinates are stored, but only as a marker; the search uses the
                    // world position given to BeginFindPath.
                    mPathBegin = new Vector2(e.X, e.Y);
                    display.BeginFindPath(sx, sy);
                }
            }
            else if (!btn_FreeMove.Checked)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    mPathBegin = null;

                    display.EndFindPath(sx, sy, btn_Optimize.Checked);
                }
            }
        }

        private void displayTerrainPanel1_PictureBoxMouseMove(object sender, MouseEventArgs e)
        {
            float sx = display.screenToWorldX(e.X);
            float sy = display.screenToWorldY(e.Y);

            pic_lastMousePos.SetX(sx);
            pic_lastMousePos.SetY(sy);

            // The pointer outline is visible only while a paint mode is active.
            display.ShowPoint = false;

            if (btn_FillTerrain.Checked || btn_CleanTerrain.Checked)
            {
                display.ShowPoint = true;

                int r;
                int.TryParse(com_FillTerrainSize.Text, out r);

                display.SetPointer(sx, sy, r);
                // Holding the left button while moving paints continuously along the drag.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    display.FillTerrain(btn_FillTerrain.Checked);
                }
            }
            else if (btn_FreeMove.Checked)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    // With free-move on, every move event during a left drag searches again from
                    // the same start, so the path follows the cursor.
                    if (mPathBegin != null)
                    {
                        display.EndFindPath(sx, sy, btn_Optimize.Checked);
                    }
                }
            }
        }

        private void displayTerrainPanel1_PictureBoxMouseUp(object sender, MouseEventArgs e)
        {
            float sx = display.screenToWorldX(e.X);
            float sy = display.screenToWorldY(e.Y);

            if (btn_FillTerrain.Checked)
            {
            }
            else if (btn_FreeMove.Checked)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (mPathBegin != null)
                    {
                        // Clearing the start first means the next press begins a new path instead
                        // of extending this one.
                        mPathBegin = null;

                        display.EndFindPath(sx, sy, btn_Optimize.Checked);
                    }
                }
            }
        }

        private void gCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Forces a full collection, so the overlay's object counts can be read without
            // leftovers.
            GC.Collect();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The display, with its finder and pens, is released only on the disposing path.
                display.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires every event handler used above. The spin
        /// boxes start at 4 (optimize limit), 4 (enable distance) and 9 (division size). The first
        /// two range from 1 to 1000000, while the division size keeps NumericUpDown's default range
        /// of 0 to 100. Free-move and optimize start checked, and the paint size list starts at 5.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormAstar));
            this.toolStrip1 = new ToolStrip();
            this.toolStripDropDownButton1 = new ToolStripDropDownButton();
            this.resetToolStripMenuItem = new ToolStripMenuItem();
            this.btn_LoadScene = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripDropDownButton2 = new ToolStripDropDownButton();
            this.btn_FreeMove = new ToolStripMenuItem();
            this.btn_Optimize = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripDropDownButton3 = new ToolStripDropDownButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.btn_FillTerrain = new ToolStripButton();
            this.btn_CleanTerrain = new ToolStripButton();
            this.com_FillTerrainSize = new ToolStripComboBox();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.splitContainer1 = new SplitContainer();
            this.displayTerrainPanel1 = new DisplayTerrainPanel();
            this.num_OptimizePathLimit = new NumericUpDown();
            this.label1 = new Label();
            this.num_EnableSpaceDivDistance = new NumericUpDown();
            this.label4 = new Label();
            this.num_SpaceDivDistance = new NumericUpDown();
            this.label3 = new Label();
            this.gCToolStripMenuItem = new ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.num_OptimizePathLimit)).BeginInit();
            ((ISupportInitialize)(this.num_EnableSpaceDivDistance)).BeginInit();
            ((ISupportInitialize)(this.num_SpaceDivDistance)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.toolStripSeparator1,
            this.toolStripDropDownButton2,
            this.toolStripSeparator2,
            this.toolStripDropDownButton3,
            this.toolStripSeparator4,
            this.btn_FillTerrain,
            this.btn_CleanTerrain,
            this.com_FillTerrainSize,
            this.toolStripSeparator3});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(1280, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] {
            this.resetToolStripMenuItem,
            this.btn_LoadScene,
            this.gCToolStripMenuItem});
            this.toolStripDropDownButton1.Image = ((Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new Size(54, 22);
            this.toolStripDropDownButton1.Text = "Menu";
            // 
            // resetToolStripMenuItem
            // 
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            this.resetToolStripMenuItem.ShortcutKeys = Keys.F3;
            this.resetToolStripMenuItem.Size = new Size(152, 22);
            this.resetToolStripMenuItem.Text = "随机地图";
            this.resetToolStripMenuItem.Click += new EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // btn_LoadScene
            // 
            this.btn_LoadScene.Name = "btn_LoadScene";
            this.btn_LoadScene.Size = new Size(152, 22);
            this.btn_LoadScene.Text = "加载场景文件";
            this.btn_LoadScene.Click += new EventHandler(this.btn_LoadScene_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 25);
            // 
            // toolStripDropDownButton2
            // 
            this.toolStripDropDownButton2.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton2.DropDownItems.AddRange(new ToolStripItem[] {
            this.btn_FreeMove,
            this.btn_Optimize});
            this.toolStripDropDownButton2.Image = ((Image)(resources.GetObject("toolStripDropDownButton2.Image")));
            this.toolStripDropDownButton2.ImageTransparentColor = Color.Magenta;
            this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            this.toolStripDropDownButton2.Size = new Size(67, 22);
            this.toolStripDropDownButton2.Text = "Settings";
            // 
            // btn_FreeMove
            // 
            this.btn_FreeMove.Checked = true;
            this.btn_FreeMove.CheckOnClick = true;
            this.btn_FreeMove.CheckState = CheckState.Checked;
            this.btn_FreeMove.Name = "btn_FreeMove";
            this.btn_FreeMove.Size = new Size(148, 22);
            this.btn_FreeMove.Text = "鼠标跟踪寻路";
            // 
            // btn_Optimize
            // 
            this.btn_Optimize.Checked = true;
            this.btn_Optimize.CheckOnClick = true;
            this.btn_Optimize.CheckState = CheckState.Checked;
            this.btn_Optimize.Name = "btn_Optimize";
            this.btn_Optimize.Size = new Size(148, 22);
            this.btn_Optimize.Text = "优化路径";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            // 
            // toolStripDropDownButton3
            // 
            this.toolStripDropDownButton3.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton3.Image = ((Image)(resources.GetObject("toolStripDropDownButton3.Image")));
            this.toolStripDropDownButton3.ImageTransparentColor = Color.Magenta;
            this.toolStripDropDownButton3.Name = "toolStripDropDownButton3";
            this.toolStripDropDownButton3.Size = new Size(52, 22);
            this.toolStripDropDownButton3.Text = "Show";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 25);
            // 
            // btn_FillTerrain
            // 
            this.btn_FillTerrain.CheckOnClick = true;
            this.btn_FillTerrain.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btn_FillTerrain.Image = ((Image)(resources.GetObject("btn_FillTerrain.Image")));
            this.btn_FillTerrain.ImageTransparentColor = Color.Magenta;
            this.btn_FillTerrain.Name = "btn_FillTerrain";
            this.btn_FillTerrain.Size = new Size(23, 22);
            this.btn_FillTerrain.Text = "Fill Terrain";
            this.btn_FillTerrain.Click += new EventHandler(this.btn_FillTerrain_Click);
            // 
            // btn_CleanTerrain
            // 
            this.btn_CleanTerrain.CheckOnClick = true;
            this.btn_CleanTerrain.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btn_CleanTerrain.Image = ((Image)(resources.GetObject("btn_CleanTerrain.Image")));
            this.btn_CleanTerrain.ImageTransparentColor = Color.Magenta;
            this.btn_CleanTerrain.Name = "btn_CleanTerrain";
            this.btn_CleanTerrain.Size = new Size(23, 22);
            this.btn_CleanTerrain.Text = "Clean Terrain";
            this.btn_CleanTerrain.Click += new EventHandler(this.btn_CleanTerrain_Click);
            // 
            // com_FillTerrainSize
            // 
            this.com_FillTerrainSize.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "20",
            "30",
            "40",
            "50"});
            this.com_FillTerrainSize.Name = "com_FillTerrainSize";
            this.com_FillTerrainSize.Size = new Size(75, 25);
            this.com_FillTerrainSize.Text = "5";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 25);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.Location = new Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.displayTerrainPanel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.num_OptimizePathLimit);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.num_EnableSpaceDivDistance);
            this.splitContainer1.Panel2.Controls.Add(this.label4);
            this.splitContainer1.Panel2.Controls.Add(this.num_SpaceDivDistance);
            this.splitContainer1.Panel2.Controls.Add(this.label3);
            this.splitContainer1.Size = new Size(1280, 828);
            this.splitContainer1.SplitterDistance = 1071;
            this.splitContainer1.TabIndex = 2;
            // 
            // displayTerrainPanel1
            // 
            this.displayTerrainPanel1.Display = null;
            this.displayTerrainPanel1.Dock = DockStyle.Fill;
            this.displayTerrainPanel1.ForeColor = Color.Cornsilk;
            this.displayTerrainPanel1.FPS = 30;
            this.displayTerrainPanel1.Location = new Point(0, 0);
            this.displayTerrainPanel1.Name = "displayTerrainPanel1";
            this.displayTerrainPanel1.Size = new Size(1071, 828);
            this.displayTerrainPanel1.TabIndex = 0;
            this.displayTerrainPanel1.PictureBoxMouseDown += new MouseEventHandler(this.displayTerrainPanel1_PictureBoxMouseDown);
            this.displayTerrainPanel1.PictureBoxMouseUp += new MouseEventHandler(this.displayTerrainPanel1_PictureBoxMouseUp);
            this.displayTerrainPanel1.PictureBoxMouseMove += new MouseEventHandler(this.displayTerrainPanel1_PictureBoxMouseMove);
            // 
            // num_OptimizePathLimit
            // 
            this.num_OptimizePathLimit.Location = new Point(32, 157);
            this.num_OptimizePathLimit.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.num_OptimizePathLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.num_OptimizePathLimit.Name = "num_OptimizePathLimit";
            this.num_OptimizePathLimit.Size = new Size(120, 21);
            this.num_OptimizePathLimit.TabIndex = 9;
            this.num_OptimizePathLimit.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.num_OptimizePathLimit.ValueChanged += new EventHandler(this.num_OptimizePathLimit_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(30, 142);
            this.label1.Name = "label1";
            this.label1.Size = new Size(149, 12);
            this.label1.TabIndex = 8;
            this.label1.Text = "启用优化路径空间分割距离";
            // 
            // num_EnableSpaceDivDistance
            // 
            this.num_EnableSpaceDivDistance.Location = new Point(32, 97);
            this.num_EnableSpaceDivDistance.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.num_EnableSpaceDivDistance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.num_EnableSpaceDivDistance.Name = "num_EnableSpaceDivDistance";
            this.num_EnableSpaceDivDistance.Size = new Size(120, 21);
            this.num_EnableSpaceDivDistance.TabIndex = 7;
            this.num_EnableSpaceDivDistance.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.num_EnableSpaceDivDistance.ValueChanged += new EventHandler(this.num_EnableSpaceDivDistance_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(30, 82);
            this.label4.Name = "label4";
            this.label4.Size = new Size(101, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "启用空间分割距离";
            // 
            // num_SpaceDivDistance
            // 
            this.num_SpaceDivDistance.Location = new Point(32, 40);
            this.num_SpaceDivDistance.Name = "num_SpaceDivDistance";
            this.num_SpaceDivDistance.Size = new Size(120, 21);
            this.num_SpaceDivDistance.TabIndex = 5;
            this.num_SpaceDivDistance.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.num_SpaceDivDistance.ValueChanged += new EventHandler(this.num_SpaceDivDistance_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(30, 25);
            this.label3.Name = "label3";
            this.label3.Size = new Size(77, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "空间分割尺寸";
            // 
            // gCToolStripMenuItem
            // 
            this.gCToolStripMenuItem.Name = "gCToolStripMenuItem";
            this.gCToolStripMenuItem.Size = new Size(152, 22);
            this.gCToolStripMenuItem.Text = "GC";
            this.gCToolStripMenuItem.Click += new EventHandler(this.gCToolStripMenuItem_Click);
            // 
            // FormAstar
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1280, 853);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FormAstar";
            this.Text = "FormAstar";
            this.Load += new EventHandler(this.FormAstar_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)(this.num_OptimizePathLimit)).EndInit();
            ((ISupportInitialize)(this.num_EnableSpaceDivDistance)).EndInit();
            ((ISupportInitialize)(this.num_SpaceDivDistance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
