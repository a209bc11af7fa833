/*
 * Shows a zone map in a picture box and lets the user edit it, while a toolstrip of filter toggles
 * limits what is shown and picked. Messages from the editor UI enter through OnMsgReceived, which
 * changes the EditorWorld, brush, mode or camera and then repaints. Mouse and key input in the
 * picture box pans, zooms, picks, drags and rotates objects, paints terrain and adds or links
 * points, and each result is reported back through the abstract SendToEditor. A MsgSetScene must
 * arrive before the other world messages, because only SetSceneData creates the world. The filter
 * flags are static, so all panels share them and they persist from one load to the next.
 */
using CommonAI.Zone.ZoneEditor.Plugin;
using CommonAI.Zone.ZoneEditor.Plugin.EditorToScene;
using CommonAI.Zone.ZoneEditor;
using CommonLang;
using CommonFroms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLang.Vector;
using CommonAI.Zone;

namespace GameEditorPlugin.Win32.Editor
{
    public abstract partial class EditorDisplayPanel : UserControl
    {
        /// <summary>
        /// Static filter flags shared by every panel; Load copies them into the buttons and every
        /// paint copies the buttons back into them.
        /// </summary>
        public static bool ShowUnit = false;
        public static bool ShowRegion = false;
        public static bool ShowItem = false;
        public static bool ShowPoint = false;
        public static bool ShowDecoration = false;
        public static bool ShowArea = false;
        /// <summary>
        /// True only when no filter flag is set, so turning every toggle off means "show
        /// everything"; setting only ShowUnit makes it false.
        /// </summary>
        public static bool ShowAll { get { return !(ShowUnit || ShowItem || ShowDecoration || ShowRegion || ShowPoint || ShowArea); } }

        #region 显示
        /// <summary>
        /// Null until the first MsgSetScene; the paint and mouse down/move/up handlers return early
        /// while it is null.
        /// </summary>
        private EditorWorld world;
        /// <summary>
        /// The filter buttons that btn_Show_Click treats as one group, so at most one of them stays
        /// checked.
        /// </summary>
        private ToolStripButton[] btns_ShowGroup;
        #endregion

        #region 交互
        /// <summary>
        /// Screen point of the right-button press that starts a pan; set only on right press and
        /// cleared on mouse up, so MouseMove pans only while it is non-null.
        /// </summary>
        private Vector2 pic_lastMouseDown;
        /// <summary>
        /// Last cursor position in screen pixels, used for the terrain preview and the coordinate
        /// readout; it stays null until the first mouse down or move.
        /// </summary>
        private Vector2 pic_lastMousePos;
        /// <summary>
        /// Camera position captured at the right-button press; every pan step is measured from it
        /// rather than accumulated.
        /// </summary>
        private Vector2 pic_lastCameraPos;
        /// <summary>
        /// Object grabbed by a plain left click in object mode; it follows a left drag until mouse
        /// up clears it.
        /// </summary>
        private EditorObject pic_lastPickObj;
        /// <summary>
        /// Grab offset in world units from the object's origin to the click point, which keeps the
        /// grabbed spot under the cursor. Clicking at (12,7) on an object at (10,5) stores (2,2),
        /// so dragging to (20,20) places the object at (18,18).
        /// </summary>
        private Vector2 pic_lastPickObjOffset = null;
        #endregion

        // 必须通过外部来启动窗体
        public EditorDisplayPanel()
        {
            // Must run first, because it creates the buttons that the next line collects.
            InitializeComponent();
            btns_ShowGroup = new ToolStripButton[]{ btn_ShowUnit, btn_ShowItem, btn_ShowDecoration, btn_ShowPoint, btn_ShowRegion, btn_ShowArea};
            // Key and wheel handlers are attached here; the designer code only wires paint and the
            // mouse button and move events.
            pictureBox1.KeyDown += PictureBox1_KeyDown;
            pictureBox1.KeyUp += PictureBox1_KeyUp;
            pictureBox1.MouseWheel += pictureBox1_MouseWheel;
        }

