// Stand-in for the maker's zone objects (CommonAI.Zone.Instance): units, players, items and spells as the
// zone keeps them. Plain rules, see InstanceZone.cs.
using System;
using System.Collections.Generic;
using CommonAI.Zone.Helper;
using CommonLang;

namespace CommonAI.Zone.Instance
{
    public abstract class InstanceZoneObject
    {
        public readonly InstanceZone Parent;
        public uint ObjectID { get; internal set; }
        public string Name { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Direction { get; set; }
        public bool IsRemoved { get; internal set; }
        internal PosSyncData LastSync;

        protected InstanceZoneObject(InstanceZone zone) { Parent = zone; }

        public abstract void Update(int intervalMS);
        internal virtual PosSyncData GenPosSync()
        {
            return new PosSyncData() { ObjectID = ObjectID, X = X, Y = Y, Direction = Direction };
        }
        public float DistanceTo(float x, float y) { return CMath.getDistance(X, Y, x, y); }
    }

    public class InstanceUnit : InstanceZoneObject
    {
        public class Buff
        {
            public BuffTemplate Data;
            public int LeftMS;
        }

        private readonly HashMap<int, int> skill_cd = new HashMap<int, int>();
        private readonly List<Buff> buffs = new List<Buff>();
        // orders, at most one of them at a time
        private float? axis;
        private bool axis_keep_facing;
        private float move_x, move_y;
        private bool moving, attack_moving;
        private UnitActionStatus move_end_state;
        private uint pick_target;
        // guard
        private float anchor_x, anchor_y;
        private bool hold_anchor;
        private int action_left, dead_left;

        public UnitInfo Info { get; private set; }
        public int Force { get; set; }
        public int Level { get; set; }
        public int HP { get; set; }
        public int MP { get; set; }
        private bool guard_on;
        /// <summary>Auto battle; turning it on anchors the guard where the unit stands.</summary>
        public bool IsGuard
        {
            get { return guard_on; }
            set
            {
                guard_on = value;
                anchor_x = X;
                anchor_y = Y;
                hold_anchor = false;
            }
        }
        public uint FocusTargetID { get; private set; }
        public UnitActionStatus CurrentState { get; private set; }
        public bool IsDead { get { return HP <= 0; } }
        public IList<Buff> Buffs { get { return buffs; } }

        public InstanceUnit(InstanceZone zone, UnitInfo info) : base(zone)
        {
            Info = info;
            HP = info.MaxHP;
            MP = info.MaxMP;
        }

        public UnitSyncData GenSyncData()
        {
            return new UnitSyncData()
            {
                ObjectID = ObjectID, Name = Name, TemplateID = Info.ID, Force = Force, Level = Level,
                X = X, Y = Y, Direction = Direction, State = CurrentState, HP = HP, MP = MP, Guard = IsGuard,
            };
        }
        internal override PosSyncData GenPosSync()
        {
            PosSyncData p = base.GenPosSync();
            p.State = CurrentState;
            p.HP = HP;
            p.MP = MP;
            return p;
        }

        /// <summary>World units per second, with the buffs' rates.</summary>
        public float MoveSpeed
        {
            get
            {
                float rate = 1;
                foreach (Buff b in buffs) rate += b.Data.MoveSpeedRate;
                return Info.MoveSpeed * Math.Max(0, rate);
            }
        }
        /// <summary>How far from its centre the unit's skill reaches.</summary>
        public float GetSkillAttackRange(SkillTemplate skill) { return Info.BodySize + skill.AttackRange; }

