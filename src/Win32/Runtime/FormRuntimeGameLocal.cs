/*
 * Hosts a local, playable run of one scene: on load it reads every template from the data
 * directory, builds a RuntimeGameLocal (with an optional replay recorder) and starts a timer whose
 * ticks repaint the picture box. Each paint advances the simulation by the clamped elapsed time
 * times the speed factor, moves the camera onto the actor unless free view is on, renders, and
 * refreshes the pick cursor. Mouse and key handlers turn the cached world-space cursor position
 * and the current selection into unit commands for the client actor. Toolbar and menu items flip
 * pause, single step, speed, sync mode, guard and auto-aim flags, or feed quest events into the
 * zone's quest adapter. The world is created only in Load, so every handler that touches it runs
 * after that point or checks for null.
 */
using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GameEditorPlugin.Win32.BattleClient;
using CommonAI.ZoneClient.Agent;
using CommonFroms.Utils;
using System.IO;
using CommonAIClient.Client;
using CommonLang.Vector;
using CommonAI.ZoneClient;
using CommonAI.Zone.Replay;
using CommonAI.Zone.Helper;
using CommonLang;
using GameEditorPlugin.Win32;
using CommonAI.Zone.Instance;
using CommonFroms.G2D;
using CommonFroms.G2D.DataGrid;

namespace GameEditorPlugin.Win32.Runtime
{
    public class FormRuntimeGameLocal : Form
    {
        private readonly DirectoryInfo dataDir;
        private int sceneID;
        /// <summary>
        /// One-shot request from the step button; the next timer tick lets the world run for one
        /// tick even while play is unchecked, then clears it.
        /// </summary>
        private bool step1 = false;
        private RuntimeGameLocal world;
        /// <summary>
        /// When true, Load attaches a BattleRecorder that writes a .rec file beside the data
        /// directory.
        /// </summary>
        private bool recorder;
        private int actorTemplateID;
        private ConsoleOutput console;
        /// <summary>
        /// Clock value of the previous paint; the next paint measures its elapsed time from it, and
        /// it starts at zero so the first delta is large and gets clamped.
        /// </summary>
        private long lastUpdateTimeMS;
        /// <summary>
        /// World-space cursor position, refreshed on mouse down and move; skill and item commands
        /// aim here when nothing is selected.
        /// </summary>
        private float mouseX;
        private float mouseY;
        /// <summary>
        /// Screen point and camera position at the last mouse down; they anchor right-drag panning
        /// and are cleared on mouse up.
        /// </summary>
        private Vector2 pic_lastMouseDown;
        private Vector2 pic_lastCameraPos;
        private Timer timer2;
        private ToolStripButton btn_Play;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btn_AutoAttack;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btn_Step;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton btn_SkipClientEvent;
        private ToolStripDropDownButton btnTurbo;
        private ToolStripMenuItem btn_1X;
        private ToolStripMenuItem btn_2X;
        private ToolStripMenuItem btn_3X;
        private ToolStripMenuItem btn_4X;
        private ToolStripMenuItem btn_5X;
        private ToolStripMenuItem btn_10X;
        private ToolStripMenuItem btn_TurboX;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton btnHelp;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripDropDownButton toolStripDropDownButton2;
        private ToolStripMenuItem btn_IsAutoFocusTarget;
        private ToolStripMenuItem btn_0_1X;
        private ToolStripMenuItem btn_0_5X;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripSeparator toolStripMenuItem2;
        /// <summary>
        /// Speed factor passed to every world update; the menu items set it to values from 0.1 to
        /// 10, or to a custom typed number.
        /// </summary>
        private float TurboX = 1;
        private IContainer components = null;
        private SplitContainer splitContainer1;
        private G2DPropertyGrid propertyGrid_selected;
        private ToolStrip toolStripStatus;
        private ToolStripLabel lbl_selected;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripMenuItem btn_CleanBuff;
        private ToolStripMenuItem pickUnitToolStripMenuItem;
        public ToolStripDropDownButton drop_SyncMode;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem chkNoRender;
        private ToolStripMenuItem gCToolStripMenuItem;
        private ToolStripMenuItem 模拟任务ToolStripMenuItem;
        private ToolStripMenuItem btn_QuestAcceptR2B;
        private ToolStripMenuItem btn_QuestDropR2B;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem btn_QuestStatusChangeR2B;
        private ToolStripMenuItem btn_QuestCommitR2B;
        protected ToolStrip toolStripActorSkills;
        protected ToolStrip toolStripTop;
        protected PictureBox pictureBox1;
        protected StatusStrip statusStripBottom;

        public EditorScene Zone
        {
            get
            {
                return world.Battle.Zone;
            }
        }
        public RuntimeGameLocal Battle { get { return this.world; } }

        public PointF MousePos
        {
            get
            {
                return new PointF(this.mouseX, this.mouseY);
            }
        }

        /// <summary>
        /// When true, the camera stops following the actor and right-drag panning works even while
        /// an actor exists.
        /// </summary>
        public bool IsFreeView { get; set; }

        /// <summary>
        /// Null whenever the property grid holds nothing or holds an object that is not a
        /// ZoneObject.
        /// </summary>
        protected ZoneObject SelectedZoneObject
        {
            get
            {
                return propertyGrid_selected.SelectedObject as ZoneObject;
            }
        }

        /// <summary>
        /// Builds the form with no data directory; the later constructor then returns right after
        /// InitializeComponent, and Load, Shown and FormClosed all return at once.
        /// </summary>
        public FormRuntimeGameLocal()
            : this(null, 0, false)
        {
            

        }
        /// <summary>
        /// Stores the scene settings and builds the controls; the console, the recorder flag, and
        /// the wheel, key and dispose hooks are set up only when a data directory is given.
        /// </summary>
        public FormRuntimeGameLocal(DirectoryInfo data_dir, int sceneID, bool recorder = false, int actorTemplateID = 0) 
        {
            this.actorTemplateID = actorTemplateID;
            this.dataDir = data_dir;
            this.sceneID = sceneID;
			
			this.IsFreeView = false;
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
            if (this.dataDir == null) return;
            this.console = new ConsoleOutput("Output");
            this.recorder = recorder;

			this.pictureBox1.MouseWheel+= this.pictureBox1_MouseWheel;
			this.pictureBox1.KeyDown+= this.pictureBox1_KeyDown;
			
			
			// Hooks disposal so the world is released with the form, whatever closed it.
			this.Disposed+=this.FormRuntimeGameLocal_Disposed;
        }

