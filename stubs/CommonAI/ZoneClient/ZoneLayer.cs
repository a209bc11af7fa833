// Stand-in for the maker's client layer (CommonAI.ZoneClient.ZoneLayer): a mirror of a zone built only
// from the messages it processes. ProcessMessage holds a message; Update(ms) handles the held ones in order
// (terrain first, then LayerInit; units, items, spells, flags; per-update syncs), raising MessageReceived
// for each. The actor's Send* calls are held as actions until the battle takes them (TakeActions).
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using CommonAI.ZoneClient.Agent;
using CommonLang;
using CommonLang.Protocol;

namespace CommonAI.ZoneClient
{
    /// <summary>How the actor's position follows the zone's syncs.</summary>
    public enum SyncMode
    {
        /// <summary>The actor stands where the zone last said.</summary>
        ForceByServer,
        /// <summary>The actor closes half the gap to the zone's position per sync (smoother, a little behind).</summary>
        Smooth,
    }

    public class ZoneLayer
    {
        public delegate void OnMessageReceivedHandler(ZoneLayer layer, IMessage e);
        public delegate void LayerInitHandler(ZoneLayer layer);
        public delegate void ActorAddedHandler(ZoneLayer layer, ZoneActor actor);
        public delegate void ObjectHandler(ZoneLayer layer, ZoneObject obj);
        public delegate void FlagHandler(ZoneLayer layer, ZoneFlag flag);

        /// <summary>Every message, after the layer has handled it.</summary>
        public event OnMessageReceivedHandler MessageReceived;
        /// <summary>The terrain has come (ClientEnterScene).</summary>
        public event LayerInitHandler LayerInit;
        public event ActorAddedHandler ActorAdded;
        public event ObjectHandler ObjectAdded;
        public event ObjectHandler ObjectRemoved;
        public event FlagHandler FlagAdded;

        private readonly Queue<IMessage> inbox = new Queue<IMessage>();
        private readonly List<ActorAction> outbox = new List<ActorAction>();
        private readonly List<ZoneObject> objects = new List<ZoneObject>();
        private readonly Dictionary<uint, ZoneObject> objects_by_id = new Dictionary<uint, ZoneObject>();
        private readonly List<ZoneFlag> flags = new List<ZoneFlag>();

        public TemplateManager Templates { get; private set; }
        public ZoneInfo Terrain { get; private set; }
        public int SceneID { get; private set; }
        public int UpdateIntervalMS { get; private set; }
        public ZoneActor Actor { get; private set; }
        public SyncMode ActorSyncMode { get; set; }
        /// <summary>The layer's clock: the sum of the Update intervals.</summary>
        public long CurrentTimeMS { get; private set; }
        public IList<ZoneObject> Objects { get { return objects; } }
        public IList<ZoneFlag> Flags { get { return flags; } }

        public ZoneLayer(TemplateManager templates)
        {
            Templates = templates;
        }

        /// <summary>Holds the message; the next Update handles it.</summary>
        public void ProcessMessage(IMessage msg)
        {
            lock (inbox) inbox.Enqueue(msg);
        }

        public void Update(int intervalMS)
        {
            CurrentTimeMS += intervalMS;
            while (true)
            {
                IMessage m;
                lock (inbox)
                {
                    if (inbox.Count == 0) break;
                    m = inbox.Dequeue();
                }
                handle(m);
                if (MessageReceived != null) MessageReceived(this, m);
            }
            if (Actor != null) Actor.UpdateAgents();
        }

        #region actions
        internal void SendAction(ActorAction a)
        {
            lock (outbox) outbox.Add(a);
        }
        /// <summary>The actor's actions held since the last call, oldest first.</summary>
        public List<ActorAction> TakeActions()
        {
            lock (outbox)
            {
                List<ActorAction> ret = new List<ActorAction>(outbox);
                outbox.Clear();
                return ret;
            }
        }
        /// <summary>Drops the actor's actions the layer still holds (not yet sent to the zone).</summary>
        public void SkipClientEvent()
        {
            lock (outbox) outbox.Clear();
        }
        #endregion

        #region queries
        public ZoneObject GetObject(uint id)
        {
            ZoneObject o;
            return objects_by_id.TryGetValue(id, out o) ? o : null;
        }

        /// <summary>The actor can pick the item: it is still on the ground and, unless ignoreRange, within CFG.OBJECT_PICK_RANGE.</summary>
        public bool IsPickableItem(ZoneActor actor, ZoneItem item, bool ignoreRange)
        {
            if (actor == null || item == null || !item.IsActive || !actor.IsActive) return false;
            return ignoreRange || CMath.getDistance(actor.X, actor.Y, item.X, item.Y) <= Templates.CFG.OBJECT_PICK_RANGE;
        }
        /// <summary>The nearest item the actor can pick now, or null.</summary>
        public ZoneItem GetNearPickableItem(ZoneActor actor)
        {
            ZoneItem ret = null;
            float best = float.MaxValue;
            foreach (ZoneObject o in objects)
            {
                ZoneItem it = o as ZoneItem;
                if (it == null || !IsPickableItem(actor, it, false)) continue;
                float d = CMath.getDistance(actor.X, actor.Y, it.X, it.Y);
                if (d < best)
                {
                    best = d;
                    ret = it;
                }
            }
            return ret;
        }
        #endregion