        #region actions
        public virtual void DoAction(ActorAction a)
        {
            if (a is UnitAxisAction)
            {
                clearOrders();
                axis = ((UnitAxisAction)a).Direction;
                axis_keep_facing = ((UnitAxisAction)a).KeepFacing;
            }
            else if (a is UnitStopMoveAction)
            {
                // Clients stop on every mouse release: a pick order outlives a stop.
                uint pick = pick_target;
                clearOrders();
                pick_target = pick;
            }
            else if (a is UnitMoveAction)
            {
                UnitMoveAction m = (UnitMoveAction)a;
                clearOrders();
                moving = true;
                move_x = m.X;
                move_y = m.Y;
                move_end_state = m.EndState;
            }
            else if (a is UnitAttackMoveAction)
            {
                UnitAttackMoveAction m = (UnitAttackMoveAction)a;
                clearOrders();
                attack_moving = true;
                move_x = anchor_x = m.X;
                move_y = anchor_y = m.Y;
                hold_anchor = m.HoldAtTarget;
            }
            else if (a is UnitFaceToAction)
            {
                Direction = DirectionTo(((UnitFaceToAction)a).X, ((UnitFaceToAction)a).Y);
            }
            else if (a is UnitGuardAction)
            {
                IsGuard = ((UnitGuardAction)a).Guard;
            }
            else if (a is UnitFocusTargetAction)
            {
                FocusTargetID = ((UnitFocusTargetAction)a).TargetID;
            }
            else if (a is UnitLaunchSkillAction)
            {
                UnitLaunchSkillAction l = (UnitLaunchSkillAction)a;
                InstanceUnit target = Parent.GetObject(l.TargetID) as InstanceUnit;
                if (target != null) LaunchSkill(l.SkillID, target, target.X, target.Y);
                else LaunchSkill(l.SkillID, null, l.X, l.Y);
            }
            else if (a is UnitCancelBuffAction)
            {
                Buff b = buffs.Find(x => x.Data.ID == ((UnitCancelBuffAction)a).BuffID);
                if (b != null) removeBuff(b);
            }
            else if (a is UnitPickObjectAction)
            {
                InstanceZoneObject o = Parent.GetObject(((UnitPickObjectAction)a).ObjectID);
                if (o != null && CanPick(o))
                {
                    clearOrders();
                    pick_target = o.ObjectID;
                }
            }
        }

        private void clearOrders()
        {
            axis = null;
            moving = attack_moving = false;
            pick_target = 0;
            if (CurrentState == UnitActionStatus.Move || CurrentState == UnitActionStatus.ForceStay || CurrentState == UnitActionStatus.哨兵)
                CurrentState = UnitActionStatus.Normal;
        }

        private float DirectionTo(float x, float y)
        {
            return (x == X && y == Y) ? Direction : CommonLang.Vector.MathVector.getDegree(x - X, y - Y);
        }

        /// <summary>
        /// Launches one of the unit's own skills when it is cooled down and MP suffices: turns to the
        /// target, starts the skill's spell ahead of the unit and gives the skill's buff.
        /// </summary>
        public bool LaunchSkill(int skillID, InstanceUnit target, float x, float y)
        {
            if (IsDead || !Info.AllSkills().Exists(s => s.SkillID == skillID)) return false;
            SkillTemplate skill = Parent.Templates.getSkill(skillID);
            if (skill == null || skill_cd.Get(skillID) > 0 || MP < skill.CostMP) return false;
            Direction = DirectionTo(x, y);
            skill_cd.Put(skillID, skill.CoolDownMS);
            MP -= skill.CostMP;
            CurrentState = UnitActionStatus.Attack;
            action_left = skill.ActionTimeMS;
            Parent.Send(new UnitLaunchSkillEvent() { ObjectID = ObjectID, SkillID = skillID, TargetX = x, TargetY = y });
            if (skill.SpellID != 0)
            {
                SpellTemplate spell = Parent.Templates.getSpell(skill.SpellID);
                if (spell == null) throw new Exception("skill " + skillID + ": spell template " + skill.SpellID + " not found");
                Parent.AddSpell(spell, this, Direction, target);
            }
            if (skill.BuffID != 0) AddBuff(Parent.Templates.getBuff(skill.BuffID));
            return true;
        }

        public void AddBuff(BuffTemplate bt)
        {
            if (bt == null) throw new Exception("buff template not found");
            Buff b = buffs.Find(x => x.Data.ID == bt.ID);
            if (b != null)
            {
                b.LeftMS = bt.LifeTimeMS;
                return;
            }
            buffs.Add(new Buff() { Data = bt, LeftMS = bt.LifeTimeMS });
            Parent.Send(new UnitBuffEvent() { ObjectID = ObjectID, BuffID = bt.ID, Added = true });
        }
        private void removeBuff(Buff b)
        {
            buffs.Remove(b);
            Parent.Send(new UnitBuffEvent() { ObjectID = ObjectID, BuffID = b.Data.ID, Added = false });
        }