        /// <summary>
        /// Disposes the world if Load created it; a failure is shown in a message box instead of
        /// propagating out of disposal.
        /// </summary>
        private void FormRuntimeGameLocal_Disposed(object sender, EventArgs e)
        {
            if (this.world != null)
            {
                try
                {
                    world.Dispose();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
                }

            }
        }
        /// <summary>
        /// Creates the whole runtime: templates, optional recorder, the world, its layer hooks, the
        /// sync-mode menu and the update timer. Any failure is caught and shown, leaving world null
        /// and the timer stopped.
        /// </summary>
        private void FormRuntimeGameLocal_Load(object sender, EventArgs e)
        {
            if (this.dataDir == null) return;
            try
            {
                 
                EditorTemplates data_gamecfg;

                data_gamecfg = new EditorTemplates(this.dataDir.FullName, TemplateManager.MessageCodec, false);
                // Templates must be fully loaded before the recorder and the world read them
                // below.
                data_gamecfg.LoadAllTemplates(false, true);

                BattleRecorder zoneRec = null;
                if (this.recorder)
                {
                    // The name is built from the scene ID and the current time, so each recording
                    // session gets its own file.
                    string fileName = string.Format("scene_{0}_{1}.rec", this.sceneID, CUtils.FormatTime(DateTime.Now, "YYMMDD_hhmmss"));
                    
                    zoneRec = new BattleRecorder(data_gamecfg.Templates, this.sceneID, fileName);
                    // CreateNew throws if a file of that name already exists; the outer catch then
                    // shows the error and no world is built.
                    FileStream fos = new FileStream(this.dataDir.Parent.FullName+"\\"+ zoneRec.Name, FileMode.CreateNew, FileAccess.Write);
                    zoneRec.SetOut(fos);
                    // The recording stream lives as long as the form; on disposal it is flushed
                    // and closed, and errors from close or dispose are ignored.
                    this.Disposed += (object sender2, EventArgs e2) =>
                    {
                        try
                        {
                            fos.Flush();
                            fos.Close();
                        }
                        catch (Exception)
                        {
                        }
						try{fos.Dispose();}catch(Exception){}
                    };
                }

				world = new RuntimeGameLocal(data_gamecfg, sceneID, zoneRec, actorTemplateID);
                world.GenShowItems(this.toolStripDropDownButton1);
                // Subscribing before any frame runs lets the first layer init set the camera scale
                // and each new actor get its toolbar state and skill bar.
                world.Layer.LayerInit += this.Layer_LayerInit;
                world.Layer.ActorAdded += this.Layer_ActorAdded;
                // One checkable button per SyncMode value, tagged with that value; the one
                // matching the layer's current mode starts checked.
                foreach (SyncMode sm in Enum.GetValues(typeof(SyncMode))) 
                {
                    ToolStripButton btn = new ToolStripButton(sm.ToString());
                    btn.Tag = sm;
                    btn.Click += this.item_SyncMode_Click;
                    btn.CheckOnClick = true;
                    this.drop_SyncMode.DropDownItems.Add(btn);
                    if (world.Layer.ActorSyncMode == sm) 
                    {
                        btn.Checked = true;
                    }

                }

                // Input messages on the picture box are routed into the world; FormClosed undoes
                // this binding.
                this.world.BindMessageFilter(this.pictureBox1);

                this.OnBattleCreated(this.world);
                // The tick interval comes from the configured frame rate, e.g. 30 FPS gives
                // (int)(1000/30) = 33 ms, replacing the 30 ms set in InitializeComponent.
                this.timer2.Interval = (int)(1000f/this.world.Templates.Templates.CFG.SYSTEM_FPS);
                timer2.Enabled = true;
                timer2.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Docks the output console to this form once it is on screen.
        /// </summary>
        private void FormRuntimeGameLocal_Shown(object sender, EventArgs e)
        {
            if (this.dataDir == null) return;
            this.console.DockTo = this;
            this.console.Show();

            
        }

        /// <summary>
        /// Closes the console and removes the message filter that Load bound; the world itself is
        /// released later in the Disposed handler.
        /// </summary>
        private void FormRuntimeGameLocal_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.dataDir == null) return;
            this.console.Close();
            if (this.world != null) 
            {
				this.world.UnbindMessageFilter();
            }
        }

        /// <summary>
        /// Extension point called once, right after the world is built and wired and before the
        /// timer starts.
        /// </summary>
        protected virtual void OnBattleCreated(RuntimeGameLocal battle) 
        {
        }
        /// <summary>
        /// Fits the scene to the picture box by taking the larger of its width and height ratios
        /// and using it on both axes, so the aspect ratio is kept.
        /// </summary>
        protected virtual void Layer_LayerInit(ZoneLayer layer)
        {
            float cameraScale = Math.Max(this.pictureBox1.Width / this.world.Width, this.pictureBox1.Height / this.world.Height);
            this.world.setCameraScale(cameraScale, cameraScale);
        }
        /// <summary>
        /// A newly added actor takes the current auto-aim and guard toggles, gets its skill bar
        /// built, and rebuilds it whenever its skills change.
        /// </summary>
        protected virtual void Layer_ActorAdded(ZoneLayer layer, ZoneActor actor)
        {
            actor.IsSkillAutoFocusTarget = this.btn_IsAutoFocusTarget.Checked;
            actor.SendUnitGuard(this.btn_AutoAttack.Checked);
            resetSkills(actor);
            actor.OnSkillChanged += this.Actor_OnSkillChanged;
        }

        protected virtual void Actor_OnSkillChanged(ZoneUnit.SkillOption op, ZoneUnit unit, int baseSkillID, params int[] skills)
        {
            resetSkills(unit as ZoneActor);
        }

