// Stand-in for the maker's client objects (CommonAI.ZoneClient): what a ZoneLayer knows of the zone's
// units, items, spells and flags, and the client's actor whose Send* calls become actions to the zone.
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.ZoneEditor;
using CommonAI.ZoneClient.Agent;
using CommonLang;

namespace CommonAI.ZoneClient
{
    public abstract class ZoneObject
    {
        public delegate void OnDoEventHandler(ZoneObject obj, ObjectEvent e);
        /// <summary>An event of this object came from the zone.</summary>
        public event OnDoEventHandler OnDoEvent;

        public ZoneLayer Parent { get; private set; }
        public uint ObjectID { get; private set; }
        public string Name { get; internal set; }
        public float X { get; internal set; }
        public float Y { get; internal set; }
        public float Z { get { return 0; } }
        public float Direction { get; internal set; }
        public bool IsRemoved { get; internal set; }
        public virtual bool IsActive { get { return !IsRemoved; } }
        public virtual string DisplayName { get { return Name; } }

        protected ZoneObject(ZoneLayer parent, uint id)
        {
            Parent = parent;
            ObjectID = id;
        }

        internal virtual void DoEvent(ObjectEvent e)
        {
            if (OnDoEvent != null) OnDoEvent(this, e);
        }
        public override string ToString() { return DisplayName + " [" + ObjectID + "]"; }
    }

    public class ZoneUnit : ZoneObject
    {
        public enum SkillOption { Init, Add, Remove, Reset }
        public delegate void OnSkillChangedHandler(SkillOption op, ZoneUnit unit, int baseSkillID, params int[] skills);
        /// <summary>The unit's skills were reset or changed.</summary>
        public event OnSkillChangedHandler OnSkillChanged;

        public class SkillState
        {
            public SkillTemplate Data { get; internal set; }
            public override string ToString() { return Data.ToString(); }
        }
        public class BuffState
        {
            public BuffTemplate Data { get; internal set; }
            public override string ToString() { return Data.ToString(); }
        }

        private readonly List<SkillState> skills = new List<SkillState>();
        private readonly List<BuffState> buffs = new List<BuffState>();
        private long dead_time = -1;

        public UnitInfo Info { get; private set; }
        public int Force { get; private set; }
        public int Level { get; private set; }
        public int HP { get; private set; }
        public int MP { get; private set; }
        public int MaxHP { get { return Info.MaxHP; } }
        public int MaxMP { get { return Info.MaxMP; } }
        public UnitActionStatus CurrentState { get; private set; }
        public bool IsDead { get { return dead_time >= 0; } }
        public override bool IsActive { get { return base.IsActive && !IsDead; } }
        public override string DisplayName { get { return Info.Name; } }

        public ZoneUnit(ZoneLayer parent, UnitInfo info, uint id) : base(parent, id)
        {
            Info = info;
            foreach (LaunchSkill ls in info.AllSkills())
            {
                SkillTemplate st = parent.Templates.getSkill(ls.SkillID);
                if (st != null) skills.Add(new SkillState() { Data = st });
            }
        }

        internal virtual void Init(UnitSyncData d)
        {
            Name = d.Name;
            Force = d.Force;
            Level = d.Level;
            X = d.X;
            Y = d.Y;
            Direction = d.Direction;
            CurrentState = d.State;
            HP = d.HP;
            MP = d.MP;
            // A full sync of a known unit resets its skills (they come from its template).
            if (OnSkillChanged != null) OnSkillChanged(SkillOption.Reset, this, Info.BaseSkillID == null ? 0 : Info.BaseSkillID.SkillID, skills.ConvertAll(s => s.Data.ID).ToArray());
        }
        internal void Sync(PosSyncData p)
        {
            CurrentState = p.State;
            HP = p.HP;
            MP = p.MP;
        }

        internal override void DoEvent(ObjectEvent e)
        {
            if (e is UnitDeadEvent) dead_time = Parent.CurrentTimeMS;
            else if (e is UnitBuffEvent)
            {
                UnitBuffEvent be = (UnitBuffEvent)e;
                buffs.RemoveAll(b => b.Data.ID == be.BuffID);
                BuffTemplate bt = Parent.Templates.getBuff(be.BuffID);
                if (be.Added && bt != null) buffs.Add(new BuffState() { Data = bt });
            }
            base.DoEvent(e);
        }