        /// <summary>Takes the damage; at 0 HP the unit dies and goes after its DeadBodyTimeMS.</summary>
        public void DoHit(InstanceUnit attacker, int damage)
        {
            if (IsDead) return;
            HP = Math.Max(0, HP - damage);
            Parent.Send(new UnitHitEvent() { ObjectID = ObjectID, hp = damage, AttackerID = attacker == null ? 0 : attacker.ObjectID });
            if (IsDead)
            {
                clearOrders();
                CurrentState = UnitActionStatus.Dead;
                dead_left = Info.DeadBodyTimeMS;
                Parent.Send(new UnitDeadEvent() { ObjectID = ObjectID, AttackerID = attacker == null ? 0 : attacker.ObjectID });
                Parent.CheckGameOver();
            }
        }

        /// <summary>Only a player picks: items, and units whose template is Pickable.</summary>
        public virtual bool CanPick(InstanceZoneObject o) { return false; }
        protected virtual void DoPick(InstanceZoneObject o) { }
        #endregion

        #region update
        public override void Update(int intervalMS)
        {
            if (IsDead)
            {
                dead_left -= intervalMS;
                if (dead_left <= 0) Parent.RemoveObject(this);
                return;
            }
            foreach (int id in new List<int>(skill_cd.Keys)) skill_cd.Put(id, Math.Max(0, skill_cd.Get(id) - intervalMS));
            foreach (Buff b in buffs.ToArray())
            {
                b.LeftMS -= intervalMS;
                if (b.LeftMS <= 0) removeBuff(b);
            }
            if (action_left > 0)
            {
                action_left -= intervalMS;
                if (action_left <= 0 && CurrentState == UnitActionStatus.Attack) CurrentState = UnitActionStatus.Normal;
            }
            float step = MoveSpeed * intervalMS / 1000f;
            if (pick_target != 0)
            {
                InstanceZoneObject o = Parent.GetObject(pick_target);
                if (o == null || !CanPick(o)) pick_target = 0;
                else if (DistanceTo(o.X, o.Y) <= Parent.Templates.CFG.OBJECT_PICK_RANGE)
                {
                    pick_target = 0;
                    CurrentState = UnitActionStatus.Normal;
                    DoPick(o);
                }
                else moveToward(o.X, o.Y, step);
            }
            else if (moving)
            {
                if (moveToward(move_x, move_y, step))
                {
                    moving = false;
                    CurrentState = move_end_state;
                    anchor_x = X;
                    anchor_y = Y;
                }
            }
            else if (axis != null)
            {
                float dir = axis.Value;
                if (!axis_keep_facing) Direction = dir;
                tryMove((float)Math.Cos(dir) * step, (float)Math.Sin(dir) * step);
                if (CurrentState != UnitActionStatus.Attack) CurrentState = UnitActionStatus.Move;
            }
            else if (IsGuard || attack_moving)
            {
                if (!guard(step) && attack_moving && moveToward(move_x, move_y, step))
                {
                    attack_moving = false;
                    CurrentState = UnitActionStatus.Normal;
                }
            }
        }

        /// <summary>
        /// The focused unit first, else the nearest enemy within GuardRange: attack it with the base
        /// skill when in reach, else chase it, unless the chase would lead further than GuardRangeLimit
        /// from the guard's anchor. False when there is nothing to fight.
        /// </summary>
        private bool guard(float step)
        {
            InstanceUnit target = Parent.GetObject(FocusTargetID) as InstanceUnit;
            bool focused = target != null && !target.IsDead && target.Force != Force;
            if (!focused) target = findNearestEnemy(Info.GuardRange);
            if (target == null || Info.BaseSkillID == null)
            {
                if (!attack_moving)
                {
                    if (hold_anchor && DistanceTo(anchor_x, anchor_y) > step) moveToward(anchor_x, anchor_y, step);
                    else
                    {
                        if (!hold_anchor)
                        {
                            anchor_x = X;
                            anchor_y = Y;
                        }
                        if (CurrentState == UnitActionStatus.Move) CurrentState = UnitActionStatus.Normal;
                    }
                }
                return false;
            }
            SkillTemplate skill = Parent.Templates.getSkill(Info.BaseSkillID.SkillID);
            float reach = GetSkillAttackRange(skill) + target.Info.BodyHitSize;
            if (DistanceTo(target.X, target.Y) <= reach)
            {
                Direction = DirectionTo(target.X, target.Y);
                LaunchSkill(skill.ID, target, target.X, target.Y);
                return true;
            }
            bool stay = CurrentState == UnitActionStatus.ForceStay || CurrentState == UnitActionStatus.哨兵;
            if (stay || (!focused && CMath.getDistance(anchor_x, anchor_y, target.X, target.Y) > Info.GuardRangeLimit)) return false;
            moveToward(target.X, target.Y, step, reach * 0.9f);
            return true;
        }

