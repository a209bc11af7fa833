/*
 * Draws a unit in the battle client as a circle tinted by its current action state, with an
 * outline and a facing line, optional hit, attack and guard ranges set by the world's toggles, a
 * selection box, and HP and MP bars. The constructor sets colours by force, reads the body size
 * from the unit's info and looks up the base skill once. render and renderHP then read the live
 * unit each frame. Hit events from the unit go to the world's log at the unit's position, and the
 * OnRender and OnRenderHP events let other code draw after the built-in drawing.
 */
namespace GameEditorPlugin.Win32.BattleClient
{
    using CommonAI.Zone;
    using CommonAI.ZoneClient;
    using CommonFroms.Drawing;
    using CommonLang;
    using CommonLang.Vector;
    using System;
    using System.Drawing;

    public class DisplayGameUnit : DisplayLayerObject
    {
        public readonly ZoneUnit Data;
        public readonly UnitInfo Info;
        /// <summary>
        /// This map is shared by every unit and filled once by the static constructor. States with
        /// no entry get no fill.
        /// </summary>
        private static HashMap<CommonAI.Zone.Helper.UnitActionStatus, SolidBrush> status_brush = new HashMap<CommonAI.Zone.Helper.UnitActionStatus, SolidBrush>();
        protected Brush brush_dead = new SolidBrush(Color.FromArgb(128, 255, 255, 255));
        protected Pen pen_attack = new Pen(Color.FromArgb(128, 255, 0, 0));
        protected Pen pen_guard = new Pen(Color.FromArgb(128, 255, 255, 0));
        protected Pen pen_path = new Pen(Color.FromArgb(255, 128, 255, 128));
        protected Pen pen_hit = new Pen(Color.FromArgb(255, 128, 255, 128));
        protected Brush brush_hp = new SolidBrush(Color.FromArgb(255, 0, 255, 0));
        protected Brush brush_mp = new SolidBrush(Color.FromArgb(255, 128, 128, 255));
        protected Brush brush_black = new SolidBrush(Color.FromArgb(255, 0, 0, 0));
        protected Brush brush_attack = new SolidBrush(Color.FromArgb(128, 255, 0, 0));
        private Pen[] pens = new Pen[] { new Pen(Color.LightBlue), new Pen(Color.Red), new Pen(Color.Green), new Pen(Color.Magenta) };