        /// <summary>The base skill first, then the others, as the template lists them.</summary>
        public void GetSkillStatus(List<SkillState> list) { list.AddRange(skills); }
        public SkillState GetSkillState(int skillID) { return skills.Find(s => s.Data.ID == skillID); }
        public void GetBuffStatus(List<BuffState> list) { list.AddRange(buffs); }
        public List<BuffState> GetBuffStatus() { return new List<BuffState>(buffs); }
        public float GetSkillAttackRange(SkillTemplate skill) { return Info.BodySize + skill.AttackRange; }

        /// <summary>For a dead unit, the part of its body time left (1 just dead, 0 when it goes); 0 while alive.</summary>
        public float GetDeadTimeCD()
        {
            if (!IsDead) return 0;
            return Math.Max(0, 1 - (Parent.CurrentTimeMS - dead_time) / (float)Math.Max(1, Info.DeadBodyTimeMS));
        }
    }

    /// <summary>The client's own unit.</summary>
    public class ZoneActor : ZoneUnit
    {
        private readonly List<ActorAgent> agents = new List<ActorAgent>();
        private readonly List<InventorySlot> inventory = new List<InventorySlot>();
        private long action_end;
        private UnitActionData action_data;

        public string PlayerUUID { get; internal set; }
        public bool IsGuard { get; private set; }
        /// <summary>A skill launched at a point goes to the nearest enemy in its reach instead, if there is one.</summary>
        public bool IsSkillAutoFocusTarget { get; set; }
        public IList<InventorySlot> Inventory { get { return inventory; } }
        /// <summary>The action data of the skill the actor is launching, null when none.</summary>
        public UnitActionData CurrentSkillActionData { get { return Parent.CurrentTimeMS < action_end ? action_data : null; } }

        public ZoneActor(ZoneLayer parent, UnitInfo info, uint id) : base(parent, info, id) { }

        internal override void Init(UnitSyncData d)
        {
            base.Init(d);
            IsGuard = d.Guard;
        }
        internal override void DoEvent(ObjectEvent e)
        {
            if (e is PlayerInventoryEvent)
            {
                inventory.Clear();
                inventory.AddRange(((PlayerInventoryEvent)e).Slots);
            }
            else if (e is UnitLaunchSkillEvent)
            {
                SkillTemplate st = Parent.Templates.getSkill(((UnitLaunchSkillEvent)e).SkillID);
                action_data = st == null ? null : st.ActionData;
                action_end = Parent.CurrentTimeMS + (st == null ? 0 : st.ActionTimeMS);
            }
            base.DoEvent(e);
        }