        private InstanceUnit findNearestEnemy(float range)
        {
            InstanceUnit ret = null;
            float best = range;
            foreach (InstanceZoneObject o in Parent.Objects)
            {
                InstanceUnit u = o as InstanceUnit;
                if (u == null || u == this || u.IsDead || u.Force == Force || u.Info.Pickable) continue;
                float d = DistanceTo(u.X, u.Y);
                if (d <= best)
                {
                    best = d;
                    ret = u;
                }
            }
            return ret;
        }

        /// <summary>Walks at most step toward the point; true once within stopAt of it.</summary>
        private bool moveToward(float x, float y, float step, float stopAt = 0)
        {
            float d = DistanceTo(x, y);
            if (d <= Math.Max(stopAt, 0.01f)) return true;
            Direction = DirectionTo(x, y);
            float go = Math.Min(step, d - stopAt);
            bool moved = tryMove((float)Math.Cos(Direction) * go, (float)Math.Sin(Direction) * go);
            if (CurrentState != UnitActionStatus.Attack) CurrentState = UnitActionStatus.Move;
            return DistanceTo(x, y) <= Math.Max(stopAt, 0.01f) || !moved;
        }

        /// <summary>Moves by (dx, dy), sliding along a closed cell when the full step would enter it.</summary>
        private bool tryMove(float dx, float dy)
        {
            if (Parent.IsOpen(X + dx, Y + dy)) { X += dx; Y += dy; return true; }
            if (dx != 0 && Parent.IsOpen(X + dx, Y)) { X += dx; return true; }
            if (dy != 0 && Parent.IsOpen(X, Y + dy)) { Y += dy; return true; }
            return false;
        }
        #endregion
    }

    /// <summary>A player's unit: it picks objects into its inventory and uses them.</summary>
    public class InstancePlayer : InstanceUnit
    {
        private readonly List<InventorySlot> inventory = new List<InventorySlot>();

        public string PlayerUUID { get; private set; }
        public IList<InventorySlot> Inventory { get { return inventory; } }

        public InstancePlayer(InstanceZone zone, UnitInfo info, string playerUUID) : base(zone, info)
        {
            PlayerUUID = playerUUID;
        }

        public LockActorEvent GenLockActorEvent(string name, float syncRange, float syncOutRange, int updateIntervalMS)
        {
            return new LockActorEvent()
            {
                Name = name, PlayerUUID = PlayerUUID, Unit = GenSyncData(),
                SyncRange = syncRange, SyncOutRange = syncOutRange, UpdateIntervalMS = updateIntervalMS,
            };
        }

        public override bool CanPick(InstanceZoneObject o)
        {
            InstanceUnit u = o as InstanceUnit;
            return o is InstanceItem || (u != null && u != this && u.Info.Pickable && !u.IsDead);
        }
        protected override void DoPick(InstanceZoneObject o)
        {
            Parent.RemoveObject(o);
            InstanceItem item = o as InstanceItem;
            if (item != null)
            {
                InventorySlot slot = inventory.Find(s => s.TemplateID == item.Info.ID);
                if (slot == null) inventory.Add(slot = new InventorySlot() { TemplateID = item.Info.ID });
                slot.Count++;
                sendInventory();
            }
        }

        public override void DoAction(ActorAction a)
        {
            if (a is UnitUseItemAction) UseItem(((UnitUseItemAction)a).Index);
            else base.DoAction(a);
        }