        /// <summary>
        /// Rebuilds the skill bar from the actor's current skill list: buttons are numbered from 1
        /// in list order, and the tooltip and tag hold the skill.
        /// </summary>
        protected virtual void resetSkills(ZoneActor actor)
        {
            this.toolStripActorSkills.Items.Clear();
            int i = 1;
            // The pooled list is returned to its pool when the using block ends, so it must not be
            // kept past this method.
            using (ListObjectPool<ZoneUnit.SkillState>.AutoReleaseList skillList = ListObjectPool<ZoneUnit.SkillState>.AllocAutoRelease())
            {
                actor.GetSkillStatus(skillList);
                foreach (ZoneUnit.SkillState skill in skillList)
                {
                    ToolStripButton btn = new ToolStripButton(i.ToString());
                    btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    btn.ToolTipText = skill.Data.ToString();
                    btn.Tag = skill;
                    btn.BackColor = Color.Black;
                    btn.ForeColor = Color.White;
                    // Each click aims the skill at the selected object if one is set, otherwise at
                    // the last world-space cursor position.
                    btn.Click+= (object o, EventArgs e) =>
                    {
                        if (this.SelectedZoneObject != null)
                        {
                            actor.SendUnitLaunchSkill(skill.Data.ID, this.SelectedZoneObject.ObjectID);
                        }
                        else 
                        {
                            actor.SendUnitLaunchSkill(skill.Data.ID, mouseX, mouseY);
                        }
                    };
                    this.toolStripActorSkills.Items.Add(btn);
                    i++;
                }
            }
        }

        /// <summary>
        /// Keeps the property grid and the selection label in step; a null object clears both.
        /// </summary>
        protected virtual void setSelectedObject(ZoneObject obj) 
        {
            this.propertyGrid_selected.SelectedObject = obj;
            if (obj != null)
            {
                this.lbl_selected.Text = obj.Name;
            }
            else 
            {
                this.lbl_selected.Text = "";
            }
        }

        /// <summary>
        /// Repaints first, which runs the world update inside the paint handler, and only then sets
        /// Pause, so the Pause chosen here is the one in effect during the next tick's paint.
        /// </summary>
        protected virtual void timerUpdate_Tick(object sender, EventArgs e)
        {
            this.pictureBox1.Refresh();
            this.btnTurbo.Text = "加速x"+TurboX.ToString();
            // A hidden or minimized form always pauses the world, and a pending step is kept until
            // the form is visible again.
            if (!this.Visible || this.WindowState == FormWindowState.Minimized)
            {
                this.world.Pause = true;
            }
            else
            {
                // Runs while play is checked; with play off, a pending step clears Pause for
                // exactly one tick, e.g. step pressed → next tick sets Pause false → the tick
                // after paints once and sets Pause true again.
                this.world.Pause = !this.btn_Play.Checked && !this.step1;
                this.step1 = false;
            }

        }

