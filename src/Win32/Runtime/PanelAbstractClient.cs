/*
 * Runs a battle inside a WinForms panel. Start takes a factory, builds the battle and its display
 * world, wires up the toolbar and input, and enables timer1. Each tick measures the real time
 * elapsed, advances the display in steps scaled by TurboX, then refreshes pictureBox1, whose Paint
 * handler places the camera and renders the world. Mouse and key handlers turn input on
 * pictureBox1 into commands sent through BattleClient.Actor, using the cursor's world position
 * kept in mouseX and mouseY. Hosts follow the panel through the public events; the closed event is
 * raised from the Disposed handler before the display is disposed.
 */
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.ZoneClient;
using CommonAI.ZoneClient.Agent;
using CommonAIClient.Client;
using CommonFroms;
using CommonFroms.G2D;
using CommonLang;
using CommonLang.Vector;
using GameEditorPlugin.Win32.BattleClient;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GameEditorPlugin.Win32.Runtime
{
    /// <summary>
    /// Panel that owns the battle, its display world and the toolbar controls, and forwards the
    /// display's render callbacks to its own public events.
    /// </summary>
    public class PanelAbstractClient : UserControl
    {
        /// <summary>
        /// Signatures for the panel's public events; each is backed by a private delegate field so
        /// that DestroyHandle and the Disposed handler can clear subscribers directly.
        /// </summary>
        public delegate void DisplayActor_OnRenderHandler(Graphics g, DisplayGameUnit unit);

        public delegate void DisplayLayer_OnRenderHUDHandler(Graphics g);

        public delegate void DisplayLayer_OnRenderLayerHandler(Graphics g);

        public delegate void OnExitClickedHandler();

        public delegate void OnNetworkViewClickedHandler();

        public delegate void OnPanelClosedHandler();

        public delegate void OnPanelLoadedHandler();

        /// <summary>
        /// intervalMS is the real time measured between ticks, before TurboX is applied.
        /// </summary>
        public delegate void OnTimerBeginUpdateHandler(int intervalMS);

        public delegate void OnTimerUpdateHandler(int intervalMS);

        /// <summary>
        /// Created by the factory in Start and null until then, which is why the input and paint
        /// handlers check it before use.
        /// </summary>
        private AbstractBattle battle;

        protected readonly CommonLang.Log.Logger log = CommonLang.Log.LoggerFactory.GetLogger("Client");

        private IContainer components = null;

        /// <summary>
        /// Display world made by the factory for pictureBox1; it receives every update, render and
        /// camera call from this panel.
        /// </summary>
        private DisplayLayerWorld display;
        /// <summary>
        /// Bound once, in updateBattle, the first time the display reports an actor unit; it stays
        /// null until then, and IsFreeView treats that as free view.
        /// </summary>
        private DisplayGameUnit displayActor;
        /// <summary>
        /// Zero means no tick has run yet, so the first tick reports an interval of 0.
        /// </summary>
        private long mLastUpdateTime = 0;

        private PanelAbstractClient.OnPanelLoadedHandler event_OnPanelLoaded;

        private PanelAbstractClient.OnPanelClosedHandler event_OnPanelClosed;

        private PanelAbstractClient.OnTimerBeginUpdateHandler event_OnTimerBeginUpdate;

        private PanelAbstractClient.OnTimerUpdateHandler event_OnTimerUpdate;

        private PanelAbstractClient.OnNetworkViewClickedHandler event_OnNetworkViewClicked;

        private PanelAbstractClient.OnExitClickedHandler event_OnExitClicked;

        private PanelAbstractClient.DisplayActor_OnRenderHandler event_DisplayActor_OnRender;

        private PanelAbstractClient.DisplayLayer_OnRenderHUDHandler event_DisplayLayer_OnRenderHUD;

        private PanelAbstractClient.DisplayLayer_OnRenderLayerHandler event_DisplayLayer_OnRenderLayer;

        /// <summary>
        /// Cursor position in world coordinates, refreshed on mouse down, move and up; key presses
        /// and the pick check read it between mouse events.
        /// </summary>
        private float mouseX;
        private float mouseY;

        /// <summary>
        /// Screen point and camera position saved at mouse down; a right-button drag in free view
        /// moves the camera relative to them. MouseUp sets both to null.
        /// </summary>
        private Vector2 pic_lastMouseDown;
        private Vector2 pic_lastCameraPos;

        public System.Windows.Forms.Timer timer1;

        public System.Windows.Forms.PictureBox pictureBox1;
        public ToolStrip toolStrip1;

        public ToolStripDropDownButton toolStripDropDownButton2;
        public ToolStripButton toolStripButton1;

        public ToolStripButton btn_Guard;
        public ToolStripDropDownButton drop_SyncMode;
        public ToolStripButton btn_autoFocus;
        public ToolStripDropDownButton btnTurbo;
        public ToolStripMenuItem btn_0_1X;
        public ToolStripMenuItem btn_0_5X;
        public ToolStripSeparator toolStripMenuItem1;
        public ToolStripMenuItem btn_1X;
        public ToolStripMenuItem btn_2X;
        public ToolStripMenuItem btn_3X;
        public ToolStripMenuItem btn_4X;
        public ToolStripMenuItem btn_5X;
        public ToolStripMenuItem btn_10X;
        public ToolStripSeparator toolStripMenuItem2;
        public ToolStripMenuItem btn_TurboX;
        public ToolStripSeparator toolStripSeparator2;
        public ToolStripSeparator toolStripSeparator1;
        public ToolStripSeparator toolStripSeparator3;
        public ToolStripSeparator toolStripSeparator4;
        public ToolStripMenuItem btn_FreeView;
        public ToolStripSeparator toolStripMenuItem3;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripMenuItem btn_CleanBuffs;
        private ToolStripMenuItem pickUnitToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        public ToolStripButton btn_Exit;

        // 和面板交互相关属性方法

        public IAbstractBattleFactory BattleFactory { get; private set; }
        /// <summary>
        /// Reads through BattleFactory, so it throws if Start has not yet set a factory.
        /// </summary>
        public CommonAI.Zone.ZoneEditor.EditorTemplates DataRoot
        {
            get
            {
                return BattleFactory.DataRoot;
            }
        }
        public AbstractBattle BattleClient
        {
            get
            {
                return battle;
            }
        }
        public DisplayLayerWorld DisplayWorld
        {
            get
            {
                return display;
            }
        }
        public DisplayGameUnit DisplayActor
        {
            get
            {
                return displayActor;
            }
        }

        /// <summary>
        /// Speed multiplier for simulated time per tick, set to 1 in the constructor and changed by
        /// the turbo menu items.
        /// </summary>
        public float TurboX { get; set; }
        /// <summary>
        /// True when free view is checked, when no actor unit has been bound yet, or when the bound
        /// unit's data is inactive; in any of these cases the camera no longer follows the actor
        /// and right-drag pans it instead.
        /// </summary>
        public bool IsFreeView
        {
            get
            {
                return btn_FreeView.Checked || displayActor == null || !displayActor.Data.IsActive;
            }
        }
        /// <summary>
        /// The getter reads the actor's guard flag and returns false when there is no actor. The
        /// setter updates the toolbar button and sends the new state when an actor exists.
        /// </summary>
        public bool IsActorGuard
        {
            get
            {
                if (this.BattleClient.Actor != null)
                    return this.BattleClient.Actor.IsGuard;
                return false;
            }
            set
            {
                btn_Guard.Checked = value;
                if (this.BattleClient.Actor != null)
                {
                    this.BattleClient.Actor.SendUnitGuard(btn_Guard.Checked);
                }
            }
        }
        
        /// <summary>
        /// Converts between frames per second and the timer interval in milliseconds, and the
        /// setter never allows an interval below 10 ms. Example: 30 gives 1000/30 = 33 ms, read
        /// back as 1000/33 = 30; 200 gives 5 ms, which is raised to 10, read back as 100.
        /// </summary>
        public int RenderFPS
        {
            get
            {
                return 1000 / this.timer1.Interval;
            }
            set
            {
                this.timer1.Interval = Math.Max(10, (1000) / value);
            }
        }
        // 以下是控件交互

        public PanelAbstractClient()
        {
            this.InitializeComponent();

            // Set before Start so the first tick advances at normal speed.
            TurboX = 1;

            // Teardown runs from this handler, after disposal, rather than in the Dispose
            // override.
            this.Disposed += PanelAbstractClient_Disposed;

        }

        /// <summary>
        /// Clears subscriber lists after the handle is gone, so the panel no longer holds
        /// references to their targets. The closed list is cleared by the Disposed handler, once
        /// it has been raised.
        /// </summary>
        protected override void DestroyHandle()
        {
            base.DestroyHandle();
            event_OnPanelLoaded = null;
            event_OnTimerBeginUpdate = null;
            event_OnTimerUpdate = null;
            event_OnNetworkViewClicked = null;
            event_DisplayActor_OnRender = null;
            event_DisplayLayer_OnRenderHUD = null;
            event_DisplayLayer_OnRenderLayer = null;
        }

        /// <summary>
        /// Detaches the display from pictureBox1 and from the actor's render callback, raises
        /// OnPanelClosed while the display is still usable, then disposes the display. If Start
        /// never built a display, only the subscriber list is cleared.
        /// </summary>
        private void PanelAbstractClient_Disposed(object sender, EventArgs e)
        {
            if (display != null)
            {
                display.UnbindMessageFilter();
                if (displayActor != null)
                    displayActor.OnRender -= actor_render;
                if (event_OnPanelClosed != null) event_OnPanelClosed();
                display.Dispose();
            }
            event_OnPanelClosed = null;
        }

        /// <summary>
        /// Does nothing when the factory has no DataRoot, in which case the timer stays disabled.
        /// Otherwise the frame rate comes from the template config, the battle and display are
        /// generated, layer events are hooked, and OnPanelLoaded is raised last, once everything is
        /// wired.
        /// </summary>
        public void Start(IAbstractBattleFactory factory)
        {
            this.BattleFactory = factory;

            if (DataRoot != null)
            {
                this.RenderFPS= DataRoot.Templates.CFG.SYSTEM_FPS;
                this.battle = this.BattleFactory.GenBattle();
                this.display = this.BattleFactory.GenDisplay(this.pictureBox1);
                this.display.OnRenderHUD += display_OnRenderHUD;
                this.display.OnRenderLayer += display_OnRenderLayer;
                // The display is given the battle here, after its render hooks are attached and
                // before the layer events are subscribed.
                this.display.InitClient(battle);
                this.battle.Layer.LayerInit += Layer_LayerInit;
                this.battle.Layer.ActorAdded += Layer_ActorAdded;
                this.battle.Layer.MessageReceived += Layer_MessageReceived;
                this.timer1.Enabled = true;

                this.pictureBox1.MouseWheel += pictureBox1_MouseWheel;
                this.pictureBox1.KeyDown += pictureBox1_KeyDown;
                this.display.GenShowItems(this.toolStripDropDownButton2);

                // Adds one checkable button per SyncMode value, with the mode stored in Tag, and
                // checks only the button that matches the layer's current mode; syncUI and
                // item_SyncMode_Click both depend on this Tag.
                foreach (SyncMode mode in Enum.GetValues(typeof(SyncMode)))
                {
                    ToolStripButton item = new ToolStripButton(mode.ToString());
                    item.Tag = mode;
                    item.Click += item_SyncMode_Click;
                    item.CheckOnClick = true;
                    this.drop_SyncMode.DropDownItems.Add(item);
                    if (battle.Layer.ActorSyncMode == mode)
                    {
                        item.Checked = true;
                    }
                }

                // Binds the display's message filter to pictureBox1; the Disposed handler unbinds
                // it.
                this.display.BindMessageFilter(this.pictureBox1);

                if (this.event_OnPanelLoaded != null) this.event_OnPanelLoaded();
            }
        }

        /// <summary>
        /// Fits the terrain to the panel using the larger of the two size ratios, so the map fills
        /// the view in both directions. Example: a 600x400 box over a 200x200 terrain gives max(3,
        /// 2) = 3.
        /// </summary>
        protected virtual void Layer_LayerInit(ZoneLayer layer)
        {
            float scale = Math.Max(
                this.pictureBox1.Width / battle.Layer.Terrain.TotalWidth,
                this.pictureBox1.Height / battle.Layer.Terrain.TotalHeight);
            this.display.setCameraScale(scale, scale);
        }

        /// <summary>
        /// Applies the toolbar's current guard and auto-focus settings to each actor as it joins,
        /// so a new actor matches the buttons.
        /// </summary>
        protected virtual void Layer_ActorAdded(ZoneLayer layer, ZoneActor actor)
        {
            actor.SendUnitGuard(this.btn_Guard.Checked);
            actor.IsSkillAutoFocusTarget = this.btn_autoFocus.Checked;
        }

        /// <summary>
        /// Shows a modal box for test messages and for server exception messages, including the
        /// server stack trace; all other message types are ignored here.
        /// </summary>
        protected virtual void Layer_MessageReceived(ZoneLayer layer, CommonLang.Protocol.IMessage e)
        {
            if (e is TestMessageBox)
            {
                TestMessageBox msgBox = e as TestMessageBox;
                MessageBox.Show(msgBox.msg, e.GetType().Name);
            }
            else if (e is ServerExceptionB2C)
            {
                ServerExceptionB2C serverException = e as ServerExceptionB2C;
                MessageBox.Show(serverException.Message + "\n" + serverException.StackTrace, e.GetType().Name);
            }
        }

        /// <summary>
        /// Raised at the end of a Start that had DataRoot.
        /// </summary>
        public event PanelAbstractClient.OnPanelLoadedHandler OnPanelLoaded
        {
            add { event_OnPanelLoaded += value; }
            remove { event_OnPanelLoaded -= value; }
        }

        /// <summary>
        /// Raised from the Disposed handler, and only if a display had been created.
        /// </summary>
        public event PanelAbstractClient.OnPanelClosedHandler OnPanelClosed
        {
            add { event_OnPanelClosed += value; }
            remove { event_OnPanelClosed -= value; }
        }

        /// <summary>
        /// Raised each tick after syncUI and before the display advances.
        /// </summary>
        public event PanelAbstractClient.OnTimerBeginUpdateHandler OnTimerBeginUpdate
        {
            add { event_OnTimerBeginUpdate += value; }
            remove { event_OnTimerBeginUpdate -= value; }
        }

        /// <summary>
        /// Raised each tick after the display has advanced and flushed, before the repaint.
        /// </summary>
        public event PanelAbstractClient.OnTimerUpdateHandler OnTimerUpdate
        {
            add { event_OnTimerUpdate += value; }
            remove { event_OnTimerUpdate -= value; }
        }

        public event PanelAbstractClient.OnNetworkViewClickedHandler OnNetworkViewClicked
        {
            add { event_OnNetworkViewClicked += value; }
            remove { event_OnNetworkViewClicked -= value; }
        }

        public event PanelAbstractClient.OnExitClickedHandler OnExitClicked
        {
            add { event_OnExitClicked += value; }
            remove { event_OnExitClicked -= value; }
        }

        public event PanelAbstractClient.DisplayActor_OnRenderHandler DisplayActor_OnRender
        {
            add { event_DisplayActor_OnRender += value; }
            remove { event_DisplayActor_OnRender -= value; }
        }

        public event PanelAbstractClient.DisplayLayer_OnRenderHUDHandler DisplayLayer_OnRenderHUD
        {
            add { event_DisplayLayer_OnRenderHUD += value; }
            remove { event_DisplayLayer_OnRenderHUD -= value; }
        }

        public event PanelAbstractClient.DisplayLayer_OnRenderLayerHandler DisplayLayer_OnRenderLayer
        {
            add { event_DisplayLayer_OnRenderLayer += value; }
            remove { event_DisplayLayer_OnRenderLayer -= value; }
        }

        // 图层更新交互

        public virtual void syncUI()
        {
            // Each tick, brings the toolbar back in line with the layer: exactly the button for
            // the current sync mode stays checked, even if the user has toggled another, and the
            // guard button follows the actor's real guard state.
            foreach (ToolStripButton item in this.drop_SyncMode.DropDownItems)
            {
                item.Checked = (((SyncMode)item.Tag) == battle.Layer.ActorSyncMode);
            }
            if (this.btn_Guard.Checked != this.IsActorGuard)
            {
                this.btn_Guard.Checked = this.IsActorGuard;
            }
        }
        /// <summary>
        /// One frame: sync the toolbar, raise the begin event, advance the display, flush, raise
        /// the update event, bind the actor unit if needed, then repaint and relabel the turbo
        /// button.
        /// </summary>
        public virtual void updateBattle(int intervalMS)
        {
            this.syncUI();
            // 战斗更新
            if (event_OnTimerBeginUpdate != null) event_OnTimerBeginUpdate(intervalMS);
            // Splits the scaled time into steps no longer than one real interval. Example: 40 ms
            // at TurboX 2.5 gives 100 ms, run as 40, 40 and 20. At 0.1 it gives 4 ms, run as one
            // step of 4. A result of 0 or less, such as on the first tick, runs no step.
            int turboMS = (int)(intervalMS * TurboX);
            while (turboMS > 0)
            {
                int delta = Math.Min(turboMS, intervalMS);
                this.display.update(delta);
                turboMS -= intervalMS;
            }
            // Called once per tick after all update steps, however many steps ran.
            this.display.update_flush();
            // 渲染更新
            if (event_OnTimerUpdate != null) { event_OnTimerUpdate(intervalMS); }

            // 一次性绑定
            if (displayActor == null && display.DisplayActor != null)
            {
                // Subscribes once; the Disposed handler removes this same subscription.
                displayActor = display.DisplayActor;
                displayActor.OnRender += actor_render;
            }

            // Refresh repaints immediately, so pictureBox1_Paint runs inside this tick.
            this.pictureBox1.Refresh();
            btnTurbo.Text = "加速x" + TurboX;
        }

        /// <summary>
        /// Measures real elapsed milliseconds with CUtils.CurrentTimeMS. Any exception from the
        /// frame is shown in a message box; the timer itself keeps running.
        /// </summary>
        protected virtual void timer1_Tick(object sender, EventArgs e)
        {
            try {
                long currTime = CUtils.CurrentTimeMS;
                if (this.mLastUpdateTime == 0) this.mLastUpdateTime = currTime;
                int intervalMS = (int)(currTime - this.mLastUpdateTime);
                this.mLastUpdateTime = currTime;
                this.updateBattle(intervalMS);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards the bound actor unit's render callback to DisplayActor_OnRender subscribers.
        /// </summary>
        private void actor_render(Graphics g, DisplayGameUnit unit)
        {
            if (event_DisplayActor_OnRender != null)
            {
                event_DisplayActor_OnRender(g, unit);
            }
        }
        /// <summary>
        /// Forwards the display's HUD render to the panel's subscribers, without the world
        /// argument.
        /// </summary>
        private void display_OnRenderHUD(Graphics g, DisplayLayerWorld world)
        {
            // render 后
            if (event_DisplayLayer_OnRenderHUD != null )
            {
                event_DisplayLayer_OnRenderHUD(g);
            }
        }
        private void display_OnRenderLayer(Graphics g, DisplayLayerWorld world)
        {
            // render 后
            if (event_DisplayLayer_OnRenderLayer != null)
            {
                event_DisplayLayer_OnRenderLayer(g);
            }
        }
        /// <summary>
        /// Sets the layer's sync mode from the clicked button's Tag; syncUI then fixes the check
        /// marks on the next tick.
        /// </summary>
        protected virtual void item_SyncMode_Click(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            if (button != null)
            {
                battle.Layer.ActorSyncMode = (SyncMode)button.Tag;
            }
        }
        /// <summary>
        /// Shift plus a key uses an item. Otherwise the key launches a skill at the selected object
        /// if there is one, or else at the last cursor world position. Errors go to the console
        /// only.
        /// </summary>
        protected virtual void pictureBox1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Shift)
                {
                    this.display.ActorUseItem(e);
                }
                else
                {
                    if (display.SelectedObject != null)
                    {
                        this.display.ActorLaunchSkill(e, display.SelectedObject.ZoneObjectData);
                    }
                    else
                    {
                        this.display.ActorLaunchSkill(e, mouseX, mouseY);
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected virtual void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // Focuses the picture box so that its KeyDown handler receives the following key
            // presses.
            pictureBox1.Focus();
            try
            {
                if (this.battle != null)
                {
                    this.pic_lastMouseDown = new Vector2(e.Location.X, e.Location.Y);
                    this.pic_lastCameraPos = new Vector2(this.display.CameraX, this.display.CameraY);
                    // Converts the click to world coordinates and stores them in mouseX and
                    // mouseY, which later key presses and pick checks use.
                    float realmouseX = this.mouseX = this.display.screenToWorldX(e.X);
                    float realmouseY = this.mouseY = this.display.screenToWorldY(e.Y);
                    if (e.Button == MouseButtons.Left)
                    {
                        // 左键
                        if (Keyboard.IsShiftDown)
                        {
                            // Shift plus left click sends a normal attack aimed at the clicked
                            // world point.
                            this.BattleClient.Actor.SendUnitLaunchNormalAttack(realmouseX, realmouseY);
                        }
                        else
                        {
                            DisplayLayerObject targetObject = display.PickObject(realmouseX, realmouseY);
                            // A pickable item under the cursor takes priority over the object the
                            // display picked at that point.
                            ZoneItem pickItem = pictureBox1_CheckPickItem();
                            if (pickItem != null)
                            {
                                this.BattleClient.Actor.SendUnitPickObject(pickItem.ObjectID);
                            }
                            else if (targetObject is DisplayGameUnit)
                            {
                                DisplayGameUnit targetUnit = targetObject as DisplayGameUnit;
                                // A unit of another force becomes the focus target, a unit of the
                                // actor's own force is picked, a game item is picked, and a spell
                                // is ignored.
                                if (targetUnit.Data.Force != this.BattleClient.Actor.Force)
                                {
                                    this.BattleClient.Actor.SendUnitFocuseTarget(targetObject.ObjectID);
                                }
                                else
                                {
                                    this.BattleClient.Actor.SendUnitPickObject(targetObject.ObjectID);
                                }
                            }
                            else if (targetObject is DisplayGameItem)
                            {
                                this.BattleClient.Actor.SendUnitPickObject(targetObject.ObjectID);
                            }
                            else if (targetObject is DisplayGameSpell)
                            {
                                // nothing 
                            }
                        }

                    }
                    else if (e.Button == MouseButtons.Right)
                    {
                        // 右键
                        // 自由视角下，右键是拖拽镜头
                        if (IsFreeView)
                        {
                        }
                        else
                        {
                            // 普通模式下，右键是移动、追击
                            if (Keyboard.GetKeyState(Keys.A))
                            {
                                // With A held, guard mode sends an attack-move with true as the
                                // last argument; without guard, a move agent toward the cursor is
                                // added to the actor.
                                if (this.BattleClient.Actor.IsGuard)
                                {
                                    this.BattleClient.Actor.SendUnitAttackMoveTo(realmouseX, realmouseY, true);
                                }
                                else
                                {
                                    this.BattleClient.Actor.AddAgent(new ActorMoveAgent(mouseX, mouseY, 0.1f, UnitActionStatus.ForceStay, true, null, 3));
                                }
                            }
                            else
                            {
                                // Without A, guard mode sends an attack-move with false; otherwise
                                // the actor gets an axis command made of the world offset from its
                                // position to the cursor.
                                if (this.BattleClient.Actor.IsGuard)
                                {
                                    this.BattleClient.Actor.SendUnitAttackMoveTo(realmouseX, realmouseY, false);
                                }
                                else
                                {
                                    this.BattleClient.Actor.SendUnitAxis((mouseX - this.BattleClient.Actor.X), (mouseY - this.BattleClient.Actor.Y), false);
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

        protected virtual void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.battle != null)
                {
                    float realmouseX = this.mouseX = this.display.screenToWorldX(e.X);
                    float realmouseY = this.mouseY = this.display.screenToWorldY(e.Y);
                    {
                        // In follow mode, holding Shift while moving turns the actor to face the
                        // cursor.
                        if (IsFreeView)
                        {
                        }
                        else
                        {
                            if (Keyboard.IsShiftDown)
                            {
                                this.BattleClient.Actor.SendUnitFaceTo(realmouseX, realmouseY); 
                            }
                        }
                    }
                    if (e.Button == MouseButtons.Left)
                    {

                    }
                    else if (e.Button == MouseButtons.Right)
                    {
                        // 按着右键
                        if (IsFreeView)
                        {
                            // 自由视角下，右键是拖拽镜头
                            if (pic_lastMouseDown != null)
                            {
                                // Camera = saved camera + world size of (down point − current
                                // point). Example: pressing at x=100 and dragging to x=150 adds
                                // the world size of −50 px to the saved camera X.
                                float worldDeltaX = this.display.screenToWorldSizeX(pic_lastMouseDown.X - e.X);
                                float worldDeltaY = this.display.screenToWorldSizeY(pic_lastMouseDown.Y - e.Y);
                                this.display.setCamera(this.pic_lastCameraPos.X + worldDeltaX, this.pic_lastCameraPos.Y + worldDeltaY);
                            }
                        }
                        else
                        {
                            // 普通模式下，一直按着右键是移动
                            if (this.BattleClient.Actor.IsGuard)
                            {
                                this.BattleClient.Actor.SendUnitMove(realmouseX, realmouseY);
                            }
                            else
                            {
                                this.BattleClient.Actor.SendUnitAxis((float)Math.Atan2((mouseY - this.BattleClient.Actor.Y), (mouseX - this.BattleClient.Actor.X)), false);
                            }
                        }
                    }
                    // Runs only to update the cursor shape; the returned item is ignored.
                    this.pictureBox1_CheckPickItem();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Any button release clears the drag anchors and, if an actor exists, sends a stop-move,
        /// which ends the steering started by a right button.
        /// </summary>
        protected virtual void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            pic_lastMouseDown = null;
            pic_lastCameraPos = null;

            if (this.battle !=null)
            {
                this.mouseX = this.display.screenToWorldX(e.X);
                this.mouseY = this.display.screenToWorldY(e.Y);
                if (this.battle.Actor != null)
                {
                    this.battle.Actor.SendUnitStopMove();
                }
            }
        }

        protected virtual void pictureBox1_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                // Each wheel event zooms by a factor of 1.1 according to the sign of its delta.
                // Example: scale 1.0 becomes 1.1 when the wheel turns up and about 0.909 when it
                // turns down.
                int direct = CMath.getDirect(e.Delta);
                if (direct > 0)
                {
                    float scale = this.display.getCameraScale() * 1.1f;
                    this.display.setCameraScale(scale, scale) ;
                }
                else if (direct < 0)
                {
                    float scale = this.display.getCameraScale() / 1.1f;
                    this.display.setCameraScale(scale, scale);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Repaints even when the zoom threw an exception.
            this.pictureBox1.Refresh();
        }

        protected virtual void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            if (this.battle != null && this.battle.Layer != null)
            {
                try
                {

                    // The window is reset to the box size on every paint, so resizing the panel
                    // takes effect on the next frame.
                    this.display.setWindow(new RectangleF(0f, 0f, this.pictureBox1.Width, this.pictureBox1.Height));
                    if (!this.IsFreeView && this.battle.Actor != null)
                    {
                        // Outside free view, centres the camera on the actor before rendering,
                        // which overrides any panning.
                        this.display.setCamera(this.battle.Actor.X, this.battle.Actor.Y);
                    }
                    this.display.render(e.Graphics);
                    pictureBox1_CheckPickItem();
                }
                catch (Exception exc)
                {
                    // Paint errors are logged through log, not shown, so a failing render does not
                    // bring up a dialog every frame.
                    this.log.Error(exc.Message, exc);
                }
            }
        }

        /// <summary>
        /// Sets the cursor to Default, then to Hand only when the item nearest the actor lies under
        /// the cursor, tested by CMath.includeRoundPoint against the item's position and its
        /// BodySize. Returns that item, or null when there is no actor, no nearby item, or the
        /// cursor is elsewhere.
        /// </summary>
        protected virtual ZoneItem pictureBox1_CheckPickItem()
        {
            if (this.BattleClient.Actor != null)
            {
                this.pictureBox1.Cursor = Cursors.Default;
                ZoneItem item = this.BattleClient.Layer.GetNearPickableItem(this.BattleClient.Actor);
                if (item != null)
                {
                    if (CMath.includeRoundPoint(item.X, item.Y, item.Info.BodySize, this.mouseX, this.mouseY))
                    {
                        this.pictureBox1.Cursor = Cursors.Hand;
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// CheckOnClick has already flipped Checked before this runs, so the state that is sent is
        /// the new one.
        /// </summary>
        private void btn_Guard_Click(object sender, EventArgs e)
        {
            if (battle.Layer != null)
            {
                if (battle.Actor != null)
                {
                    this.battle.Actor.SendUnitGuard(this.btn_Guard.Checked);
                }
            }
        }
        private void btn_autoFocus_Click(object sender, EventArgs e)
        {
            if (battle.Layer != null)
            {
                if (battle.Actor != null)
                {
                    this.battle.Actor.IsSkillAutoFocusTarget = this.btn_autoFocus.Checked;
                }
            }
        }

        /// <summary>
        /// Sends one cancel request for each buff ID in the list that GetBuffStatus returns.
        /// </summary>
        private void btn_CleanBuffs_Click(object sender, EventArgs e)
        {
            if (this.battle.Actor != null)
            {
                var bufs = this.battle.Actor.GetBuffStatus();
                foreach (var buf in bufs)
                {
                    this.battle.Actor.SendCancelBuff(buf.Data.ID);
                }
            }
        }

        /// <summary>
        /// Sends a pick for the selected unit whatever its force, unlike a left click, which
        /// focuses enemy units.
        /// </summary>
        private void pickUnitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.DisplayWorld.SelectedObject != null && this.DisplayWorld.SelectedObject is DisplayGameUnit)
            {
                DisplayGameUnit unit = this.DisplayWorld.SelectedObject as DisplayGameUnit;
                this.BattleClient.Actor.SendUnitPickObject(unit.ObjectID);
            }
        }

        private void btn_FreeView_Click(object sender, EventArgs e)
        {
        }

        private void btn_Exit_Click(object sender, EventArgs e)
        {
            if (this.event_OnExitClicked != null) this.event_OnExitClicked();
        }

        private void btn_NewView_Click(object sender, EventArgs e)
        {
            if (this.event_OnNetworkViewClicked != null) this.event_OnNetworkViewClicked();
        }

        private void btn_1X_Click(object sender, EventArgs e)
        {
            TurboX = 1;
        }

        private void btn_2X_Click(object sender, EventArgs e)
        {
            TurboX = 2;
        }

        private void btn_3X_Click(object sender, EventArgs e)
        {
            TurboX = 3;
        }

        private void btn_4X_Click(object sender, EventArgs e)
        {
            TurboX = 4;
        }

        private void btn_5X_Click(object sender, EventArgs e)
        {
            TurboX = 5;
        }

        private void btn_10X_Click(object sender, EventArgs e)
        {
            TurboX = 10;
        }

        private void btn_0_5X_Click(object sender, EventArgs e)
        {
            TurboX = 0.5f;
        }

        private void btn_0_1X_Click(object sender, EventArgs e)
        {
            TurboX = 0.1f;
        }

        /// <summary>
        /// Cancelling the dialog or entering text that does not parse leaves TurboX unchanged.
        /// </summary>
        private void btn_TurboX_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string t = G2DTextDialog.Show(TurboX.ToString(), "设置加速倍率");
            float tx = 1;
            if (t != null && float.TryParse(t, out tx))
            {
                TurboX = tx;
            }
        }

        /// <summary>
        /// components holds timer1, so disposing the panel also disposes the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The timer is created disabled at 1000 ms until Start sets the frame
        /// rate and enables it; guard starts unchecked, auto-focus starts checked, and the exit
        /// button starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PanelAbstractClient));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.toolStrip1 = new ToolStrip();
            this.toolStripDropDownButton2 = new ToolStripDropDownButton();
            this.btn_FreeView = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripSeparator();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripButton1 = new ToolStripButton();
            this.drop_SyncMode = new ToolStripDropDownButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.btn_Guard = new ToolStripButton();
            this.btn_autoFocus = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.btnTurbo = new ToolStripDropDownButton();
            this.btn_0_1X = new ToolStripMenuItem();
            this.btn_0_5X = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.btn_1X = new ToolStripMenuItem();
            this.btn_2X = new ToolStripMenuItem();
            this.btn_3X = new ToolStripMenuItem();
            this.btn_4X = new ToolStripMenuItem();
            this.btn_5X = new ToolStripMenuItem();
            this.btn_10X = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.btn_TurboX = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripDropDownButton1 = new ToolStripDropDownButton();
            this.btn_CleanBuffs = new ToolStripMenuItem();
            this.pickUnitToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.btn_Exit = new ToolStripButton();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.Black;
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.Location = new Point(0, 25);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(695, 617);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseDown += new MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseUp += new MouseEventHandler(this.pictureBox1_MouseUp);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripDropDownButton2,
            this.toolStripSeparator2,
            this.toolStripButton1,
            this.drop_SyncMode,
            this.toolStripSeparator1,
            this.btn_Guard,
            this.btn_autoFocus,
            this.toolStripSeparator3,
            this.btnTurbo,
            this.toolStripSeparator4,
            this.toolStripDropDownButton1,
            this.toolStripSeparator5,
            this.btn_Exit});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(695, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripDropDownButton2
            // 
            this.toolStripDropDownButton2.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton2.DropDownItems.AddRange(new ToolStripItem[] {
            this.btn_FreeView,
            this.toolStripMenuItem3});
            this.toolStripDropDownButton2.Image = ((Image)(resources.GetObject("toolStripDropDownButton2.Image")));
            this.toolStripDropDownButton2.ImageTransparentColor = Color.Magenta;
            this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            this.toolStripDropDownButton2.Size = new Size(45, 22);
            this.toolStripDropDownButton2.Text = "显示";
            // 
            // btn_FreeView
            // 
            this.btn_FreeView.CheckOnClick = true;
            this.btn_FreeView.Name = "btn_FreeView";
            this.btn_FreeView.Size = new Size(124, 22);
            this.btn_FreeView.Text = "自由视角";
            this.btn_FreeView.Click += new EventHandler(this.btn_FreeView_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new Size(121, 6);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton1.Image = ((Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new Size(60, 22);
            this.toolStripButton1.Text = "网络监视";
            this.toolStripButton1.Click += new EventHandler(this.btn_NewView_Click);
            // 
            // drop_SyncMode
            // 
            this.drop_SyncMode.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.drop_SyncMode.Image = ((Image)(resources.GetObject("drop_SyncMode.Image")));
            this.drop_SyncMode.ImageTransparentColor = Color.Magenta;
            this.drop_SyncMode.Name = "drop_SyncMode";
            this.drop_SyncMode.Size = new Size(69, 22);
            this.drop_SyncMode.Text = "同步模式";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 25);
            // 
            // btn_Guard
            // 
            this.btn_Guard.CheckOnClick = true;
            this.btn_Guard.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btn_Guard.Image = GameEditorPlugin.Properties.Resources.icon_res_9;
            this.btn_Guard.ImageTransparentColor = Color.Magenta;
            this.btn_Guard.Name = "btn_Guard";
            this.btn_Guard.Size = new Size(23, 22);
            this.btn_Guard.Text = "自动战斗";
            this.btn_Guard.Click += new EventHandler(this.btn_Guard_Click);
            // 
            // btn_autoFocus
            // 
            this.btn_autoFocus.Checked = true;
            this.btn_autoFocus.CheckOnClick = true;
            this.btn_autoFocus.CheckState = CheckState.Checked;
            this.btn_autoFocus.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btn_autoFocus.Image = GameEditorPlugin.Properties.Resources.icon_affect;
            this.btn_autoFocus.ImageTransparentColor = Color.Magenta;
            this.btn_autoFocus.Name = "btn_autoFocus";
            this.btn_autoFocus.Size = new Size(23, 22);
            this.btn_autoFocus.Text = "自动瞄准";
            this.btn_autoFocus.Click += new EventHandler(this.btn_autoFocus_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 25);
            // 
            // btnTurbo
            // 
            this.btnTurbo.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnTurbo.DropDownItems.AddRange(new ToolStripItem[] {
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
            this.btnTurbo.ImageTransparentColor = Color.Magenta;
            this.btnTurbo.Name = "btnTurbo";
            this.btnTurbo.Size = new Size(45, 22);
            this.btnTurbo.Text = "加速";
            // 
            // btn_0_1X
            // 
            this.btn_0_1X.Name = "btn_0_1X";
            this.btn_0_1X.Size = new Size(136, 22);
            this.btn_0_1X.Text = "0.1X";
            this.btn_0_1X.Click += new EventHandler(this.btn_0_1X_Click);
            // 
            // btn_0_5X
            // 
            this.btn_0_5X.Name = "btn_0_5X";
            this.btn_0_5X.Size = new Size(136, 22);
            this.btn_0_5X.Text = "0.5X";
            this.btn_0_5X.Click += new EventHandler(this.btn_0_5X_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(133, 6);
            // 
            // btn_1X
            // 
            this.btn_1X.Name = "btn_1X";
            this.btn_1X.Size = new Size(136, 22);
            this.btn_1X.Text = "1X";
            this.btn_1X.Click += new EventHandler(this.btn_1X_Click);
            // 
            // btn_2X
            // 
            this.btn_2X.Name = "btn_2X";
            this.btn_2X.Size = new Size(136, 22);
            this.btn_2X.Text = "2X";
            this.btn_2X.Click += new EventHandler(this.btn_2X_Click);
            // 
            // btn_3X
            // 
            this.btn_3X.Name = "btn_3X";
            this.btn_3X.Size = new Size(136, 22);
            this.btn_3X.Text = "3X";
            this.btn_3X.Click += new EventHandler(this.btn_3X_Click);
            // 
            // btn_4X
            // 
            this.btn_4X.Name = "btn_4X";
            this.btn_4X.Size = new Size(136, 22);
            this.btn_4X.Text = "4X";
            this.btn_4X.Click += new EventHandler(this.btn_4X_Click);
            // 
            // btn_5X
            // 
            this.btn_5X.Name = "btn_5X";
            this.btn_5X.Size = new Size(136, 22);
            this.btn_5X.Text = "5X";
            this.btn_5X.Click += new EventHandler(this.btn_5X_Click);
            // 
            // btn_10X
            // 
            this.btn_10X.Name = "btn_10X";
            this.btn_10X.Size = new Size(136, 22);
            this.btn_10X.Text = "10X";
            this.btn_10X.Click += new EventHandler(this.btn_10X_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new Size(133, 6);
            // 
            // btn_TurboX
            // 
            this.btn_TurboX.Name = "btn_TurboX";
            this.btn_TurboX.Size = new Size(136, 22);
            this.btn_TurboX.Text = "自定义速度";
            this.btn_TurboX.Click += new EventHandler(this.btn_TurboX_ToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 25);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] {
            this.btn_CleanBuffs,
            this.pickUnitToolStripMenuItem});
            this.toolStripDropDownButton1.Image = ((Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new Size(45, 22);
            this.toolStripDropDownButton1.Text = "功能";
            // 
            // btn_CleanBuffs
            // 
            this.btn_CleanBuffs.Name = "btn_CleanBuffs";
            this.btn_CleanBuffs.Size = new Size(153, 22);
            this.btn_CleanBuffs.Text = "清除所有BUFF";
            this.btn_CleanBuffs.Click += new EventHandler(this.btn_CleanBuffs_Click);
            // 
            // pickUnitToolStripMenuItem
            // 
            this.pickUnitToolStripMenuItem.Name = "pickUnitToolStripMenuItem";
            this.pickUnitToolStripMenuItem.Size = new Size(153, 22);
            this.pickUnitToolStripMenuItem.Text = "PickUnit";
            this.pickUnitToolStripMenuItem.Click += new EventHandler(this.pickUnitToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(6, 25);
            // 
            // btn_Exit
            // 
            this.btn_Exit.Alignment = ToolStripItemAlignment.Right;
            this.btn_Exit.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btn_Exit.Image = GameEditorPlugin.Properties.Resources.icon_error;
            this.btn_Exit.ImageTransparentColor = Color.Magenta;
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(23, 22);
            this.btn_Exit.Text = "断开并退出";
            this.btn_Exit.Visible = false;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // PanelAbstractClient
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.toolStrip1);
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "PanelAbstractClient";
            this.Size = new Size(695, 642);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