        /// <summary>
        /// Outbound channel to the editor; every rsp_ method and Load send their messages through
        /// it.
        /// </summary>
        public abstract void SendToEditor(object data);

        /// <summary>
        /// The first scene creates the world and fits the camera scale; later scenes only reset the
        /// terrain, so the camera and scale are kept.
        /// </summary>
        public void SetSceneData(MsgSetScene data)
        {
            try
            {
                if (world != null)
                {
                    world.ResetTerrain(data.Data);
                }
                else
                {
                    world = new EditorWorld(this, data.Data);
                    // Takes the larger of the two axis ratios, so the map covers the box on both
                    // axes and may be cropped on one. A 744x581 box with a 372x1162 world gives
                    // max(2, 0.5) = 2; the 1f factor forces float division.
                    float s = Math.Max(1f * pictureBox1.Width / world.Width, 1f * pictureBox1.Height / world.Height);
                    world.setCameraScale(s, s);
                }
            }
            catch (Exception x)
            {
                // If the world constructor throws, world stays null and the error is only shown to
                // the user.
                MessageBox.Show(x.Message);
            }
        }

        #region 绘图
        /// <summary>
        /// Announces the panel to the editor, then restores the shared filter flags into the
        /// buttons; each Checked change fires CheckedChanged and a repaint.
        /// </summary>
        private void Win32EditorPanel_Load(object sender, EventArgs e)
        {
            this.SendToEditor(new CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor.RspEditorState());

            this.btn_ShowUnit.Checked = EditorDisplayPanel.ShowUnit;
            this.btn_ShowItem.Checked = EditorDisplayPanel.ShowItem;
            this.btn_ShowDecoration.Checked = EditorDisplayPanel.ShowDecoration;
            this.btn_ShowRegion.Checked = EditorDisplayPanel.ShowRegion;
            this.btn_ShowPoint.Checked = EditorDisplayPanel.ShowPoint;
            this.btn_ShowArea.Checked = EditorDisplayPanel.ShowArea;
            this.refresh_Show();
        }

        #region 交互-ToolStrip
        /// <summary>
        /// Unchecks every other button in the group; the sender's own state is left to
        /// CheckOnClick, so clicking the active filter turns it off and falls back to ShowAll.
        /// </summary>
        private void btn_Show_Click(object sender, EventArgs e)
        {
            foreach (ToolStripButton btn in btns_ShowGroup)
            {
                if (sender != btn) btn.Checked = false;
            }
        }

        /// <summary>
        /// Only repaints; the paint handler's refresh_Show is what copies the button states into
        /// the static flags.
        /// </summary>
        private void btn_Show_CheckedChanged(object sender, EventArgs e)
        {
            this.pictureBox1.Refresh();
        }

        /// <summary>
        /// Syncs the static flags from the buttons and applies the filter to the current selection.
        /// </summary>
        private void refresh_Show()
        {
            EditorDisplayPanel.ShowUnit = btn_ShowUnit.Checked;
            EditorDisplayPanel.ShowItem = btn_ShowItem.Checked;
            EditorDisplayPanel.ShowDecoration = btn_ShowDecoration.Checked;
            EditorDisplayPanel.ShowRegion = btn_ShowRegion.Checked;
            EditorDisplayPanel.ShowPoint = btn_ShowPoint.Checked;
            EditorDisplayPanel.ShowArea = btn_ShowArea.Checked;

            // Runs on load and on every paint, before or after a scene exists. A selected object
            // that becomes unpickable under the active filter is dropped.
            if(world != null && world.SelectedObject != null && !EditorDisplayPanel.ShowAll && !world.SelectedObject.Pickable)
            {
                world.Deselect(world.SelectedObject);
            }
        }
        #endregion