        static DisplayGameUnit()
        {
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.AssetLock] = new SolidBrush(Color.FromArgb(255, 64, 64, 64));
            // Normal has alpha 0, so an idle unit's circle is left unfilled.
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.Normal] = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.Attack] = new SolidBrush(Color.FromArgb(128, 255, 0, 0));
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.Action] = new SolidBrush(Color.FromArgb(128, 64, 64, 64));
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.Move] = new SolidBrush(Color.FromArgb(128, 0, 0, 255));
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.Pos] = new SolidBrush(Color.FromArgb(128, 255, 255, 0));
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.Linking] = new SolidBrush(Color.FromArgb(128, 255, 255, 255));
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.StrongLink] = new SolidBrush(Color.FromArgb(128, 255, 128, 128));
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.SkillLink] = new SolidBrush(Color.FromArgb(128, 255, 128, 128));
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.Hit] = new SolidBrush(Color.FromArgb(128, 128, 128, 128));
            status_brush[CommonAI.Zone.Helper.UnitActionStatus.Dizzy] = new SolidBrush(Color.FromArgb(128, 0, 255, 255));
        }

        public DisplayGameUnit(DisplayLayerWorld wd, ZoneUnit unit)
            : base(wd, unit)
        {
            Data = unit;
            Info = unit.Info;
            brush = new SolidBrush(Color.FromArgb(128, 128, 128, 128));
            // Force 0 gets blue and any other force gets red. The pen chosen here is replaced
            // below.
            if (unit.Force == 0)
            {
                pen = new Pen(Color.Blue);
                brush = new SolidBrush(Color.Blue);
            }
            else
            {
                pen = new Pen(Color.Red);
                brush = new SolidBrush(Color.Red);
            }
            if (Info != null)
            {
                mLocalBounds = new RectangleF(-Info.BodySize, -Info.BodySize, Info.BodySize * 2, Info.BodySize * 2);
            }
            else
            {
                mLocalBounds = new RectangleF(-1, -1, 2, 2);
            }
            // The final pen comes from the four-entry pens array, picked by Force through
            // GetMinOrMax.
            pen = pens.GetMinOrMax(Data.Force);
            // mBaseSkill is set only when the unit has a skill state for its base skill; otherwise
            // no attack range is drawn.
            if (Info != null && Info.BaseSkillID != null)
            {
                ZoneUnit.SkillState ss = unit.GetSkillState(Info.BaseSkillID.SkillID);
                if (ss != null)
                {
                    mBaseSkill = ss.Data;
                }
            }
            // Hit events raised by the unit reach doEvent, which logs the hp value at the unit's
            // current X and Y.
            Data.OnDoEvent += doEvent;
        }

        public delegate void OnRenderHandler(Graphics g, DisplayGameUnit unit);
        public delegate void OnRenderHPHandler(Graphics g, DisplayGameUnit unit);

        public event OnRenderHandler OnRender;
        public event OnRenderHPHandler OnRenderHP;

        private CommonAI.Zone.SkillTemplate mBaseSkill;

        private void doEvent(ZoneObject obj, CommonAI.Zone.ObjectEvent e)
        {
            if (e is UnitHitEvent)
            {
                var he = (UnitHitEvent)e;
                world.showLog(he.hp.ToString(), X, Y);
            }
        }

        public override void render(Graphics g)
        {
            // Every pen, including the world's shared white pen, gets the inverse of the camera
            // scale as its width each frame before anything is drawn.
            float penWidth = 1.0f / world.getCameraScale();
            pen.Width = penWidth;
            pen_path.Width = penWidth;
            pen_attack.Width = penWidth;
            pen_guard.Width = penWidth;
            pen_hit.Width = penWidth;
            DisplayLayerWorld.pen_white.Width = penWidth;
            // Without Info the body size is 1, as the fallback bounds.
            float s = Info != null ? Info.BodySize : 1;
            // A body size of 0 or less skips the state fill, the outline and the facing line.
            if (s > 0)
            {
                SolidBrush brush1;
                if (status_brush.TryGetValue(Data.CurrentState, out brush1))
                {
                    // The fill is a full-circle pie of radius s, so a body size of 2 gives a 4 by
                    // 4 disc.
                    g.FillPie(brush1, -s, -s, s * 2, s * 2, 0, 360);
                }
                g.DrawArc(pen, -s, -s, s * 2, s * 2, 0, 360);
                RenderDirection(g, pen, Data.Direction, s);
            }

            if (world.ShowDamageRange)
            {
                if (Info != null && Info.BodyHitSize > 0)
                {
                    g.DrawArc(pen_hit, -Info.BodyHitSize, -Info.BodyHitSize, Info.BodyHitSize * 2, Info.BodyHitSize * 2, 0, 360);
                }
            }
            if (world.ShowAttackRange)
            {
                if (mBaseSkill != null)
                {
                    // The fan uses the unit's computed attack range for the base skill and the
                    // skill's attack angle, around the current facing.
                    float range = Data.GetSkillAttackRange(mBaseSkill);
                    g.DrawFan(pen_attack, Data.Direction, range, mBaseSkill.AttackAngle);
                    // An actor whose current skill action overrides the attack shape also gets
                    // that shape drawn. AttackRange serves as both size and distance, and the
                    // override's radius offset is applied.
                    if (Data is ZoneActor de)
                    {
                        if (de.CurrentSkillActionData != null && de.CurrentSkillActionData.OverrideAttackShape != null)
                        {
                            var attack = de.CurrentSkillActionData.OverrideAttackShape;
                            RenderAttackShape(g, pen_attack, attack.AShape, Data.Direction, attack.AttackRange, attack.AttackRange, attack.AttackAngle, attack.StripWide, attack.OffsetRadius, null);
                        }
                    }
                }
            }

            if (world.ShowGuardRange && Info != null)
            {
                // The guard range and its limit are separate circles, each drawn only when greater
                // than zero.
                if (Info.GuardRange > 0)
                    g.DrawArc(pen_guard, -Info.GuardRange, -Info.GuardRange, Info.GuardRange * 2, Info.GuardRange * 2, 0, 360);
                if (Info.GuardRangeLimit > 0)
                    g.DrawArc(pen_guard, -Info.GuardRangeLimit, -Info.GuardRangeLimit, Info.GuardRangeLimit * 2, Info.GuardRangeLimit * 2, 0, 360);
            }
            if (world.SelectedObject == this)
            {
                // The selection box is the square of side 2s around the unit, using the same
                // fallback size.
                g.DrawRectangle(DisplayLayerWorld.pen_white, -s, -s, s * 2, s * 2);
            }

            // OnRender runs last, so subscribers draw over the unit and its ranges.
            if (OnRender != null)
            {
                OnRender(g, this);
            }
        }

        public override void renderHP(Graphics g)
        {
            // The bars have a fixed size: with size 20 the frame is 44 by 6 starting at (-22,-28),
            // and the MP bar sits directly below it.
            float size = 20;
            float x = -size - 2;
            float y = -size - 8;
            float w = (size * 2) + 4;
            float h = 6;
            g.FillRectangle(brush_black, x, y, w, h);
            // The fill width is the inner 42 units scaled by HP over MaxHP, so 50 of 100 HP fills
            // 21 units.
            g.FillRectangle(brush_hp, x + 1, y + 1, (w - 2) * Data.HP / Data.MaxHP, h - 2);
            g.FillRectangle(brush_black, x, y + h, w, h);
            g.FillRectangle(brush_mp, x + 1, y + 1 + h, (w - 2) * Data.MP / Data.MaxMP, h - 2);
            if (Data.GetDeadTimeCD() > 0)
            {
                // The dead overlay scales the same inner width by the death cooldown value, so 0.5
                // covers 21 units of the HP bar.
                g.FillRectangle(brush_dead, x + 1, y + 1, (w - 2) * Data.GetDeadTimeCD(), h - 2);
            }
            if (OnRenderHP != null)
            {
                OnRenderHP(g, this);
            }
        }
    }
}