        #region messages
        private void handle(IMessage m)
        {
            if (m is ClientEnterScene)
            {
                ClientEnterScene e = (ClientEnterScene)m;
                Terrain = e.Terrain;
                SceneID = e.SceneID;
                UpdateIntervalMS = e.UpdateIntervalMS;
                if (LayerInit != null) LayerInit(this);
            }
            else if (m is SyncObjectsEvent)
            {
                foreach (UnitSyncData u in ((SyncObjectsEvent)m).Units) addUnit(u, false);
                foreach (ItemSyncData i in ((SyncObjectsEvent)m).Items) addItem(i);
            }
            else if (m is SyncFlagsEvent)
            {
                foreach (FlagSyncData f in ((SyncFlagsEvent)m).Flags)
                {
                    ZoneFlag old = flags.Find(x => x.Name == f.Data.Name);
                    if (old != null)
                    {
                        old.Enable = f.Enable;
                        continue;
                    }
                    ZoneFlag flag = f.Data is CommonAI.Zone.ZoneEditor.DecorationData ? new ZoneEditorDecoration(f.Data) : new ZoneFlag(f.Data);
                    flag.Enable = f.Enable;
                    flags.Add(flag);
                    if (FlagAdded != null) FlagAdded(this, flag);
                }
            }
            else if (m is AddUnitEvent) addUnit(((AddUnitEvent)m).Unit, false);
            else if (m is AddItemEvent) addItem(((AddItemEvent)m).Item);
            else if (m is AddSpellEvent)
            {
                SpellSyncData s = ((AddSpellEvent)m).Spell;
                SpellTemplate info = Templates.getSpell(s.TemplateID);
                if (info != null && GetObject(s.ObjectID) == null)
                    add(new ZoneSpell(this, info, s.ObjectID, s.LauncherID, s.TargetID) { X = s.X, Y = s.Y, Direction = s.Direction });
            }
            else if (m is RemoveObjectEvent) remove(GetObject(((RemoveObjectEvent)m).ObjectID));
            else if (m is LockActorEvent)
            {
                LockActorEvent e = (LockActorEvent)m;
                ZoneActor actor = addUnit(e.Unit, true) as ZoneActor;
                if (actor != null)
                {
                    actor.PlayerUUID = e.PlayerUUID;
                    Actor = actor;
                    if (ActorAdded != null) ActorAdded(this, actor);
                }
            }
            else if (m is SyncPosEvent)
            {
                foreach (PosSyncData p in ((SyncPosEvent)m).Objects)
                {
                    ZoneObject o = GetObject(p.ObjectID);
                    if (o == null) continue;
                    if (o == Actor && ActorSyncMode == SyncMode.Smooth && CMath.getDistance(o.X, o.Y, p.X, p.Y) > 1)
                    {
                        o.X += (p.X - o.X) / 2;
                        o.Y += (p.Y - o.Y) / 2;
                    }
                    else
                    {
                        o.X = p.X;
                        o.Y = p.Y;
                    }
                    o.Direction = p.Direction;
                    ZoneUnit u = o as ZoneUnit;
                    if (u != null) u.Sync(p);
                }
            }
            else if (m is ObjectEvent)
            {
                ZoneObject o = GetObject(((ObjectEvent)m).ObjectID);
                if (o != null) o.DoEvent((ObjectEvent)m);
            }
        }

        /// <summary>Adds the unit, or updates it when known; asActor makes (or remakes) it a ZoneActor.</summary>
        private ZoneUnit addUnit(UnitSyncData d, bool asActor)
        {
            ZoneUnit u = GetObject(d.ObjectID) as ZoneUnit;
            if (u != null && asActor && !(u is ZoneActor))
            {
                remove(u);
                u = null;
            }
            if (u == null)
            {
                UnitInfo info = Templates.getUnit(d.TemplateID);
                if (info == null) return null;
                u = asActor ? new ZoneActor(this, info, d.ObjectID) : new ZoneUnit(this, info, d.ObjectID);
                u.Init(d);
                add(u);
            }
            else u.Init(d);
            return u;
        }
        private void addItem(ItemSyncData d)
        {
            ItemTemplate info = Templates.getItem(d.TemplateID);
            if (info == null || GetObject(d.ObjectID) != null) return;
            add(new ZoneItem(this, info, d.ObjectID) { Name = d.Name, X = d.X, Y = d.Y, Direction = d.Direction });
        }
        private void add(ZoneObject o)
        {
            objects.Add(o);
            objects_by_id[o.ObjectID] = o;
            if (ObjectAdded != null) ObjectAdded(this, o);
        }
        private void remove(ZoneObject o)
        {
            if (o == null || !objects_by_id.Remove(o.ObjectID)) return;
            objects.Remove(o);
            o.IsRemoved = true;
            if (ObjectRemoved != null) ObjectRemoved(this, o);
        }
        #endregion
    }
}