        /// <summary>
        /// Dispatches on the message's runtime type. Only MsgSetScene creates the world; the other
        /// world branches call into it directly. The picture box is repainted after every message,
        /// including types it does not recognise.
        /// </summary>
        public virtual void OnMsgReceived(object data)
        {
            // 大概范围                             操作：
            if (data is MsgSetScene)                // ui->渲染,创建新地图
            {
                SetSceneData(data as MsgSetScene);
            }
            else if (data is MsgPutUnit)            // ui->渲染,放置单位
            {
                world.AddUnit(data as MsgPutUnit);
            }
            else if (data is MsgPutItem)           // ui->渲染,放置物品
            {
                world.AddItem(data as MsgPutItem);
            }
            else if (data is MsgPutPoint)           // ui->渲染,放置路点
            {
                world.AddPoint(data as MsgPutPoint);
            }
            else if (data is MsgPutRegion)          // ui->渲染,放置区域
            {
                world.AddRegion(data as MsgPutRegion);
            }
            else if (data is MsgPutDecoration)      // ui->渲染,放置装饰物
            {
                world.AddDecoration(data as MsgPutDecoration);
            }
            else if (data is MsgPutArea)            // ui->渲染,放置区域
            {
                world.AddArea(data as MsgPutArea);
            }
            else if (data is MsgRemoveObject)        // ui->渲染,销毁对象
            {
                world.RemoveObject(data as MsgRemoveObject);
            }
            else if (data is MsgRenameObject)        // ui->渲染,重命名对象
            {
                world.RenameObject(data as MsgRenameObject);
            }
            else if (data is MsgSelectObject)        // ui->渲染,选中对象
            {
                world.SelectObject(data as MsgSelectObject);
            }
            else if (data is MsgShowTerrain)         // ui->显示地图规格
            {
                // Only stored here; this class never reads it while drawing.
                this.ShowGrid = (data as MsgShowTerrain).Show;
            }
            else if (data is MsgLocateCamera)        // ui->机设置视角位置
            {
                var loc = (data as MsgLocateCamera);
                // The new position is echoed back so the editor also learns the visible area in
                // world units.
                world.setCamera(loc.X, loc.Y);
                rsp_CameraChanged();
            }
            else if (data is MsgSetTerrainBrush)     // ui->渲染笔刷
            {
                this.LastBrush = (data as MsgSetTerrainBrush);
                // A size of zero or less from the editor becomes 1, so the brush always covers at
                // least one cell.
                this.LastBrush.Size = Math.Max(1, LastBrush.Size);
            }
            else if(data is MsgSetEditorMode)        // ui->渲染模式
            {
                // The mode picks both the paint overlay and how mouse and key input are handled.
                this.LastMode = (data as MsgSetEditorMode);
            }

            pictureBox1.Refresh();
        }

        public bool ShowGrid { get; private set; }

        /// <summary>
        /// Defaults exist so that paint and input work before any brush or mode message arrives;
        /// PageUp and PageDown change LastBrush in place.
        /// </summary>
        internal MsgSetTerrainBrush LastBrush = new MsgSetTerrainBrush();
        internal MsgSetEditorMode LastMode = new MsgSetEditorMode();


        /// <summary>
        /// Reports the camera position together with the picture box size converted to world units,
        /// which describes the visible region.
        /// </summary>
        private void rsp_CameraChanged()
        {
            this.SendToEditor(new CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor.RspCameraChanged()
            {
                X = world.CameraX,
                Y = world.CameraY,
                W = world.screenToWorldSizeX(this.pictureBox1.Width),
                H = world.screenToWorldSizeY(this.pictureBox1.Height),
            });
        }

        /// <summary>
        /// Objects are identified to the editor by name only.
        /// </summary>
        private void rsp_ObjectPositionChanged(EditorObject u)
        {
            this.SendToEditor(new CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor.RspObjectPositionChanged() {
                Name = u.Name,
                x = u.X,
                y = u.Y
            });
        }