        /// <summary>Uses one of the index-th slot's items: its HP, MP and buff; an empty slot goes.</summary>
        public bool UseItem(int index)
        {
            if (index < 0 || index >= inventory.Count) return false;
            InventorySlot slot = inventory[index];
            ItemTemplate it = Parent.Templates.getItem(slot.TemplateID);
            HP = Math.Min(Info.MaxHP, HP + it.UseHP);
            MP = Math.Min(Info.MaxMP, MP + it.UseMP);
            if (it.UseBuffID != 0) AddBuff(Parent.Templates.getBuff(it.UseBuffID));
            if (--slot.Count <= 0) inventory.RemoveAt(index);
            sendInventory();
            return true;
        }

        private void sendInventory()
        {
            PlayerInventoryEvent e = new PlayerInventoryEvent() { ObjectID = ObjectID };
            foreach (InventorySlot s in inventory) e.Slots.Add(new InventorySlot() { TemplateID = s.TemplateID, Count = s.Count });
            Parent.Send(e, PlayerUUID);
        }
    }

    public class InstanceItem : InstanceZoneObject
    {
        public ItemTemplate Info { get; private set; }
        public InstanceItem(InstanceZone zone, ItemTemplate info) : base(zone) { Info = info; }
        public override void Update(int intervalMS) { }
        public ItemSyncData GenSyncData()
        {
            return new ItemSyncData() { ObjectID = ObjectID, Name = Name, TemplateID = Info.ID, X = X, Y = Y, Direction = Direction };
        }
    }

    /// <summary>Flies at its speed for its life, hurting each unit of another force inside its shape once.</summary>
    public class InstanceSpell : InstanceZoneObject
    {
        private readonly HashSet<uint> hit = new HashSet<uint>();
        private int life;

        public SpellTemplate Info { get; private set; }
        public InstanceUnit Launcher { get; private set; }
        public InstanceUnit Target { get; private set; }

        public InstanceSpell(InstanceZone zone, SpellTemplate info, InstanceUnit launcher, InstanceUnit target) : base(zone)
        {
            Info = info;
            Launcher = launcher;
            Target = target;
            life = info.LifeTimeMS;
        }

        public override void Update(int intervalMS)
        {
            life -= intervalMS;
            if (Info.MoveSpeed > 0)
            {
                float step = Info.MoveSpeed * intervalMS / 1000f;
                X += (float)Math.Cos(Direction) * step;
                Y += (float)Math.Sin(Direction) * step;
                if (!Parent.IsOpen(X, Y)) life = 0;
            }
            foreach (InstanceZoneObject o in Parent.Objects)
            {
                InstanceUnit u = o as InstanceUnit;
                if (u == null || u.IsDead || u.Force == Launcher.Force || u.Info.Pickable || hit.Contains(u.ObjectID) || !Touches(u)) continue;
                hit.Add(u.ObjectID);
                u.DoHit(Launcher, Info.Damage);
                if (Info.DestroyOnHit)
                {
                    life = 0;
                    break;
                }
            }
            if (life <= 0) Parent.RemoveObject(this);
        }

        /// <summary>The unit's hit circle meets the spell's shape, laid along the spell's direction.</summary>
        public bool Touches(InstanceUnit u)
        {
            float r = u.Info.BodyHitSize, c = (float)Math.Cos(Direction), s = (float)Math.Sin(Direction);
            switch (Info.BodyShape)
            {
                case AttackShape.Fan:
                    return CMath.intersectFanRound(X, Y, Info.BodySize, u.X, u.Y, r, Direction - Info.FanAngle / 2, Direction + Info.FanAngle / 2);
                case AttackShape.Rect:
                case AttackShape.Finfoil:
                    return CMath.intersectRoundStripWidth(u.X, u.Y, r, X - c * Info.Distance / 2, Y - s * Info.Distance / 2, X + c * Info.Distance / 2, Y + s * Info.Distance / 2, Info.RectWide / 2);
                case AttackShape.RightRect:
                case AttackShape.RightFinfoil:
                case AttackShape.LeftFinfoil:
                    return CMath.intersectRoundStripWidth(u.X, u.Y, r, X, Y, X + c * Info.Distance, Y + s * Info.Distance, Info.RectWide / 2);
                default:
                    return CMath.getDistance(X, Y, u.X, u.Y) <= Info.BodySize + r;
            }
        }
    }
}
