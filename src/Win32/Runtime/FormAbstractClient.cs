/*
 * Hosts a battle view in a WinForms form. The form contains one docked PanelAbstractClient. OnLoad
 * connects the panel's load, close, timer, click and render events to virtual hooks, which are
 * empty here, and then starts the panel with a BattleFactory. The factory passes every request for
 * data, battle or display back to the form's virtual DataRoot, GenBattle and GenDisplay, which
 * return null in this class. A subclass supplies a real battle by overriding those three members
 * and handles events by overriding the hooks.
 */
using CommonAI;
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonAI.ZoneClient;
using CommonAI.Zone.ZoneEditor;
using CommonAI.Zone.Replay;
using CommonAIClient.Client;
using CommonLang;
using GameEditorPlugin.Win32.BattleClient;
using Microsoft.Win32;
using System.Windows.Forms;
using System;
using System.Drawing;
namespace GameEditorPlugin.Win32.Runtime
{
    public class FormAbstractClient : System.Windows.Forms.Form
    {
        public float TurboX
        {
            get;
            set;
        }
        public bool IsFreeView
        {
            get;
            set;
        }

        /// <summary>
        /// Created by InitializeComponent in the constructor, so it already exists when OnLoad
        /// subscribes to its events.
        /// </summary>
        public PanelAbstractClient BattlePanel;

        private System.ComponentModel.IContainer components = null;
        public FormAbstractClient() : base()
        {
            InitializeComponent();
        }
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // Handlers are attached before Start so the hooks are already in place when the panel
            // begins running.
            this.BattlePanel.OnPanelLoaded += new PanelAbstractClient.OnPanelLoadedHandler(this.OnLoaded);
            this.BattlePanel.OnPanelClosed += new PanelAbstractClient.OnPanelClosedHandler(this.OnClose);
            this.BattlePanel.OnTimerBeginUpdate += new PanelAbstractClient.OnTimerBeginUpdateHandler(this.OnBeginUpdate);
            this.BattlePanel.OnTimerUpdate += new PanelAbstractClient.OnTimerUpdateHandler(this.OnUpdate);
            this.BattlePanel.OnNetworkViewClicked += new PanelAbstractClient.OnNetworkViewClickedHandler(this.OnNetworkViewClicked);
            this.BattlePanel.DisplayActor_OnRender += new PanelAbstractClient.DisplayActor_OnRenderHandler(this.DisplayActor_OnRender);
            this.BattlePanel.DisplayLayer_OnRenderHUD += new PanelAbstractClient.DisplayLayer_OnRenderHUDHandler(this.DisplayLayer_OnRenderHUD);
            this.BattlePanel.DisplayLayer_OnRenderLayer += new PanelAbstractClient.DisplayLayer_OnRenderLayerHandler(this.DisplayLayer_OnRenderLayer);
            // The panel receives a factory bound to this form, so it gets templates, battle and
            // display through the form's overridable members.
            this.BattlePanel.Start(new BattleFactory(this));
        }

        /// <summary>
        /// Adapter that satisfies IAbstractBattleFactory by forwarding each member to the owning
        /// form, so overrides in a subclass of the form take effect.
        /// </summary>
        public class BattleFactory : IAbstractBattleFactory
        {
            public readonly FormAbstractClient form;
            public BattleFactory(FormAbstractClient form)
            {
                this.form = form;
            }

            public EditorTemplates DataRoot
            {
                get
                {
                    return this.form.DataRoot;
                }
            }

            public AbstractBattle GenBattle()
            {
                return form.GenBattle();
            }

            public DisplayLayerWorld GenDisplay(PictureBox control)
            {
                return this.form.GenDisplay(control);
            }

        }
        /// <summary>
        /// Returns null here; a subclass supplies the templates the panel works with.
        /// </summary>
        public virtual EditorTemplates DataRoot
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Returns null here; a subclass overrides it to build the battle the panel runs.
        /// </summary>
        public virtual AbstractBattle GenBattle()
        {
            return null;
        }
        public virtual DisplayLayerWorld GenDisplay(PictureBox control)
        {
            return null;
        }

        /// <summary>
        /// Each hook below is wired to a panel event in OnLoad and does nothing here, so a subclass
        /// overrides only the ones it needs.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }
        protected virtual void OnClose()
        {
        }
        protected virtual void OnBeginUpdate(int intervalMS)
        {
        }
        protected virtual void OnUpdate(int intervalMS)
        {
        }
        protected virtual void OnNetworkViewClicked()
        {
        }
        protected virtual void DisplayActor_OnRender(Graphics g, DisplayGameUnit unit)
        {
        }
        protected virtual void DisplayLayer_OnRenderHUD(Graphics g)
        {
        }
        protected virtual void DisplayLayer_OnRenderLayer(Graphics g)
        {
        }
        private void BattlePanel_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Contained components are released only on an explicit Dispose, not during finalization.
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
        /// The panel fills the form at the same 695x642 size and starts with RenderFPS 1 and TurboX
        /// 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.BattlePanel = new GameEditorPlugin.Win32.Runtime.PanelAbstractClient();
            this.SuspendLayout();
            // 
            // BattlePanel
            // 
            this.BattlePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BattlePanel.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.BattlePanel.Location = new System.Drawing.Point(0, 0);
            this.BattlePanel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.BattlePanel.Name = "BattlePanel";
            this.BattlePanel.RenderFPS = 1;
            this.BattlePanel.Size = new System.Drawing.Size(695, 642);
            this.BattlePanel.TabIndex = 0;
            this.BattlePanel.TurboX = 1;
            this.BattlePanel.Load += new System.EventHandler(this.BattlePanel_Load);
            // 
            // FormAbstractClient
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(695, 642);
            this.Controls.Add(this.BattlePanel);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FormAbstractClient";
            this.Text = "FormAbstractClient";
            this.ResumeLayout(false);

        }
    }
}
