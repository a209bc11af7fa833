using CommonAI.Zone;
using CommonAI.ZoneClient;
using CommonAIClient.Client;
using CommonLang;
using CommonLang.Property;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace GameEditorPlugin.Win32.BattleClient
{
    /// <summary>
    /// Draws a battle's client layer: one display object per unit, item, spell and flag of the layer,
    /// added and dropped as they come and go. update steps the battle through clientUpdate unless
    /// paused; the actor is driven by skill and item keys.
    /// </summary>
    public class DisplayLayerWorld : DisplayTerrain
    {
        public delegate void OnRenderHandler(Graphics g, DisplayLayerWorld world);

        /// <summary>Drawn in screen space after everything else.</summary>
        public event OnRenderHandler OnRenderHUD;
        /// <summary>Drawn in world space after the objects.</summary>
        public event OnRenderHandler OnRenderLayer;

        public static Pen pen_white = new Pen(Color.White);

        [Desc("显示血条", "show")]
        public bool ShowHP = false;
        [Desc("显示伤害数字", "show")]
        public bool ShowLog = false;
        [Desc("显示受击范围", "show")]
        public bool ShowDamageRange = false;
        [Desc("显示攻击范围", "show")]
        public bool ShowAttackRange = false;
        [Desc("显示警戒范围", "show")]
        public bool ShowGuardRange = false;
        [Desc("显示装饰物名字", "show")]
        public bool ShowFlagName = false;

        /// <summary>A paused world does not step its battle.</summary>
        public bool Pause { get; set; }
        public AbstractBattle Client { get; private set; }
        public ZoneLayer Layer { get { return Client == null ? null : Client.Layer; } }
        public DisplayLayerObject SelectedObject { get; set; }
        public DisplayGameUnit DisplayActor { get; private set; }

        private readonly Dictionary<ZoneObject, DisplayLayerObject> objects = new Dictionary<ZoneObject, DisplayLayerObject>();
        private readonly List<DisplayGameFlag> flags = new List<DisplayGameFlag>();
        private readonly List<FloatingLog> logs = new List<FloatingLog>();
        private readonly Font log_font = new Font("微软雅黑", 10, FontStyle.Bold);
        private readonly SolidBrush log_brush = new SolidBrush(Color.Yellow);
        private int pass_ms;
        private KeyFilter key_filter;

        /// <summary>A text that rises above a world point and fades out.</summary>
        private class FloatingLog
        {
            public const int LIFE_MS = 1000;
            public string Text;
            public float X, Y;
            public int AgeMS;
        }

        /// <summary>Binds the battle and its layer; the layer's objects get display objects as they come.</summary>
        public virtual void InitClient(AbstractBattle client)
        {
            this.Client = client;
            ZoneLayer layer = client.Layer;
            layer.LayerInit += (ZoneLayer l) => InitTerrain(l.Terrain);
            layer.ObjectAdded += layer_ObjectAdded;
            layer.ObjectRemoved += layer_ObjectRemoved;
            layer.FlagAdded += layer_FlagAdded;
            layer.ActorAdded += layer_ActorAdded;
            if (layer.Terrain != null) InitTerrain(layer.Terrain);
            foreach (ZoneObject o in layer.Objects) layer_ObjectAdded(layer, o);
            foreach (ZoneFlag f in layer.Flags) layer_FlagAdded(layer, f);
        }

        private void layer_ObjectAdded(ZoneLayer layer, ZoneObject obj)
        {
            DisplayLayerObject d = null;
            if (obj is ZoneUnit) d = new DisplayGameUnit(this, obj as ZoneUnit);
            else if (obj is ZoneItem) d = new DisplayGameItem(this, obj as ZoneItem);
            else if (obj is ZoneSpell) d = new DisplayGameSpell(this, obj as ZoneSpell);
            if (d != null) objects[obj] = d;
            if (obj == layer.Actor) DisplayActor = d as DisplayGameUnit;
        }

        private void layer_ObjectRemoved(ZoneLayer layer, ZoneObject obj)
        {
            DisplayLayerObject d;
            if (objects.TryGetValue(obj, out d))
            {
                objects.Remove(obj);
                if (SelectedObject == d) SelectedObject = null;
            }
        }

        private void layer_FlagAdded(ZoneLayer layer, ZoneFlag flag)
        {
            flags.Add(flag is ZoneEditorDecoration ? new DisplayGameDecoration(this, flag as ZoneEditorDecoration) : new DisplayGameFlag(this, flag));
        }

        private void layer_ActorAdded(ZoneLayer layer, ZoneActor actor)
        {
            DisplayLayerObject d;
            if (objects.TryGetValue(actor, out d)) DisplayActor = d as DisplayGameUnit;
        }

        #region update
        public void update(int intervalMS)
        {
            if (!Pause && Client != null)
            {
                clientUpdate(intervalMS);
                pass_ms += intervalMS;
            }
        }

        /// <summary>Steps the battle by one interval. A local battle also steps its zone (DisplayBattleLocal).</summary>
        protected virtual void clientUpdate(int intervalMS)
        {
            Client.BeginUpdate(intervalMS);
            Client.Update();
        }

        /// <summary>Ends a frame: the floating logs age by the time the frame stepped.</summary>
        public void update_flush()
        {
            foreach (FloatingLog log in logs) log.AgeMS += pass_ms;
            logs.RemoveAll(log => log.AgeMS >= FloatingLog.LIFE_MS);
            pass_ms = 0;
        }

        /// <summary>Floats the text up from the world point; drawn while ShowLog is on.</summary>
        public void showLog(string text, float x, float y)
        {
            logs.Add(new FloatingLog() { Text = text, X = x, Y = y });
        }
        #endregion

        #region render
        protected override void renderObjects(Graphics g, RectangleF worldBounds)
        {
            drawObjects(g, worldBounds, flags, false, true);
            List<DisplayLayerObject> items = new List<DisplayLayerObject>(), units = new List<DisplayLayerObject>(), spells = new List<DisplayLayerObject>();
            foreach (DisplayLayerObject d in objects.Values)
            {
                if (d is DisplayGameUnit) units.Add(d);
                else if (d is DisplayGameItem) items.Add(d);
                else spells.Add(d);
            }
            drawObjects(g, worldBounds, items, false, true);
            drawObjects(g, worldBounds, units, ShowHP, true);
            drawObjects(g, worldBounds, spells, false, false);
            if (OnRenderLayer != null) OnRenderLayer(g, this);
        }

        protected override void renderScreen(Graphics g, RectangleF worldBounds)
        {
            if (ShowLog)
            {
                foreach (FloatingLog log in logs)
                {
                    float a = 1 - log.AgeMS / (float)FloatingLog.LIFE_MS;
                    SizeF size = g.MeasureString(log.Text, log_font);
                    float sx = worldToScreenX(log.X) - size.Width / 2;
                    float sy = worldToScreenY(log.Y) - size.Height - 20 - (1 - a) * 40;
                    using (Brush b = new SolidBrush(Color.FromArgb((int)(255 * a), log_brush.Color)))
                    {
                        g.DrawString(log.Text, log_font, b, sx, sy);
                    }
                }
            }
            if (OnRenderHUD != null) OnRenderHUD(g, this);
        }
        #endregion

        #region actor control
        /// <summary>
        /// The object under the world point, units before items before spells; it becomes the
        /// selection (null when nothing is there).
        /// </summary>
        public DisplayLayerObject PickObject(float x, float y)
        {
            DisplayLayerObject ret = null;
            int rank = int.MaxValue;
            foreach (DisplayLayerObject d in objects.Values)
            {
                RectangleF b = d.LocalBounds;
                if (!new RectangleF(d.X + b.X, d.Y + b.Y, b.Width, b.Height).Contains(x, y)) continue;
                int r = d is DisplayGameUnit ? 0 : d is DisplayGameItem ? 1 : 2;
                if (r < rank)
                {
                    rank = r;
                    ret = d;
                }
            }
            SelectedObject = ret;
            return ret;
        }

        /// <summary>Key 1-9 (top row or keypad): its place in the list, from 1; 0 for other keys.</summary>
        public static int GetDigit(Keys key)
        {
            if (key >= Keys.D1 && key <= Keys.D9) return key - Keys.D0;
            if (key >= Keys.NumPad1 && key <= Keys.NumPad9) return key - Keys.NumPad0;
            return 0;
        }

        private ZoneUnit.SkillState getActorSkill(KeyEventArgs e)
        {
            int n = GetDigit(e.KeyCode);
            if (n == 0 || Layer == null || Layer.Actor == null) return null;
            using (ListObjectPool<ZoneUnit.SkillState>.AutoReleaseList list = ListObjectPool<ZoneUnit.SkillState>.AllocAutoRelease())
            {
                Layer.Actor.GetSkillStatus(list);
                return n <= list.Count ? list[n - 1] : null;
            }
        }

        /// <summary>Digit N launches the actor's Nth skill (GetSkillStatus order) at the target.</summary>
        public bool ActorLaunchSkill(KeyEventArgs e, ZoneObject target)
        {
            ZoneUnit.SkillState skill = getActorSkill(e);
            if (skill == null || target == null) return false;
            Layer.Actor.SendUnitLaunchSkill(skill.Data.ID, target.ObjectID);
            return true;
        }

        /// <summary>Digit N launches the actor's Nth skill at the world point.</summary>
        public bool ActorLaunchSkill(KeyEventArgs e, float x, float y)
        {
            ZoneUnit.SkillState skill = getActorSkill(e);
            if (skill == null) return false;
            Layer.Actor.SendUnitLaunchSkill(skill.Data.ID, x, y);
            return true;
        }

        /// <summary>Digit N uses an item of the actor's Nth inventory slot.</summary>
        public bool ActorUseItem(KeyEventArgs e)
        {
            int n = GetDigit(e.KeyCode);
            if (n == 0 || Layer == null || Layer.Actor == null || n > Layer.Actor.Inventory.Count) return false;
            Layer.Actor.SendUseItem(n - 1);
            return true;
        }

        /// <summary>Drops the actor's actions not yet sent to the zone.</summary>
        public void SkipClientEvent()
        {
            if (Layer != null) Layer.SkipClientEvent();
        }
        #endregion

        #region keys
        /// <summary>Key presses reach the control's KeyDown while its window is active, wherever the focus is.</summary>
        public void BindMessageFilter(Control control)
        {
            UnbindMessageFilter();
            key_filter = new KeyFilter(control);
            Application.AddMessageFilter(key_filter);
        }

        public void UnbindMessageFilter()
        {
            if (key_filter != null)
            {
                Application.RemoveMessageFilter(key_filter);
                key_filter = null;
            }
        }

        private class KeyFilter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x0100;
            private static readonly MethodInfo on_key_down = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
            private readonly Control control;

            public KeyFilter(Control control) { this.control = control; }

            /// <summary>
            /// A focused control gets its keys anyway; otherwise a key sent to any control of its form
            /// (the window that has the keyboard, so the active one) is raised on it.
            /// </summary>
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != WM_KEYDOWN || control.IsDisposed || control.Focused) return false;
                Control target = Control.FromChildHandle(m.HWnd);
                Form form = control.FindForm();
                if (form == null || target == null || target.FindForm() != form) return false;
                KeyEventArgs e = new KeyEventArgs((Keys)(m.WParam.ToInt64() & 0xFFFF) | Control.ModifierKeys);
                on_key_down.Invoke(control, new object[] { e });
                return e.Handled;
            }
        }
        #endregion

        /// <summary>Also ends the bound battle (a server battle leaves its server).</summary>
        public override void Dispose()
        {
            UnbindMessageFilter();
            if (Client != null) Client.Dispose();
            base.Dispose();
        }
    }
}