        private void rsp_RspObjectDirectionChanged(EditorObject u)
        {
            this.SendToEditor(new CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor.RspObjectDirectionChanged()
            {
                Name = u.Name,
                dir = u.Direction
            });
        }

        /// <summary>
        /// Sends the list returned by PopFillTerrainStack, and only when it has entries. It runs
        /// after each fill and again on mouse up.
        /// </summary>
        private void rsp_FillTerrain()
        {
            var list = this.world.PopFillTerrainStack();
            if(list.Count > 0)
            {
                this.SendToEditor(new CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor.RspZoneFlagBathChanged() { Flags = list });
            }
        }

        /// <summary>
        /// Sent after PageUp or PageDown so the editor's brush size stays in step with the panel.
        /// </summary>
        private void rsp_RspTerrainBrushChanged()
        {
            this.SendToEditor(new CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor.RspTerrainBrushChanged()
            {
                Size = LastBrush.Size
            });
        }

        /// <summary>
        /// refresh_Show runs before the null check, so the button states reach the flags even when
        /// there is no scene.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            refresh_Show();
            // Without a scene there is nothing to draw.
            if (world == null) return;

            // The window is reset from the current box size on every paint, so resizing takes
            // effect on the next repaint.
            world.setWindow(new RectangleF(0, 0, pictureBox1.Width, pictureBox1.Height));
            world.render(e.Graphics);

            if(LastMode.Mode == EditorMode.EM_TERRAIN_EDIT)
            {
                draw_mode_terrain(e);
            }
            else if(LastMode.Mode == EditorMode.EM_OBJECT_EDIT)
            {
                draw_mode_object(e);
            }
        }

        /// <summary>
        /// White marks a hint whose keys are currently held, grey an inactive one.
        /// </summary>
        Brush tip_brush_h = new SolidBrush(Color.White);
        Brush tip_brush_t = new SolidBrush(Color.FromArgb(255,160,160,160));

        /// <summary>
        /// Draws the brush outline at the live cursor (read from Control.MousePosition), then tints
        /// the cells a fill would touch at the last stored mouse position, then stacks the key
        /// hints upward from the bottom.
        /// </summary>
        private void draw_mode_terrain(PaintEventArgs e)
        {
            System.Drawing.Point p = pictureBox1.PointToClient(Control.MousePosition);
            using Pen pen1 = new Pen(Color.White);
            // Brush extent in pixels is Size cells times the cell size, converted to screen units;
            // Size 3 with CellW 16 gives 48 world units before conversion.
            float w = world.worldToScreenSizeX(LastBrush.Size * world.CellW);
            float h = world.worldToScreenSizeY(LastBrush.Size * world.CellH);

            if (LastBrush.Brush == MsgSetTerrainBrush.BrushType.Round)
            {
                // Subtracting half the extent centres the shape on the cursor.
                e.Graphics.DrawEllipse(
                    pen1,
                    p.X - w / 2,
                    p.Y - h / 2,
                    w,
                    h);
            }else if (LastBrush.Brush == MsgSetTerrainBrush.BrushType.Square)
            {
                e.Graphics.DrawRectangle(
                    pen1,
                    p.X - w / 2,
                    p.Y - h / 2,
                    w,
                    h);
            }

            if (pic_lastMousePos != null)
            {
                float wx = world.screenToWorldX(pic_lastMousePos.X);
                float wy = world.screenToWorldY(pic_lastMousePos.Y);

                float ww = world.CellW;
                float wh = world.CellH;

                // Alpha 32 gives a faint translucent white overlay.
                using var brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(32, System.Drawing.Color.White));
                // Rectangles are given in world units, cell index times cell size, inside
                // drawInWorldSpace.
                world.drawInWorldSpace(e.Graphics, (g, bounds) => {
                    if (LastBrush.Brush == MsgSetTerrainBrush.BrushType.Round)
                    {
                        // Round passes Size in cells and Square passes an extent in world units,
                        // the same arguments mouse_fill_terrain uses, so the preview matches the
                        // actual fill.
                        world.ForEachTerrainRound(wx, wy, LastBrush.Size, (t, ix, iy) => {
                            g.FillRectangle(brush, ix * ww, iy * wh, ww, wh);
                        });
                    }
                    else if (LastBrush.Brush == MsgSetTerrainBrush.BrushType.Square)
                    {
                        world.ForEachTerrainRectangle(wx, wy, LastBrush.Size * world.CellW, LastBrush.Size * world.CellH, (t, ix, iy) => {
                            g.FillRectangle(brush, ix * ww, iy * wh, ww, wh);
                        });
                    }
                });
            }