        #region actions
        public void SendUnitGuard(bool guard)
        {
            IsGuard = guard;
            Parent.SendAction(new UnitGuardAction() { Guard = guard });
        }
        public void SendUnitLaunchSkill(int skillID, uint targetID)
        {
            Parent.SendAction(new UnitLaunchSkillAction() { SkillID = skillID, TargetID = targetID });
        }
        public void SendUnitLaunchSkill(int skillID, float x, float y)
        {
            SkillState ss = GetSkillState(skillID);
            ZoneUnit target = (IsSkillAutoFocusTarget && ss != null) ? findEnemyInReach(ss.Data) : null;
            if (target != null) SendUnitLaunchSkill(skillID, target.ObjectID);
            else Parent.SendAction(new UnitLaunchSkillAction() { SkillID = skillID, X = x, Y = y });
        }
        /// <summary>The base skill toward the point.</summary>
        public void SendUnitLaunchNormalAttack(float x, float y)
        {
            if (Info.BaseSkillID != null) Parent.SendAction(new UnitLaunchSkillAction() { SkillID = Info.BaseSkillID.SkillID, X = x, Y = y });
        }
        public void SendUnitPickObject(uint objectID) { Parent.SendAction(new UnitPickObjectAction() { ObjectID = objectID }); }
        public void SendUnitFocuseTarget(uint objectID) { Parent.SendAction(new UnitFocusTargetAction() { TargetID = objectID }); }
        public void SendUnitAttackMoveTo(float x, float y, bool holdAtTarget)
        {
            Parent.SendAction(new UnitAttackMoveAction() { X = x, Y = y, HoldAtTarget = holdAtTarget });
        }
        /// <summary>Walk along the vector (dx, dy).</summary>
        public void SendUnitAxis(float dx, float dy, bool keepFacing) { SendUnitAxis(CommonLang.Vector.MathVector.getDegree(dx, dy), keepFacing); }
        /// <summary>Walk along the angle (radians).</summary>
        public void SendUnitAxis(float direction, bool keepFacing)
        {
            Parent.SendAction(new UnitAxisAction() { Direction = direction, KeepFacing = keepFacing });
        }
        public void SendUnitFaceTo(float x, float y) { Parent.SendAction(new UnitFaceToAction() { X = x, Y = y }); }
        public void SendUnitStopMove() { Parent.SendAction(new UnitStopMoveAction()); }
        public void SendUnitMove(float x, float y) { SendUnitMove(x, y, UnitActionStatus.Normal); }
        /// <summary>Walk to the point ignoring enemies, then take endState.</summary>
        public void SendUnitMove(float x, float y, UnitActionStatus endState)
        {
            Parent.SendAction(new UnitMoveAction() { X = x, Y = y, EndState = endState });
        }
        public void SendCancelBuff(int buffID) { Parent.SendAction(new UnitCancelBuffAction() { BuffID = buffID }); }
        /// <summary>Uses an item of the index-th inventory slot.</summary>
        public void SendUseItem(int index) { Parent.SendAction(new UnitUseItemAction() { Index = index }); }

        public void AddAgent(ActorAgent agent)
        {
            agents.Add(agent);
            agent.Start(this);
        }
        internal void UpdateAgents()
        {
            foreach (ActorAgent a in agents.ToArray())
            {
                if (!a.IsEnd) a.Update();
                if (a.IsEnd) agents.Remove(a);
            }
        }

        private ZoneUnit findEnemyInReach(SkillTemplate skill)
        {
            ZoneUnit ret = null;
            float best = float.MaxValue;
            foreach (ZoneObject o in Parent.Objects)
            {
                ZoneUnit u = o as ZoneUnit;
                if (u == null || !u.IsActive || u.Force == Force || u.Info.Pickable) continue;
                float d = CMath.getDistance(X, Y, u.X, u.Y);
                if (d <= GetSkillAttackRange(skill) + u.Info.BodyHitSize && d < best)
                {
                    best = d;
                    ret = u;
                }
            }
            return ret;
        }
        #endregion
    }

    public class ZoneItem : ZoneObject
    {
        public ItemTemplate Info { get; private set; }
        public override string DisplayName { get { return Info.Name; } }
        public ZoneItem(ZoneLayer parent, ItemTemplate info, uint id) : base(parent, id) { Info = info; }
    }

    public class ZoneSpell : ZoneObject
    {
        public SpellTemplate Info { get; private set; }
        public uint LauncherID { get; private set; }
        public uint TargetID { get; private set; }
        public float BodySize { get { return Info.BodySize; } }
        public float Distance { get { return Info.Distance; } }
        public ZoneObject Target { get { return Parent.GetObject(TargetID); } }
        public override string DisplayName { get { return Info.Name; } }
        public ZoneSpell(ZoneLayer parent, SpellTemplate info, uint id, uint launcher, uint target) : base(parent, id)
        {
            Info = info;
            LauncherID = launcher;
            TargetID = target;
            Name = info.Name;
        }
    }

    /// <summary>A region, point, area or decoration of the scene.</summary>
    public class ZoneFlag
    {
        public SceneObjectData EditorData { get; private set; }
        public string Name { get { return EditorData.Name; } }
        public float X { get { return EditorData.X; } }
        public float Y { get { return EditorData.Y; } }
        public bool Enable { get; internal set; }
        public ZoneFlag(SceneObjectData data) { EditorData = data; }
    }

    public class ZoneEditorDecoration : ZoneFlag
    {
        public DecorationData Data { get { return (DecorationData)EditorData; } }
        public ZoneEditorDecoration(SceneObjectData data) : base(data) { }
    }
}
