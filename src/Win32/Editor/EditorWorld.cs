/*
 * Holds the editor's in-memory scene: a terrain grid that brushes paint, plus named editor objects
 * that can be added, renamed, removed, picked and selected. Painting writes flags straight into
 * the terrain matrix, records each change in a pending set, and raises IsAreaDirty, which stays
 * set until the next full render. PopFillTerrainStack drains the pending changes for the caller.
 * Any change that deselects an object through DeselectAll, Deselect or the picking methods is
 * reported to the owning panel with RspOnObjectSelected. Rendering draws objects and an optional
 * grid in world space, then object names in screen space.
 */
using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor.Plugin.EditorToScene;
using CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GameEditorPlugin.Win32.Editor
{
    public class EditorWorld : DisplayTerrain
    {
        /// <summary>
        /// The owning panel supplies the grid flag and current mode, and carries the selection
        /// responses sent back to the editor.
        /// </summary>
        private EditorDisplayPanel owner;
        private CommonAI.Zone.Helper.ZoneManhattanMap mmap;
        public CommonAI.Zone.Helper.ZoneManhattanMap ManhattanMap { get { return mmap; } }
        private CommonAI.Zone.Helper.ManhattanMapAreaGenerator mmap_area_gen;
        public CommonAI.Zone.Helper.ManhattanMapAreaGenerator MapAreaGenerator { get { return mmap_area_gen; } }
        /// <summary>
        /// Editor objects keyed by their current name, so a rename must re-key the entry.
        /// </summary>
        private CommonLang.HashMap<string, EditorObject> objects = new CommonLang.HashMap<string, EditorObject>();
        /// <summary>
        /// Terrain cells changed by fills since the last PopFillTerrainStack call.
        /// </summary>
        private HashSet<RspZoneFlagChanged> fill_stack = new HashSet<RspZoneFlagChanged>();
        //name font
        private SolidBrush name_brush = new SolidBrush(Color.White);
        private Font name_font = new Font("微软雅黑", 9, FontStyle.Regular);

        /// <summary>
        /// Builds the Manhattan map and area generator from the same zone data as the base terrain,
        /// and marks areas dirty so the first render treats everything as changed.
        /// </summary>
        public EditorWorld(EditorDisplayPanel owner, ZoneInfo data)
        {
            this.owner = owner;
            mmap = new EditorZoneManhattanMap(data);
            mmap_area_gen = new CommonAI.Zone.Helper.ManhattanMapAreaGenerator(data);
            this.IsAreaDirty = true;
            base.InitTerrain(data);
        }
        /// <summary>
        /// Repeats the constructor's terrain steps for new zone data; the object table and
        /// selection are left as they are.
        /// </summary>
        public void ResetTerrain(ZoneInfo data)
        {
            mmap = new EditorZoneManhattanMap(data);
            mmap_area_gen = new CommonAI.Zone.Helper.ManhattanMapAreaGenerator(data);
            this.IsAreaDirty = true;
            base.InitTerrain(data);
        }
        /// <summary>
        /// The name font and brush are created by this class, so they are disposed here before the
        /// base class.
        /// </summary>
        public override void Dispose()
        {
            name_font.Dispose();
            name_brush.Dispose();
            base.Dispose();
        }

        //编辑器区块遍历
        public delegate void TerrainMapBlockAction(ZoneInfo terrain, int bx, int by);
        /// <summary>
        /// Snaps the brush's bounding square to cell boundaries, then passes the centre of each
        /// candidate cell to includeRoundPoint. Example with CellW = CellH = 10, wx = 25 and size
        /// 2: r = 10, width = 20, and left = (int)(15 / 10) * 10 = 10, so columns starting at 10,
        /// 20 and 30 are tried with centres 15, 25 and 35. Cells outside the terrain are skipped
        /// before action runs.
        /// </summary>
        public void ForEachTerrainRound(float wx, float wy, float size, TerrainMapBlockAction action)
        {
            int ix = (int)(wx / CellW);
            int iy = (int)(wy / CellH);
            float cw = CellW;
            float ch = CellH;
            float cw2 = cw / 2;
            float ch2 = ch / 2;
            float r = size * cw / 2;
            float width = size * cw;
            float height = size * ch;
            float left = (int)((wx - width / 2) / CellW) * cw;
            float top = (int)((wy - height / 2) / CellH) * ch;
            for (float ax = left; ax <= left + width; ax += CellW)
            {
                for (float ay = top; ay <= top + height; ay += CellH)
                {
                    if (CommonLang.CMath.includeRoundPoint(wx, wy, r, ax + cw2, ay + ch2))
                    {
                        ix = (int)(ax / CellW);
                        iy = (int)(ay / CellH);
                        if (ix >= 0 && ix < this.Terrain.XCount && iy >= 0 && iy < this.Terrain.YCount)
                        {
                            action(this.Terrain, ix, iy);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Converts the rectangle's edges to cell indices by truncation, clamps them to the
        /// terrain, and visits every cell in the inclusive range. Example with CellW = 10, wx = 25
        /// and width = 20: columns (int)1.5 = 1 through (int)3.5 = 3. An edge just left of zero
        /// truncates to 0, and one far outside is caught by the clamp.
        /// </summary>
        public void ForEachTerrainRectangle(float wx, float wy, float width, float height, TerrainMapBlockAction action)
        {
            int left = (int)((wx - width / 2) / CellW);
            int top = (int)((wy - height / 2) / CellH);
            int right = (int)((wx + width / 2) / CellW);
            int bottom = (int)((wy + height / 2) / CellH);
            left = Math.Max(left, 0);
            top = Math.Max(top, 0);
            right = Math.Min(right, this.Terrain.XCount - 1);
            bottom = Math.Min(bottom, this.Terrain.YCount - 1);
            for (int ax = left; ax <= right; ax++)
            {
                for (int ay = top; ay <= bottom; ay++)
                {
                    action(this.Terrain, ax, ay);
                }
            }
        }
        /// <summary>
        /// Each visited cell gets the flag and is queued as a change. The dirty flag is raised even
        /// if no cell was visited.
        /// </summary>
        public void FillTerrainRound(float wx, float wy, float size, int flag)
        {
            ForEachTerrainRound(wx, wy, size, (terrain, ix, iy) =>
            {
                terrain.TerrainMatrix[ix, iy] = flag;
                fill_stack.Add(new RspZoneFlagChanged(ix, iy, flag));
            });
            this.IsAreaDirty = true;
        }
        public void FillTerrainRectangle(float wx, float wy, float width, float height, int flag)
        {
            ForEachTerrainRectangle(wx, wy, width, height, (terrain, ix, iy) =>
            {
                terrain.TerrainMatrix[ix, iy] = flag;
                fill_stack.Add(new RspZoneFlagChanged(ix, iy, flag));
            });
            this.IsAreaDirty = true;
        }
        /// <summary>
        /// Copies the pending changes into a new list and empties the set, so each change is
        /// returned by only one call.
        /// </summary>
        public List<RspZoneFlagChanged> PopFillTerrainStack()
        {
            List<RspZoneFlagChanged> cs = new List<RspZoneFlagChanged>(fill_stack);
            fill_stack.Clear();
            return cs;
        }
        public void AddUnit(MsgPutUnit msg)
        {
            AddObject(new EditorUnit(this, msg));
        }
        public void AddItem(MsgPutItem msg)
        {
            AddObject(new EditorItem(this, msg));
        }
        public void AddRegion(MsgPutRegion msg)
        {
            AddObject(new EditorRegion(this, msg));
        }
        public void AddPoint(MsgPutPoint msg)
        {
            AddObject(new EditorPoint(this, msg));
        }
        public void AddDecoration(MsgPutDecoration msg)
        {
            AddObject(new EditorDecoration(this, msg));
        }
        /// <summary>
        /// Areas affect the dirty state, unlike the other object kinds.
        /// </summary>
        public void AddArea(MsgPutArea msg)
        {
            this.IsAreaDirty = true;
            AddObject(new EditorArea(this, msg));
        }
        /// <summary>
        /// Removes the entry under the old name and stores it under the new one. An unknown source
        /// name does nothing.
        /// </summary>
        public void RenameObject(MsgRenameObject msg)
        {
            EditorObject obj = this.objects.RemoveByKey(msg.SrcName);
            if (obj != null)
            {
                obj.Name = msg.DstName;
                this.objects.Put(obj.Name, obj);
            }
        }
        public void RemoveObject(MsgRemoveObject msg)
        {
            this.objects.RemoveByKey(msg.Name);
        }
        /// <summary>
        /// DeselectAll is told to skip the target, so only the other objects get deselect
        /// responses. No selected response is sent for the target itself. An unknown name leaves
        /// nothing selected and SelectedObject null.
        /// </summary>
        public void SelectObject(MsgSelectObject msg)
        {
            EditorObject obj = this.objects.Get(msg.Name);
            DeselectAll(obj);
            if (obj != null)
            {
                obj.Selected = true;
                if (msg.IsLocateCamera)
                {
                    setCamera(obj.X, obj.Y);
                }
            }
            this.SelectedObject = obj;
        }
        public EditorObject SelectedObject { get; private set; }
        internal bool IsAreaDirty { get; private set; }

        protected override void renderObjects(Graphics g, RectangleF worldBounds)
        {
            drawObjects(g, worldBounds, this.objects.Values);
            //draw grid
            if (owner.ShowGrid || owner.LastMode.Mode == EditorMode.EM_TERRAIN_EDIT)
            {
                drawGrid(g, worldBounds, CellW, CellH);
            }
        }
        protected override void renderScreen(Graphics g, RectangleF worldBounds)
        {
            //draw name
            renderUnitsHP(g, worldBounds);
        }
        protected override void renderTerrain(Graphics g, RectangleF rect)
        {
            base.renderTerrain(g, rect);
            foreach (EditorObject item in this.objects.Values)
            {
                item.render_in_terrain(g);
            }
        }
        /// <summary>
        /// Draws each visible object's name at the screen position of its origin, but only when its
        /// world bounds (position plus LocalBounds) intersect the view rectangle. The graphics
        /// state is saved and restored so the translation does not carry over to the next object.
        /// </summary>
        private void renderUnitsHP(Graphics g, RectangleF rect)
        {
            //全部显示还是只显示可以选中的对象
            bool isShowAll = EditorDisplayPanel.ShowAll;
            foreach (EditorObject item in this.objects.Values)
            {
                if (isShowAll || item.Pickable)
                {
                    if (CommonLang.CMath.intersectRect2(rect.X, rect.Y, rect.Width, rect.Height,
                        item.X + item.LocalBounds.X, item.Y + item.LocalBounds.Y, item.LocalBounds.Width, item.LocalBounds.Height))
                    {
                        GraphicsState last = g.Save();
                        g.TranslateTransform(worldToScreenX(item.X), worldToScreenY(item.Y));
                        g.DrawString(item.Name, this.name_font, this.name_brush, 0, 0);
                        g.Restore(last);
                    }
                }
            }
        }
        /// <summary>
        /// IsAreaDirty is cleared only after the base render has run, so it marks changes made
        /// since the last frame was drawn.
        /// </summary>
        public override void render(Graphics g)
        {
            base.render(g);
            this.IsAreaDirty = false;
        }

        public EditorObject GetObject(string name)
        {
            return this.objects.Get(name);
        }
        /// <summary>
        /// A new object replaces any object with the same name. If the replaced object was the
        /// current selection, the new one takes over the selection.
        /// </summary>
        private void AddObject(EditorObject obj)
        {
            var last = this.objects.RemoveByKey(obj.Name);
            this.objects.Add(obj.Name, obj);
            if (last != null && this.SelectedObject == last)
            {
                this.SelectedObject = obj;
                obj.Selected = true;
            }
        }
        /// <summary>
        /// Only objects that were actually selected produce a deselect response. The excluded
        /// object keeps its state, but SelectedObject is still cleared.
        /// </summary>
        public void DeselectAll(EditorObject exclude = null)
        {
            this.SelectedObject = null;
            foreach (EditorObject item in this.objects.Values)
            {
                if (item != exclude)
                {
                    if (item.Selected)
                    {
                        item.Selected = false;
                        RspOnObjectSelected rsp = new RspOnObjectSelected();
                        rsp.Name = item.Name;
                        rsp.Selected = false;
                        owner.SendToEditor(rsp);
                    }
                }
            }
        }
        /// <summary>
        /// SelectedObject is cleared only when it is this object, and a response is sent only if
        /// the object was selected.
        /// </summary>
        public void Deselect(EditorObject obj)
        {
            if (this.SelectedObject == obj)
            {
                this.SelectedObject = null;
            }
            if (obj.Selected)
            {
                obj.Selected = false;
                RspOnObjectSelected rsp = new RspOnObjectSelected();
                rsp.Name = obj.Name;
                rsp.Selected = false;
                owner.SendToEditor(rsp);
            }
        }
        /// <summary>
        /// Returns the first visible object under the point in table order, without changing the
        /// selection or notifying the editor.
        /// </summary>
        public EditorObject TryPickObject(float x, float y)
        {
            //全部显示还是只显示可以选中的对象
            bool isShowAll = EditorDisplayPanel.ShowAll;
            foreach (EditorObject item in this.objects.Values)
            {
                if (isShowAll || item.Pickable)
                {
                    if (item.touch(x, y))
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Like TryPickObject, but the hit is marked selected and reported. A miss deselects
        /// everything. SelectedObject is not set here.
        /// </summary>
        public EditorObject PickObject(float x, float y)
        {
            //全部显示还是只显示可以选中的对象
            bool isShowAll = EditorDisplayPanel.ShowAll;
            foreach (EditorObject item in this.objects.Values)
            {
                if (isShowAll || item.Pickable)
                {
                    if (item.touch(x, y))
                    {
                        item.Selected = true;
                        RspOnObjectSelected rsp = new RspOnObjectSelected();
                        rsp.Name = item.Name;
                        rsp.Selected = true;
                        owner.SendToEditor(rsp);
                        return item;
                    }
                }
            }
            DeselectAll();
            return null;
        }
        /// <summary>
        /// Name lookup requires Pickable, whatever the ShowAll setting. A missing or unpickable
        /// name deselects everything.
        /// </summary>
        public EditorObject PickObject(string name)
        {
            EditorObject object_ = GetObject(name);
            if (object_ != null && object_.Pickable)
            {
                object_.Selected = true;
                RspOnObjectSelected rsp = new RspOnObjectSelected();
                rsp.Name = object_.Name;
                rsp.Selected = true;
                owner.SendToEditor(rsp);
                return object_;
            }
            else
            {
                DeselectAll();
                return null;
            }
        }
    }
}