        /// <summary>
        /// Focuses the picture box so it receives key events, converts the click to world space,
        /// saves the drag anchors, then issues a command by button and modifier.
        /// </summary>
        protected virtual void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            this.pictureBox1.Focus();
            try
            {
                this.pic_lastMouseDown = new Vector2(e.Location.X, e.Location.Y);
                if (this.world != null)
                {
                    this.mouseX = this.world.screenToWorldX(e.X);
                    this.mouseY = this.world.screenToWorldY(e.Y);
                    this.pic_lastCameraPos = new Vector2(this.world.CameraX,this.world.CameraY);
                    if (e.Button == System.Windows.Forms.MouseButtons.Left)
                    {
                        // Shift + left click is a normal attack on the ground point, with no
                        // selection change.
                        if (CommonFroms.Keyboard.IsShiftDown)
                        {
                            if (this.world.Client.Actor != null)
                                this.world.Client.Actor.SendUnitLaunchNormalAttack(this.mouseX, this.mouseY);
                        }
                        else
                        {
                            // Nothing is sent while the actor is null, but the clicked object
                            // still becomes the selection.
                            DisplayLayerObject pickObj = this.world.PickObject(this.mouseX, this.mouseY);
                            ZoneItem nearItem = pictureBox1_CheckPickItem();
                            // A pickable item under the cursor beats any other object at that
                            // point.
                            if (nearItem != null)
                            {
                                if (this.world.Client.Actor != null)
                                {
                                    this.world.Client.Actor.SendUnitPickObject(nearItem.ObjectID);
                                }
                                this.setSelectedObject(nearItem);
                            }
                            else if (pickObj is DisplayGameUnit)
                            {
                                if (this.world.Client.Actor != null)
                                {
                                    DisplayGameUnit u = pickObj as DisplayGameUnit;
                                    // A unit of another force becomes the focus target; a unit of
                                    // the actor's own force is sent as a pick instead.
                                    if (u.Data.Force != this.world.Client.Actor.Force)
                                    {
                                        this.world.Client.Actor.SendUnitFocuseTarget(pickObj.ObjectID);
                                    }
                                    else
                                    {
                                        this.world.Client.Actor.SendUnitPickObject(pickObj.ObjectID);
                                    }
                                }
                                this.setSelectedObject((pickObj as DisplayGameUnit).Data);
                            }
                            else if (pickObj is DisplayGameItem)
                            {
                                if (this.world.Client.Actor != null)
                                {
                                    this.world.Client.Actor.SendUnitPickObject(pickObj.ObjectID);
                                }
                                this.setSelectedObject((pickObj as DisplayGameItem).Data);
                            }
                            else if (pickObj is DisplayGameSpell)
                            {
                                this.setSelectedObject((pickObj as DisplayGameSpell).Data);
                            }
                            else
                            {
                                this.setSelectedObject(null);
                            }
                        }


                    }else if (e.Button == MouseButtons.Right)
                    {
                        if (this.world.Client.Actor != null)
                        {
							// With A held, a guarding actor attack-moves with the flag set;
							// otherwise a move agent is added with the sentinel status and a
							// tolerance of a tenth of a cell.
							if(CommonFroms.Keyboard.GetKeyState(System.Windows.Forms.Keys.A))
							{
								if(this.world.Client.Actor.IsGuard)
								{
									this.world.Client.Actor.SendUnitAttackMoveTo(this.mouseX, this.mouseY,true);
								}
								else
								{
									this.world.Client.Actor.AddAgent(new ActorMoveAgent(this.mouseX, this.mouseY, this.world.CellW/10, UnitActionStatus.哨兵, true));
								}
								
							}else 
							if(this.world.Client.Actor.IsGuard)
							{
								this.world.Client.Actor.SendUnitAttackMoveTo(this.mouseX, this.mouseY,false);
							}
							else
							{
								// Without A, the actor moves along the offset from itself to the
								// cursor, e.g. actor at (10,10) and click at (13,14) gives an axis
								// of (3,4).
								this.world.Client.Actor.SendUnitAxis(mouseX -  this.world.Client.Actor.X, mouseY -  this.world.Client.Actor.Y, false);	
							}
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Keeps the cursor position current, pans the camera on right drag when there is no actor
        /// or free view is on, and steers the actor when there is one.
        /// </summary>
        protected virtual void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.world != null)
                {
                    this.mouseX = this.world.screenToWorldX(e.X);
                    this.mouseY = this.world.screenToWorldY(e.Y);


                    if ((this.world.Client.Actor == null || this.IsFreeView))
                    {
                        if (e.Button == System.Windows.Forms.MouseButtons.Right)
                        {
                            if (this.pic_lastMouseDown != null)
                            {
                                // The camera moves by the drag distance turned to world units,
                                // opposite to the mouse, e.g. dragging 100 px left from the anchor
                                // moves the camera 100 px' worth to the right so the scene follows
                                // the cursor.
                                float xx = pic_lastCameraPos.X + this.world.screenToWorldSizeX(this.pic_lastMouseDown.X - e.X);
                                float yy = pic_lastCameraPos.Y + this.world.screenToWorldSizeY(this.pic_lastMouseDown.Y - e.Y);
                                this.world.setCamera(xx, yy);
                            }
                        }
                    }

                    if (this.world.Client.Actor != null)
                    {
                        if (CommonFroms.Keyboard.IsShiftDown)
                        {
                            // Holding Shift turns the actor to face the cursor on every move.
                            this.world.Client.Actor.SendUnitFaceTo(mouseX, mouseY);
                        }
                        if (e.Button == System.Windows.Forms.MouseButtons.Left)
                        {
                        }
                        else if (e.Button == MouseButtons.Right)
                        {
                            if(this.world.Client.Actor.IsGuard){
								
							}else
							{
								// While the right button is held and the actor is not guarding,
								// the movement direction is the angle from the actor to the
								// cursor, in radians from Atan2.
								this.world.Client.Actor.SendUnitAxis((float)Math.Atan2(mouseY - this.world.Client.Actor.Y, mouseX - this.world.Client.Actor.X), false);
							}
                        }
                        // Called only to update the hand cursor; the item it returns is not used
                        // here.
                        pictureBox1_CheckPickItem();                       
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }
   
        /// <summary>
        /// Clears the drag anchors so the next move does not pan, and stops a non-guarding actor's
        /// movement started by the right button.
        /// </summary>
        protected virtual void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                this.pic_lastMouseDown = null;
                this.pic_lastCameraPos = null;
                if (this.world != null)
                {
                    if (this.world.Client.Actor != null)
                    {
                        if(this.world.Client.Actor.IsGuard){
							
						}
						else
						{
							this.world.Client.Actor.SendUnitStopMove();
						}
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Each wheel notch in the positive direction multiplies the camera scale by 1.1 and the
        /// other direction divides by 1.1, e.g. 1.0 → 1.1 → 1.21 and back.
        /// </summary>
        protected virtual void pictureBox1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.world != null)
            {
                try
                {
                    int direct = CMath.getDirect(e.Delta);
                    if (direct > 0)
                    {
                        float cameraScale = this.world.getCameraScale() * 1.1f;
                        this.world.setCameraScale(cameraScale, cameraScale);
                    }
                    else if (direct < 0)
                    {
                        float cameraScale = this.world.getCameraScale() / 1.1f;
                        this.world.setCameraScale(cameraScale, cameraScale);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Space acts like the step button; with an actor, Shift + key uses an item, and any other
        /// key launches a skill at the selection or the cursor.
        /// </summary>
        protected virtual void pictureBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (this.world != null)
                {
                    if (e.KeyCode == System.Windows.Forms.Keys.Space)
                    {
                        this.btn_Step_Click(this.btn_Step, e);
                    }
                    else
                    {
                        if (this.world.Client.Actor != null)
                        {
                            if (e.Shift)
                            {
                                this.world.ActorUseItem(e);
                            }
                            else
                            {
                                if (this.SelectedZoneObject != null)
                                {
                                    this.world.ActorLaunchSkill(e, this.SelectedZoneObject);
                                }
                                else
                                {
                                    this.world.ActorLaunchSkill(e, this.mouseX, this.mouseY);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Drives the simulation: each paint advances the world, updates window and camera, then
        /// draws unless drawing is turned off.
        /// </summary>
        protected virtual void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            if (this.world != null)
            {
                try
                {
                    long updateTime = CUtils.CurrentTimeMS;
                    // Elapsed time is capped at one timer interval so a stall or the first frame
                    // does not jump the simulation, e.g. 500 ms since the last paint with a 33 ms
                    // interval advances only 33 ms.
                    int elapsed = (int)Math.Min(updateTime - this.lastUpdateTimeMS, this.timer2.Interval);
                    this.lastUpdateTimeMS = updateTime;                  
                    // The speed factor is passed with the capped time, so 2X advances the world at
                    // twice that time step.
                    this.world.update(elapsed, this.TurboX);

                    // The window is reset every frame so a resized picture box is picked up before
                    // rendering.
                    this.world.setWindow(new RectangleF(0, 0, this.pictureBox1.Width, this.pictureBox1.Height));
					// The camera follows the actor on every frame, unless free view is on.
					if(this.world.Layer.Actor!=null && !this.IsFreeView){
						this.world.setCamera(this.world.Layer.Actor.X, this.world.Layer.Actor.Y);
					}
                    // With the no-render item checked the world still updates each frame; only
                    // drawing is skipped.
                    if (!this.chkNoRender.Checked) 
                    {
                        this.world.render(e.Graphics);
                    }
                    pictureBox1_CheckPickItem();
                }
                catch (Exception ex)
                {
                    // Any update or render error stops the timer, freezing the run, before the
                    // message box opens.
                    timer2.Stop();
                    MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Resets the cursor, then returns the actor's nearest pickable item only if the cursor
        /// lies within that item's body-size circle, showing a hand cursor in that case; returns
        /// null when there is no actor or no hit.
        /// </summary>
        protected virtual ZoneItem pictureBox1_CheckPickItem()
        {
            if (this.world.Battle.Actor != null)
            {
                this.pictureBox1.Cursor = Cursors.Default;
                ZoneItem item = this.world.Battle.Layer.GetNearPickableItem(this.world.Battle.Actor);
                if (item != null)
                {
                    if (CMath.includeRoundPoint(item.X, item.Y, item.Info.BodySize, mouseX, mouseY))
                    {
                        this.pictureBox1.Cursor = Cursors.Hand;
                        return item;
                    }
                }

            }
            return null;

        }

        protected virtual void btn_SkipClientEvent_Click(object sender, EventArgs e)
        {
            if (this.world != null)
            {
                this.world.SkipClientEvent();
            }
        }

        protected virtual void btn_Stop_Click(object sender, EventArgs e)
        {
            if (this.btn_Play.Checked) 
            {
            }
        }

        /// <summary>
        /// Unchecks play so the run stays paused after the single step that the next ticks perform.
        /// </summary>
        protected virtual void btn_Step_Click(object sender, EventArgs e)
        {
            if (this.btn_Play.Checked)
            {
                this.btn_Play.Checked = false;
            }
            this.step1 = true;
        }

        /// <summary>
        /// Sends the guard toggle's new state to the actor; the toggle itself already flipped
        /// through CheckOnClick.
        /// </summary>
        protected virtual void btn_AutoAttack_Click(object sender, EventArgs e)
        {
            if (this.world != null && this.world.Client.Actor != null)
            {
                if (this.world.Client.Actor != null)
                {
                    this.world.Client.Actor.SendUnitGuard(this.btn_AutoAttack.Checked);
                }
            }
        }

        /// <summary>
        /// Copies the auto-aim menu check onto the current actor; actors added later get it in
        /// Layer_ActorAdded.
        /// </summary>
        protected virtual void btn_IsAutoFocusTarget_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.world != null && this.world.Layer.Actor != null)
            {
                this.world.Layer.Actor.IsSkillAutoFocusTarget = this.btn_IsAutoFocusTarget.Checked;
            }
        }

        /// <summary>
        /// Sends one cancel request per buff the actor holds, reading the list through a pooled
        /// list released at the end.
        /// </summary>
        protected virtual void btn_CleanBuff_Click(object sender, EventArgs e)
        {
            if (this.world != null && this.world.Layer.Actor != null)
            {
                using (ListObjectPool<ZoneUnit.BuffState>.AutoReleaseList list = ListObjectPool<ZoneUnit.BuffState>.AllocAutoRelease())
                {
                    this.world.Layer.Actor.GetBuffStatus(list);
                    foreach (ZoneUnit.BuffState buff in list) 
                    {
                        this.world.Layer.Actor.SendCancelBuff(buff.Data.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a pick for the world's own selected object, not the property grid selection, and
        /// only when that object is a unit.
        /// </summary>
        protected virtual void pickUnitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.world != null && this.world.Client.Actor != null)
            {
                if (this.world.SelectedObject != null && this.world.SelectedObject is DisplayGameUnit) 
                {
                    DisplayGameUnit u = (this.world.SelectedObject as DisplayGameUnit);
                    this.world.Client.Actor.SendUnitPickObject(u.ObjectID);
                }
            }
        }

        /// <summary>
        /// Sets the layer's sync mode from the clicked button's tag, then re-checks every button
        /// against the layer's mode, so exactly the matching one stays checked despite
        /// CheckOnClick.
        /// </summary>
        protected virtual void item_SyncMode_Click(object sender, EventArgs e)
        {
            ToolStripButton btn = sender as ToolStripButton;
            if (btn != null) 
            {
                this.world.Layer.ActorSyncMode = (SyncMode)btn.Tag;
            }
            foreach (ToolStripButton b in this.drop_SyncMode.DropDownItems) 
            {
                b.Checked = ((SyncMode)b.Tag) == this.world.Layer.ActorSyncMode;
            }
            
        }

        /// <summary>
        /// Asks for a quest ID and passes it to the zone quest adapter as an accept event for the
        /// actor's player; a cancelled dialog does nothing.
        /// </summary>
        protected virtual void btn_QuestAcceptR2B_Click(object sender, EventArgs e)
        {
            if (this.world != null && this.world.Battle.Actor != null)
            {
                string input = G2DTextDialog.Show("任务ID", "模拟【游戏服->】接取任务");
                if (input != null)
                {
                    this.Zone.QuestAdapter.OnQuestAcceptedHandler(this.world.Battle.Actor.PlayerUUID, input);
                }
            }
        }

        protected virtual void btn_QuestStatusChangeR2B_Click(object sender, EventArgs e)
        {
            if (this.world != null && this.world.Battle.Actor != null)
            {
                string input = G2DTextDialog.Show("任务ID\r\nKey\r\nValue", "模拟【游戏服->】任务状态改变");
                if (input != null)
                {
                    // At most three parts are kept and blank lines are dropped, so the value may
                    // span lines, e.g. "101\r\nstate\r\na\r\nb" gives "101", "state" and "a\r\nb";
                    // fewer than three parts sends nothing.
                    string[] arr = input.Split(new string[] { "\r\n", "\n" }, 3, StringSplitOptions.RemoveEmptyEntries);
                    if (arr.Length >= 3)
                    {
                        this.Zone.QuestAdapter.OnQuestStatusChangedHandler(this.world.Battle.Actor.PlayerUUID, arr[0], arr[1], arr[2]);
                    }
                }
            }
        }

        /// <summary>
        /// Same dialog pattern as accept, but reports the quest as committed.
        /// </summary>
        protected virtual void btn_QuestCommitR2B_Click(object sender, EventArgs e)
        {
            if (this.world != null && this.world.Battle.Actor != null)
            {
                string input = G2DTextDialog.Show("任务ID", "模拟【游戏服->】提交任务");
                if (input != null)
                {
                    this.Zone.QuestAdapter.OnQuestCommittedHandler(this.world.Battle.Actor.PlayerUUID, input);
                }
            }
        }


        /// <summary>
        /// Same dialog pattern as accept, but reports the quest as dropped.
        /// </summary>
        protected virtual void btn_QuestDropR2B_Click(object sender, EventArgs e)
        {
            if (this.world != null && this.world.Battle.Actor != null)
            {
                string input = G2DTextDialog.Show("任务ID", "模拟【游戏服->】放弃任务");
                if (input != null)
                {
                    this.Zone.QuestAdapter.OnQuestDroppedHandler(this.world.Battle.Actor.PlayerUUID, input);
                }
            }
        }


        /// <summary>
        /// Preset speed items set the factor directly; the turbo button label shows it from the
        /// next tick.
        /// </summary>
        private void btn_1X_Click(object sender, EventArgs e)
        {
            this.TurboX = 1;
        }

        private void btn_2X_Click(object sender, EventArgs e)
        {
            this.TurboX = 2;
        }

        private void btn_3X_Click(object sender, EventArgs e)
        {
            this.TurboX = 3;
        }

        private void btn_4X_Click(object sender, EventArgs e)
        {
            this.TurboX = 4;
        }

        private void btn_5X_Click(object sender, EventArgs e)
        {
            this.TurboX = 5;
        }

        private void btn_10X_Click(object sender, EventArgs e)
        {
            this.TurboX = 10;
        }

        private void btn_0_5X_Click(object sender, EventArgs e)
        {
            this.TurboX = 0.5f;
        }

        private void btn_0_1X_Click(object sender, EventArgs e)
        {
            this.TurboX = 0.1f;
        }

        /// <summary>
        /// Forces a full garbage collection.
        /// </summary>
        private void gCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GC.Collect();
        }

        /// <summary>
        /// Shows the current factor as the default text; input that does not parse as a float
        /// leaves the factor unchanged.
        /// </summary>
        private void btn_TurboX_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string input = G2DTextDialog.Show(this.TurboX.ToString(), "设置加速倍率");
            float turbo = 1;
            if (input != null && float.TryParse(input, out turbo))
            {
                this.TurboX = turbo;
            }
        }

        /// <summary>
        /// Disposes the components container that owns the timer, then the form and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls: play starts checked so the run plays at once, auto-aim starts
        /// checked, and the picture box gets paint and mouse handlers while the wheel and key
        /// handlers are added in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRuntimeGameLocal));
            this.toolStripTop = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.chkNoRender = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btn_Play = new System.Windows.Forms.ToolStripButton();
            this.btn_Step = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btn_AutoAttack = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnTurbo = new System.Windows.Forms.ToolStripDropDownButton();
            this.btn_0_1X = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_0_5X = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.btn_1X = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_2X = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_3X = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_4X = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_5X = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_10X = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.btn_TurboX = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.drop_SyncMode = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btn_SkipClientEvent = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton2 = new System.Windows.Forms.ToolStripDropDownButton();
            this.btn_IsAutoFocusTarget = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_CleanBuff = new System.Windows.Forms.ToolStripMenuItem();
            this.pickUnitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.模拟任务ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_QuestAcceptR2B = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_QuestStatusChangeR2B = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_QuestCommitR2B = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_QuestDropR2B = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.gCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.toolStripActorSkills = new System.Windows.Forms.ToolStrip();
            this.statusStripBottom = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.propertyGrid_selected = new CommonFroms.G2D.DataGrid.G2DPropertyGrid();
            this.toolStripStatus = new System.Windows.Forms.ToolStrip();
            this.lbl_selected = new System.Windows.Forms.ToolStripLabel();
            this.toolStripTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.statusStripBottom.SuspendLayout();
            this.toolStripStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripTop
            // 
            this.toolStripTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.toolStripSeparator2,
            this.btn_Play,
            this.btn_Step,
            this.toolStripSeparator1,
            this.btn_AutoAttack,
            this.toolStripSeparator3,
            this.btnTurbo,
            this.toolStripSeparator5,
            this.drop_SyncMode,
            this.toolStripSeparator4,
            this.btn_SkipClientEvent,
            this.toolStripSeparator6,
            this.toolStripDropDownButton2,
            this.btnHelp});
            this.toolStripTop.Location = new System.Drawing.Point(0, 0);
            this.toolStripTop.Name = "toolStripTop";
            this.toolStripTop.Size = new System.Drawing.Size(1295, 25);
            this.toolStripTop.TabIndex = 0;
            this.toolStripTop.Text = "toolStrip1";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chkNoRender,
            this.toolStripMenuItem3});
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(45, 22);
            this.toolStripDropDownButton1.Text = "显示";
            // 
            // chkNoRender
            // 
            this.chkNoRender.CheckOnClick = true;
            this.chkNoRender.Name = "chkNoRender";
            this.chkNoRender.Size = new System.Drawing.Size(112, 22);
            this.chkNoRender.Text = "不显示";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(109, 6);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // btn_Play
            // 
            this.btn_Play.Checked = true;
            this.btn_Play.CheckOnClick = true;
            this.btn_Play.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btn_Play.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btn_Play.Image = ((System.Drawing.Image)(resources.GetObject("btn_Play.Image")));
            this.btn_Play.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btn_Play.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_Play.Name = "btn_Play";
            this.btn_Play.Size = new System.Drawing.Size(23, 22);
            this.btn_Play.Text = "播放";
            this.btn_Play.Click += new System.EventHandler(this.btn_Stop_Click);
            // 
            // btn_Step
            // 
            this.btn_Step.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btn_Step.Image = ((System.Drawing.Image)(resources.GetObject("btn_Step.Image")));
            this.btn_Step.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btn_Step.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_Step.Name = "btn_Step";
            this.btn_Step.Size = new System.Drawing.Size(23, 22);
            this.btn_Step.Text = "单步执行";
            this.btn_Step.Click += new System.EventHandler(this.btn_Step_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btn_AutoAttack
            // 
            this.btn_AutoAttack.CheckOnClick = true;
            this.btn_AutoAttack.Image = ((System.Drawing.Image)(resources.GetObject("btn_AutoAttack.Image")));
            this.btn_AutoAttack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btn_AutoAttack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_AutoAttack.Name = "btn_AutoAttack";
            this.btn_AutoAttack.Size = new System.Drawing.Size(76, 22);
            this.btn_AutoAttack.Text = "自动战斗";
            this.btn_AutoAttack.Click += new System.EventHandler(this.btn_AutoAttack_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // btnTurbo
            // 
            this.btnTurbo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnTurbo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btn_0_1X,
            this.btn_0_5X,
            this.toolStripMenuItem1,
            this.btn_1X,
            this.btn_2X,
            this.btn_3X,
            this.btn_4X,
            this.btn_5X,
            this.btn_10X,
            this.toolStripMenuItem2,
            this.btn_TurboX});
            this.btnTurbo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTurbo.Name = "btnTurbo";
            this.btnTurbo.Size = new System.Drawing.Size(45, 22);
            this.btnTurbo.Text = "加速";
            // 
            // btn_0_1X
            // 
            this.btn_0_1X.Name = "btn_0_1X";
            this.btn_0_1X.Size = new System.Drawing.Size(136, 22);
            this.btn_0_1X.Text = "0.1X";
            this.btn_0_1X.Click += new System.EventHandler(this.btn_0_1X_Click);
            // 
            // btn_0_5X
            // 
            this.btn_0_5X.Name = "btn_0_5X";
            this.btn_0_5X.Size = new System.Drawing.Size(136, 22);
            this.btn_0_5X.Text = "0.5X";
            this.btn_0_5X.Click += new System.EventHandler(this.btn_0_5X_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(133, 6);
            // 
            // btn_1X
            // 
            this.btn_1X.Name = "btn_1X";
            this.btn_1X.Size = new System.Drawing.Size(136, 22);
            this.btn_1X.Text = "1X";
            this.btn_1X.Click += new System.EventHandler(this.btn_1X_Click);
            // 
            // btn_2X
            // 
            this.btn_2X.Name = "btn_2X";
            this.btn_2X.Size = new System.Drawing.Size(136, 22);
            this.btn_2X.Text = "2X";
            this.btn_2X.Click += new System.EventHandler(this.btn_2X_Click);
            // 
            // btn_3X
            // 
            this.btn_3X.Name = "btn_3X";
            this.btn_3X.Size = new System.Drawing.Size(136, 22);
            this.btn_3X.Text = "3X";
            this.btn_3X.Click += new System.EventHandler(this.btn_3X_Click);
            // 
            // btn_4X
            // 
            this.btn_4X.Name = "btn_4X";
            this.btn_4X.Size = new System.Drawing.Size(136, 22);
            this.btn_4X.Text = "4X";
            this.btn_4X.Click += new System.EventHandler(this.btn_4X_Click);
            // 
            // btn_5X
            // 
            this.btn_5X.Name = "btn_5X";
            this.btn_5X.Size = new System.Drawing.Size(136, 22);
            this.btn_5X.Text = "5X";
            this.btn_5X.Click += new System.EventHandler(this.btn_5X_Click);
            // 
            // btn_10X
            // 
            this.btn_10X.Name = "btn_10X";
            this.btn_10X.Size = new System.Drawing.Size(136, 22);
            this.btn_10X.Text = "10X";
            this.btn_10X.Click += new System.EventHandler(this.btn_10X_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(133, 6);
            // 
            // btn_TurboX
            // 
            this.btn_TurboX.Name = "btn_TurboX";
            this.btn_TurboX.Size = new System.Drawing.Size(136, 22);
            this.btn_TurboX.Text = "自定义速度";
            this.btn_TurboX.Click += new System.EventHandler(this.btn_TurboX_ToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // drop_SyncMode
            // 
            this.drop_SyncMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.drop_SyncMode.Image = ((System.Drawing.Image)(resources.GetObject("drop_SyncMode.Image")));
            this.drop_SyncMode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.drop_SyncMode.Name = "drop_SyncMode";
            this.drop_SyncMode.Size = new System.Drawing.Size(69, 22);
            this.drop_SyncMode.Text = "同步模式";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // btn_SkipClientEvent
            // 
            this.btn_SkipClientEvent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btn_SkipClientEvent.Image = ((System.Drawing.Image)(resources.GetObject("btn_SkipClientEvent.Image")));
            this.btn_SkipClientEvent.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_SkipClientEvent.Name = "btn_SkipClientEvent";
            this.btn_SkipClientEvent.Size = new System.Drawing.Size(92, 22);
            this.btn_SkipClientEvent.Text = "跳过Client事件";
            this.btn_SkipClientEvent.Click += new System.EventHandler(this.btn_SkipClientEvent_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripDropDownButton2
            // 
            this.toolStripDropDownButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btn_IsAutoFocusTarget,
            this.btn_CleanBuff,
            this.pickUnitToolStripMenuItem,
            this.模拟任务ToolStripMenuItem,
            this.toolStripMenuItem4,
            this.gCToolStripMenuItem});
            this.toolStripDropDownButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton2.Image")));
            this.toolStripDropDownButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            this.toolStripDropDownButton2.Size = new System.Drawing.Size(45, 22);
            this.toolStripDropDownButton2.Text = "功能";
            // 
            // btn_IsAutoFocusTarget
            // 
            this.btn_IsAutoFocusTarget.Checked = true;
            this.btn_IsAutoFocusTarget.CheckOnClick = true;
            this.btn_IsAutoFocusTarget.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btn_IsAutoFocusTarget.Name = "btn_IsAutoFocusTarget";
            this.btn_IsAutoFocusTarget.Size = new System.Drawing.Size(129, 22);
            this.btn_IsAutoFocusTarget.Text = "自动瞄准";
            this.btn_IsAutoFocusTarget.Click += new System.EventHandler(this.btn_IsAutoFocusTarget_ToolStripMenuItem_Click);
            // 
            // btn_CleanBuff
            // 
            this.btn_CleanBuff.Name = "btn_CleanBuff";
            this.btn_CleanBuff.Size = new System.Drawing.Size(129, 22);
            this.btn_CleanBuff.Text = "清除BUFF";
            this.btn_CleanBuff.Click += new System.EventHandler(this.btn_CleanBuff_Click);
            // 
            // pickUnitToolStripMenuItem
            // 
            this.pickUnitToolStripMenuItem.Name = "pickUnitToolStripMenuItem";
            this.pickUnitToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.pickUnitToolStripMenuItem.Text = "PickUnit";
            this.pickUnitToolStripMenuItem.Click += new System.EventHandler(this.pickUnitToolStripMenuItem_Click);
            // 
            // 模拟任务ToolStripMenuItem
            // 
            this.模拟任务ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btn_QuestAcceptR2B,
            this.btn_QuestStatusChangeR2B,
            this.btn_QuestCommitR2B,
            this.btn_QuestDropR2B});
            this.模拟任务ToolStripMenuItem.Name = "模拟任务ToolStripMenuItem";
            this.模拟任务ToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.模拟任务ToolStripMenuItem.Text = "模拟任务";
            // 
            // btn_QuestAcceptR2B
            // 
            this.btn_QuestAcceptR2B.Name = "btn_QuestAcceptR2B";
            this.btn_QuestAcceptR2B.Size = new System.Drawing.Size(184, 22);
            this.btn_QuestAcceptR2B.Text = "游戏服接取任务";
            this.btn_QuestAcceptR2B.Click += new System.EventHandler(this.btn_QuestAcceptR2B_Click);
            // 
            // btn_QuestStatusChangeR2B
            // 
            this.btn_QuestStatusChangeR2B.Name = "btn_QuestStatusChangeR2B";
            this.btn_QuestStatusChangeR2B.Size = new System.Drawing.Size(184, 22);
            this.btn_QuestStatusChangeR2B.Text = "游戏服改变任务状态";
            this.btn_QuestStatusChangeR2B.Click += new System.EventHandler(this.btn_QuestStatusChangeR2B_Click);
            // 
            // btn_QuestCommitR2B
            // 
            this.btn_QuestCommitR2B.Name = "btn_QuestCommitR2B";
            this.btn_QuestCommitR2B.Size = new System.Drawing.Size(184, 22);
            this.btn_QuestCommitR2B.Text = "游戏服提交任务";
            this.btn_QuestCommitR2B.Click += new System.EventHandler(this.btn_QuestCommitR2B_Click);
            // 
            // btn_QuestDropR2B
            // 
            this.btn_QuestDropR2B.Name = "btn_QuestDropR2B";
            this.btn_QuestDropR2B.Size = new System.Drawing.Size(184, 22);
            this.btn_QuestDropR2B.Text = "游戏服放弃任务";
            this.btn_QuestDropR2B.Click += new System.EventHandler(this.btn_QuestDropR2B_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(126, 6);
            // 
            // gCToolStripMenuItem
            // 
            this.gCToolStripMenuItem.Name = "gCToolStripMenuItem";
            this.gCToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.gCToolStripMenuItem.Text = "GC";
            this.gCToolStripMenuItem.Click += new System.EventHandler(this.gCToolStripMenuItem_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnHelp.Enabled = false;
            this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(36, 22);
            this.btnHelp.Text = "帮助";
            // 
            // timer2
            // 
            this.timer2.Interval = 30;
            this.timer2.Tick += new System.EventHandler(this.timerUpdate_Tick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Black;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(1011, 715);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.pictureBox1);
            this.splitContainer1.Panel1.Controls.Add(this.toolStripActorSkills);
            this.splitContainer1.Panel1.Controls.Add(this.statusStripBottom);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.propertyGrid_selected);
            this.splitContainer1.Panel2.Controls.Add(this.toolStripStatus);
            this.splitContainer1.Size = new System.Drawing.Size(1295, 762);
            this.splitContainer1.SplitterDistance = 1011;
            this.splitContainer1.TabIndex = 1;
            // 
            // toolStripActorSkills
            // 
            this.toolStripActorSkills.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStripActorSkills.Location = new System.Drawing.Point(0, 715);
            this.toolStripActorSkills.Name = "toolStripActorSkills";
            this.toolStripActorSkills.Size = new System.Drawing.Size(1011, 25);
            this.toolStripActorSkills.TabIndex = 2;
            this.toolStripActorSkills.Text = "toolStrip3";
            // 
            // statusStripBottom
            // 
            this.statusStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStripBottom.Location = new System.Drawing.Point(0, 740);
            this.statusStripBottom.Name = "statusStripBottom";
            this.statusStripBottom.Size = new System.Drawing.Size(1011, 22);
            this.statusStripBottom.TabIndex = 1;
            this.statusStripBottom.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(138, 17);
            this.toolStripStatusLabel1.Text = "Shift+数字（使用道具）";
            // 
            // propertyGrid_selected
            // 
            this.propertyGrid_selected.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.propertyGrid_selected.DescriptionAreaHeight = 81;
            this.propertyGrid_selected.DescriptionAreaLineCount = 5;
            this.propertyGrid_selected.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid_selected.Location = new System.Drawing.Point(0, 25);
            this.propertyGrid_selected.MinDescriptionAreaLineCount = 5;
            this.propertyGrid_selected.Name = "propertyGrid_selected";
            this.propertyGrid_selected.Size = new System.Drawing.Size(280, 737);
            this.propertyGrid_selected.TabIndex = 0;
            // 
            // toolStripStatus
            // 
            this.toolStripStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbl_selected});
            this.toolStripStatus.Location = new System.Drawing.Point(0, 0);
            this.toolStripStatus.Name = "toolStripStatus";
            this.toolStripStatus.Size = new System.Drawing.Size(280, 25);
            this.toolStripStatus.TabIndex = 1;
            this.toolStripStatus.Text = "Status";
            // 
            // lbl_selected
            // 
            this.lbl_selected.Name = "lbl_selected";
            this.lbl_selected.Size = new System.Drawing.Size(0, 22);
            // 
            // FormRuntimeGameLocal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1295, 787);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStripTop);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FormRuntimeGameLocal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Local Play";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormRuntimeGameLocal_FormClosed);
            this.Load += new System.EventHandler(this.FormRuntimeGameLocal_Load);
            this.Shown += new System.EventHandler(this.FormRuntimeGameLocal_Shown);
            this.toolStripTop.ResumeLayout(false);
            this.toolStripTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.statusStripBottom.ResumeLayout(false);
            this.statusStripBottom.PerformLayout();
            this.toolStripStatus.ResumeLayout(false);
            this.toolStripStatus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