            // Starts at the bottom pixel row; each DrawStringLeftBottom call moves ty up by one
            // line.
            float ty = this.pictureBox1.Height - 1;
            DrawStringLeftBottom(e.Graphics, "Page Up 扩大笔刷", true, ref ty);
            DrawStringLeftBottom(e.Graphics, "Page Down 缩小笔刷",true, ref ty);
            // Shows as active only while Shift is held, matching the erase rule in
            // mouse_fill_terrain.
            DrawStringLeftBottom(e.Graphics, "按住 Shift 抹去地块", CommonFroms.Keyboard.IsShiftDown, ref ty);
        }

        /// <summary>
        /// Shows the cursor's world coordinates at the top left, plus hints for the selected object
        /// and, when the point filter is on, for point editing.
        /// </summary>
        private void draw_mode_object(PaintEventArgs e)
        {
            if (pic_lastMousePos != null)
            {
                float wx = world.screenToWorldX(pic_lastMousePos.X);
                float wy = world.screenToWorldY(pic_lastMousePos.Y);
                // "#0.0" rounds to one decimal, so 3.456 shows as 3.5 and 0.04 as 0.0.
                e.Graphics.DrawString(string.Format("Mouse=({0} , {1})", wx.ToString("#0.0"), wy.ToString("#0.0")),
                    this.Font, this.tip_brush_h, 0, 1);
            }

            float ty = this.pictureBox1.Height - 1;
            if (world.SelectedObject != null)
            {
                DrawStringLeftBottom(e.Graphics, "按住 Shift 调整坐标", Keyboard.IsShiftDown, ref ty);
                if (world.SelectedObject.IsDirectionality) DrawStringLeftBottom(e.Graphics, "按住 Ctrl 调整角度", Keyboard.IsCtrlDown, ref ty);
            }
            if (EditorDisplayPanel.ShowPoint)
            {
                // These three hints mirror the left-click branches in MouseDown: Ctrl adds,
                // Ctrl+Alt adds and links, and Alt toggles a link.
                DrawStringLeftBottom(e.Graphics, "按住 Ctrl 点击添加路点", Keyboard.IsCtrlDown & !Keyboard.IsAltDown, ref ty);
                DrawStringLeftBottom(e.Graphics, "按住 Ctrl+Alt 点击添加并连接路点", Keyboard.IsCtrlDown & Keyboard.IsAltDown, ref ty);
                DrawStringLeftBottom(e.Graphics, "按住 Alt 点击链接/解开路点", !Keyboard.IsCtrlDown & Keyboard.IsAltDown, ref ty);
            }
        }

        /// <summary>
        /// Draws the text with its bottom edge at sy, then moves sy up by the text height plus 1.
        /// With sy at 580 and a height of 15, the text is drawn at y 565 and sy becomes 564.
        /// </summary>
        private void DrawStringLeftBottom(Graphics g, string text, bool enable,ref float sy)
        {
            var size = g.MeasureString(text, this.Font);
            g.DrawString(text, this.Font, enable ? this.tip_brush_h : this.tip_brush_t,
                0, sy - size.Height);
            sy -= (size.Height + 1);
        }
        #endregion

        #region 交互
        /// <summary>
        /// The repaint refreshes the hint highlighting as modifiers change; keys change anything
        /// only in terrain mode.
        /// </summary>
        private void PictureBox1_KeyDown(object sender, KeyEventArgs e)
        {
            this.pictureBox1.Focus();
            this.pictureBox1.Refresh();

            // 只响应显示
            if (LastMode.Mode == EditorMode.EM_TERRAIN_EDIT)
            {
                key_down_mode_terrain(e);
            }
        }

        /// <summary>
        /// PageUp and PageDown step the brush by one cell. At size 1, PageDown gives 0, which is
        /// clamped back to 1, and the size is still reported.
        /// </summary>
        private void key_down_mode_terrain(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.PageUp)
            {
                LastBrush.Size ++;
                LastBrush.Size = Math.Max(1, LastBrush.Size);
                rsp_RspTerrainBrushChanged();
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                LastBrush.Size--;
                LastBrush.Size = Math.Max(1, LastBrush.Size);
                rsp_RspTerrainBrushChanged();
            }
        }

        /// <summary>
        /// Repaints so hints drop their highlight when a modifier is released.
        /// </summary>
        private void PictureBox1_KeyUp(object sender, KeyEventArgs e)
        {
            this.pictureBox1.Focus();
            this.pictureBox1.Refresh();
        }

        /// <summary>
        /// Focusing the picture box lets it receive the key events wired in the constructor. A
        /// right press records the pan anchor; a left press either picks or edits points in object
        /// mode, or paints in terrain mode.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            this.pictureBox1.Focus();
            // Without a scene there is nothing to pick, paint or pan.
            if (world == null) return;
            pic_lastMousePos = new Vector2(e.X, e.Y);

            if (e.Button == MouseButtons.Right)
            {
                pic_lastMouseDown = new Vector2(e.X, e.Y);
                pic_lastCameraPos = new Vector2(world.CameraX, world.CameraY);
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (LastMode.Mode == EditorMode.EM_OBJECT_EDIT)
                {
                    float wx = world.screenToWorldX(e.X);
                    float wy = world.screenToWorldY(e.Y);

                    // 添加/链接 路点
                    if (ShowPoint && Keyboard.IsCtrlDown & Keyboard.IsAltDown)
                    {
                        do_add_and_link_point(wx, wy);
                    }
                    // 添加 路点
                    else if (ShowPoint && Keyboard.IsCtrlDown)
                    {
                        do_add_point(wx, wy);
                    }
                    // 链接 路点
                    else if (ShowPoint && Keyboard.IsAltDown)
                    {
                        do_link_point(wx, wy);
                    }
                    // 选中 物体
                    else
                    {
                        // Clicking empty space yields null, and nothing is dragged.
                        pic_lastPickObj = world.PickObject(wx, wy);
                        if (pic_lastPickObj != null)
                        {
                            // 记录拾取坐标的偏移
                            pic_lastPickObjOffset = new Vector2(wx - pic_lastPickObj.X, wy - pic_lastPickObj.Y);
                        }
                    }
                }
                else if (LastMode.Mode == EditorMode.EM_TERRAIN_EDIT)
                {
                    // Paints once on press; MouseMove keeps painting while the left button stays
                    // down.
                    mouse_fill_terrain(e);
                }
            }

            pictureBox1.Refresh();
        }

        #region 拖拽调整路点坐标
        /// <summary>
        /// Records the position even without a scene, for the previews. A right drag pans, a left
        /// drag moves the grabbed object or paints, and moving with no button lets Ctrl rotate or
        /// Shift move the selected object.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            pic_lastMousePos = new Vector2(e.X, e.Y);
            if (world == null) return;

            if (e.Button == MouseButtons.Right)
            {
                // The camera is set to its value at the press plus the screen delta from the press
                // to the cursor, converted to world size. The delta is press minus current, so
                // dragging 50 pixels right moves the camera toward negative X by that converted
                // amount.
                if (pic_lastMouseDown != null)
                {
                    // 两点一线
                    var mc_x = pic_lastCameraPos.X + world.screenToWorldSizeX(pic_lastMouseDown.X - e.X);
                    var mc_y = pic_lastCameraPos.Y + world.screenToWorldSizeY(pic_lastMouseDown.Y - e.Y);

                    world.setCamera(mc_x, mc_y);
                    rsp_CameraChanged();
                }
            }
            else if(e.Button == MouseButtons.Left)
            {
                if (LastMode.Mode == EditorMode.EM_OBJECT_EDIT)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        if (pic_lastPickObj != null)
                        {
                            float wx = world.screenToWorldX(e.X);
                            float wy = world.screenToWorldY(e.Y);

                            // Subtracting the grab offset keeps the object's position relative to
                            // the cursor fixed throughout the drag.
                            pic_lastPickObj.SetPos(wx - pic_lastPickObjOffset.X, wy - pic_lastPickObjOffset.Y);
                            rsp_ObjectPositionChanged(pic_lastPickObj);
                        }
                    }
                }
                else if (LastMode.Mode == EditorMode.EM_TERRAIN_EDIT)
                {
                    // Each move paints and reports its own batch through rsp_FillTerrain.
                    mouse_fill_terrain(e);
                }
            }
            else
            {
                if (LastMode.Mode == EditorMode.EM_OBJECT_EDIT)
                {
                    // Ctrl takes precedence over Shift when both are held. Either one acts on
                    // whatever object is selected, with no button pressed.
                    if (CommonFroms.Keyboard.IsCtrlDown)
                    {
                        // 调整物体朝向
                        var obj = world.SelectedObject;
                        if(obj != null)
                        {
                            float wx = world.screenToWorldX(e.X);
                            float wy = world.screenToWorldY(e.Y);

                            // Points the object toward the cursor, using the angle getDegree
                            // returns for the world-space vector from the object to the cursor.
                            obj.Direction = MathVector.getDegree(wx - obj.X, wy - obj.Y);
                            rsp_RspObjectDirectionChanged(obj);
                        }
                    }
                    else if(CommonFroms.Keyboard.IsShiftDown)
                    {
                            // 移动物体坐标
                            var obj = world.SelectedObject;
                            if(obj != null)
                            {
                                float wx = world.screenToWorldX(e.X);
                                float wy = world.screenToWorldY(e.Y);

                                // Unlike a left drag, this puts the object's origin exactly at the
                                // cursor, with no grab offset.
                                obj.SetPos(wx, wy);
                                rsp_ObjectPositionChanged(obj);
                            }
                    }
                }
            }

            pictureBox1.Refresh();
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            // Clearing pic_lastMouseDown stops panning, because MouseMove checks it.
            // pic_lastMousePos is kept so the previews stay put.
            pic_lastMouseDown = null;
            pic_lastCameraPos = null;
            // Clearing the grabbed object ends the drag, so a later left drag without a new pick
            // moves nothing.
            pic_lastPickObj = null;
            pic_lastPickObjOffset = null;

            // 响应stack
            if (world == null) return;
            // Sends any fill entries still pending when the stroke ends.
            rsp_FillTerrain();
            pictureBox1.Refresh();
        }
        #endregion

        /// <summary>
        /// Each wheel step multiplies or divides the scale by 1.1, so 2 becomes 2.2 or about 1.818.
        /// Any exception, such as one raised before a scene exists, is only written to the console.
        /// </summary>
        private void pictureBox1_MouseWheel(object sender, MouseEventArgs e)
        {
            try {
                int dir = CMath.getDirect(e.Delta);
                if (dir > 0)
                {
                    float t = world.getCameraScale() * 1.1f;
                    world.setCameraScale(t, t);

                    rsp_CameraChanged();
                }
                else if (dir < 0)
                {
                    float t = world.getCameraScale() / 1.1f;
                    world.setCameraScale(t, t);

                    rsp_CameraChanged();
                }
            }catch(Exception x)
            {
                Console.WriteLine(x.Message);
            }
            pictureBox1.Refresh();
        }

        /// <summary>
        /// Asks the subclass to create a PointData at the click position, then selects the new
        /// point by name.
        /// </summary>
        private void do_add_point(float wx,float wy)
        {
            var point = this.CallAddObjectData<PointData>(t => { t.X = wx; t.Y = wy; });
            if (point != null)
            {
                this.world.PickObject(point.Name);
            }
        }

        /// <summary>
        /// Works only when a point is selected. Clicking another object toggles its name in the
        /// selected point's NextNames, adding it if absent and removing it if present; linking a
        /// point to itself is skipped. The target is then selected, so repeated Alt-clicks walk
        /// along a chain.
        /// </summary>
        private void do_link_point(float wx, float wy)
        {
            if (world.SelectedObject is EditorPoint)
            {
                var next = world.TryPickObject(wx, wy);
                if (next != null)
                {
                    this.CallResetObjectData<PointData>(world.SelectedObject.Name, p => {
                        if (next.Name != p.Name)
                        {
                            if (p.NextNames.Contains(next.Name)) p.NextNames.Remove(next.Name);
                            else p.NextNames.Add(next.Name);
                        }
                    });
                    world.PickObject(next.Name);
                }
            }
        }

        /// <summary>
        /// The selection is read before the add because PickObject changes it. If that object was a
        /// point, the new point is appended to its links, and the new point becomes the selection
        /// so repeated clicks build a chain.
        /// </summary>
        private void do_add_and_link_point(float wx, float wy)
        {
            var prev = world.SelectedObject;
            var add = this.CallAddObjectData<PointData>(t => { t.X = wx; t.Y = wy; });
            if (add != null)
            {
                if (prev is EditorPoint)
                {
                    this.CallResetObjectData<PointData>(prev.Name,
                        p => p.NextNames.Add(add.Name));
                }
                world.PickObject(add.Name);    
            }

        }

        /// <summary>
        /// The subclass creates an object of type T and lets the callback fill it in; callers treat
        /// a null result as nothing added.
        /// </summary>
        protected abstract T CallAddObjectData<T>(Action<T> callback) where T : SceneObjectData;

        /// <summary>
        /// The subclass looks up the named object's data of type T and passes it to the callback
        /// for editing.
        /// </summary>
        protected abstract T CallResetObjectData<T>(string name,Action<T> callback) where T : SceneObjectData;

        /// <summary>
        /// 操作：填充
        /// </summary>
        private void mouse_fill_terrain(MouseEventArgs e)
        {
            // LastBrush进行笔刷操作

            int argb = LastBrush.ARGB;
            // Shift paints the value 0, which the terrain hint describes as erasing.
            if (CommonFroms.Keyboard.IsShiftDown)
            {
                argb = 0;
            }

            float wx = world.screenToWorldX(e.X);
            float wy = world.screenToWorldY(e.Y);

            if (LastBrush.Brush == MsgSetTerrainBrush.BrushType.Round)
            {
                // Round takes the size in cells and Square takes an extent in world units, Size
                // times the cell size on each axis.
                world.FillTerrainRound(wx, wy, LastBrush.Size, argb);
            }
            else if (LastBrush.Brush == MsgSetTerrainBrush.BrushType.Square)
            {
                world.FillTerrainRectangle(wx, wy, LastBrush.Size * world.CellW, LastBrush.Size * world.CellH, argb);
            }

            // Changed cells are reported on every press and move, not only when the stroke ends.
            rsp_FillTerrain();

        }
        #endregion
    }
}
