// Stand-in for the maker's zone (CommonAI.Zone.Instance): the authoritative side of a battle. A plain
// stand-in: units walk toward their orders at their speed and never into a non-zero terrain cell, skills
// launch spells that hurt units of other forces inside their shape, guarding units attack the nearest
// enemy, buffs run out, players pick and use items, GameOverEvent comes when one force is left.
using System;
using System.Collections.Generic;
using CommonAI.Zone.Helper;
using CommonAI.Zone.ZoneEditor;
using CommonLang;
using CommonLang.Protocol;

namespace CommonAI.Zone.Instance
{
    public class InstanceZone
    {
        private class Observer { public string PlayerUUID; public Action<IMessage> Send; }

        private readonly List<Observer> observers = new List<Observer>();
        private readonly List<InstanceZoneObject> objects = new List<InstanceZoneObject>();
        private readonly Dictionary<uint, InstanceZoneObject> objects_by_id = new Dictionary<uint, InstanceZoneObject>();
        private readonly List<KeyValuePair<uint, ActorAction>> actions = new List<KeyValuePair<uint, ActorAction>>();
        private readonly List<InstanceFlag> flags = new List<InstanceFlag>();
        private readonly HashSet<int> forces_seen = new HashSet<int>();
        private uint next_id = 1;

        public TemplateManager Templates { get; private set; }
        /// <summary>The grid units walk on: the scene's, with the cells of blockable decorations closed.</summary>
        public ZoneInfo Terrain { get; private set; }
        public int SceneID { get; private set; }
        public long PassTimeMS { get; private set; }
        public bool IsGameOver { get; private set; }
        public QuestAdapter QuestAdapter { get; private set; }
        public int UpdateIntervalMS { get { return 1000 / Math.Max(1, Templates.CFG.SYSTEM_FPS); } }
        public IEnumerable<InstanceZoneObject> Objects { get { return objects; } }
        public IList<InstanceFlag> Flags { get { return flags; } }

        public InstanceZone(TemplateManager templates, int sceneID, ZoneInfo terrain)
        {
            this.Templates = templates;
            this.SceneID = sceneID;
            this.Terrain = (ZoneInfo)terrain.Clone();
            this.QuestAdapter = new QuestAdapter(this);
        }

        #region clients
        /// <summary>Messages for playerUUID (or all, when playerUUID is null) go to send.</summary>
        public void AddObserver(string playerUUID, Action<IMessage> send)
        {
            lock (observers) observers.Add(new Observer() { PlayerUUID = playerUUID, Send = send });
        }
        public void RemoveObserver(Action<IMessage> send)
        {
            lock (observers) observers.RemoveAll(o => o.Send == send);
        }
        /// <summary>To every client, or only to the one of toPlayer (a client watching all gets it too).</summary>
        public void Send(IMessage msg, string toPlayer = null)
        {
            Observer[] list;
            lock (observers) list = observers.ToArray();
            foreach (Observer o in list)
            {
                if (toPlayer == null || o.PlayerUUID == null || o.PlayerUUID == toPlayer) o.Send(msg);
            }
        }
        /// <summary>An action of unit objectID, carried out in the next Update.</summary>
        public void PushAction(uint objectID, ActorAction action)
        {
            lock (actions) actions.Add(new KeyValuePair<uint, ActorAction>(objectID, action));
        }

        public ClientEnterScene GenClientEnterScene()
        {
            return new ClientEnterScene() { SceneID = SceneID, UpdateIntervalMS = UpdateIntervalMS, Terrain = Terrain };
        }
        /// <summary>Every unit and item now; with a player, only those within ClientSyncRange of it (see EditorScene).</summary>
        public SyncObjectsEvent GetSyncUnitsEvent(InstancePlayer player)
        {
            SyncObjectsEvent ret = new SyncObjectsEvent();
            foreach (InstanceZoneObject o in objects)
            {
                if (player != null && CMath.getDistance(o.X, o.Y, player.X, player.Y) > SyncRange) continue;
                if (o is InstanceUnit) ret.Units.Add(((InstanceUnit)o).GenSyncData());
                else if (o is InstanceItem) ret.Items.Add(((InstanceItem)o).GenSyncData());
            }
            return ret;
        }
        public SyncFlagsEvent GetSyncFlagsEvent()
        {
            SyncFlagsEvent ret = new SyncFlagsEvent();
            foreach (InstanceFlag f in flags) ret.Flags.Add(new FlagSyncData() { Data = f.Data, Enable = f.Enable });
            return ret;
        }
        protected virtual float SyncRange { get { return float.MaxValue; } }
        #endregion

        #region objects
        public InstanceZoneObject GetObject(uint id)
        {
            InstanceZoneObject o;
            return objects_by_id.TryGetValue(id, out o) ? o : null;
        }

        /// <summary>
        /// Adds a unit; a PLAYER-type template gives an InstancePlayer (playerUUID names its client,
        /// the unit's name when empty). startHP 0 is full HP; guard starts auto battle.
        /// </summary>
        public InstanceUnit AddUnit(UnitInfo info, string name, int force, int level, float x, float y, float direction,
            InstanceUnit summoner, string playerUUID, int startHP, bool guard)
        {
            InstanceUnit u = info.UType == UnitInfo.UnitType.PLAYER
                ? new InstancePlayer(this, info, string.IsNullOrEmpty(playerUUID) ? name : playerUUID)
                : new InstanceUnit(this, info);
            u.Name = name;
            u.Force = force;
            u.Level = level;
            u.X = x;
            u.Y = y;
            u.Direction = direction;
            if (startHP > 0) u.HP = Math.Min(startHP, info.MaxHP);
            u.IsGuard = guard;
            if (!info.Pickable) forces_seen.Add(force);
            add(u);
            Send(new AddUnitEvent() { Unit = u.GenSyncData() });
            return u;
        }
        public InstanceItem AddItem(ItemTemplate info, string name, float x, float y, float direction)
        {
            InstanceItem it = new InstanceItem(this, info) { Name = name, X = x, Y = y, Direction = direction };
            add(it);
            Send(new AddItemEvent() { Item = it.GenSyncData() });
            return it;
        }
        internal InstanceSpell AddSpell(SpellTemplate info, InstanceUnit launcher, float direction, InstanceUnit target)
        {
            InstanceSpell sp = new InstanceSpell(this, info, launcher, target) { Direction = direction, X = launcher.X, Y = launcher.Y };
            sp.X += (float)Math.Cos(direction) * info.LaunchOffset;
            sp.Y += (float)Math.Sin(direction) * info.LaunchOffset;
            add(sp);
            Send(new AddSpellEvent() { Spell = new SpellSyncData() { ObjectID = sp.ObjectID, TemplateID = info.ID, LauncherID = launcher.ObjectID, TargetID = target == null ? 0 : target.ObjectID, X = sp.X, Y = sp.Y, Direction = direction } });
            return sp;
        }
        protected void AddFlag(InstanceFlag f) { flags.Add(f); }

        private void add(InstanceZoneObject o)
        {
            o.ObjectID = next_id++;
            objects.Add(o);
            objects_by_id.Add(o.ObjectID, o);
        }
        /// <summary>Takes the object out of the zone at once and tells the clients.</summary>
        public void RemoveObject(InstanceZoneObject o)
        {
            if (objects_by_id.Remove(o.ObjectID))
            {
                objects.Remove(o);
                o.IsRemoved = true;
                Send(new RemoveObjectEvent() { ObjectID = o.ObjectID });
            }
        }
        #endregion

        #region terrain
        /// <summary>Inside the grid and on a cell with value 0.</summary>
        public bool IsOpen(float x, float y)
        {
            if (x < 0 || y < 0 || x >= Terrain.TotalWidth || y >= Terrain.TotalHeight) return false;
            return Terrain.TerrainMatrix[(int)(x / Terrain.GridCellW), (int)(y / Terrain.GridCellH)] == 0;
        }
        #endregion

        /// <summary>
        /// One step: the actions received, every object, then one SyncPosEvent of what changed. An
        /// exception goes to the clients as ServerExceptionB2C.
        /// </summary>
        public virtual void Update(int intervalMS)
        {
            try
            {
                PassTimeMS += intervalMS;
                KeyValuePair<uint, ActorAction>[] acts;
                lock (actions)
                {
                    acts = actions.ToArray();
                    actions.Clear();
                }
                foreach (var a in acts)
                {
                    InstanceUnit u = GetObject(a.Key) as InstanceUnit;
                    if (u != null && !u.IsDead) u.DoAction(a.Value);
                }
                foreach (InstanceZoneObject o in objects.ToArray())
                {
                    if (!o.IsRemoved) o.Update(intervalMS);
                }
                SyncPosEvent sync = new SyncPosEvent();
                foreach (InstanceZoneObject o in objects)
                {
                    PosSyncData p = o.GenPosSync();
                    if (o.LastSync == null || p.X != o.LastSync.X || p.Y != o.LastSync.Y || p.Direction != o.LastSync.Direction
                        || p.State != o.LastSync.State || p.HP != o.LastSync.HP || p.MP != o.LastSync.MP)
                    {
                        sync.Objects.Add(p);
                        o.LastSync = p;
                    }
                }
                if (sync.Objects.Count > 0) Send(sync);
            }
            catch (Exception e)
            {
                Send(new ServerExceptionB2C(e));
            }
        }

        /// <summary>After a death: when the living units (pickable ones aside) all belong to one force, the game is over.</summary>
        internal void CheckGameOver()
        {
            if (IsGameOver || forces_seen.Count < 2) return;
            HashSet<int> alive = new HashSet<int>();
            foreach (InstanceZoneObject o in objects)
            {
                InstanceUnit u = o as InstanceUnit;
                if (u != null && !u.IsDead && !u.Info.Pickable) alive.Add(u.Force);
            }
            if (alive.Count <= 1)
            {
                IsGameOver = true;
                int win = -1;
                foreach (int f in alive) win = f;
                Send(new GameOverEvent() { message = win >= 0 ? "游戏结束, 势力 " + win + " 获胜" : "游戏结束, 无人生还" });
            }
        }
    }

    /// <summary>A zone built from an editor scene: its units, items and flags, start regions by force.</summary>
    public class EditorScene : InstanceZone
    {
        public SceneData Data { get; private set; }

        public EditorScene(TemplateManager templates, SceneData data)
            : base(templates, data.ID, data.ZoneData)
        {
            this.Data = data;
            foreach (RegionData r in data.Regions) AddFlag(new ZoneRegion(r));
            foreach (PointData p in data.Points) AddFlag(new InstanceFlag(p));
            foreach (AreaData a in data.Areas) AddFlag(new InstanceFlag(a));
            foreach (DecorationData d in data.Decorations)
            {
                AddFlag(new InstanceFlag(d));
                if (d.Blockable) blockCells(d);
            }
            foreach (UnitData u in data.Units)
            {
                UnitInfo info = templates.getUnit(u.UnitTemplateID);
                if (info != null) AddUnit(info, u.Name, u.Force, u.Level, u.X, u.Y, u.Direction, null, null, 0, info.GuardRange > 0);
            }
            foreach (ItemData i in data.Items)
            {
                ItemTemplate info = templates.getItem(i.ItemTemplateID);
                if (info != null) AddItem(info, i.Name, i.X, i.Y, i.Direction);
            }
        }

        protected override float SyncRange { get { return Data.ClientSyncRange; } }

        /// <summary>The start region of force, or null.</summary>
        public ZoneRegion GetEditStartRegion(int force)
        {
            foreach (InstanceFlag f in Flags)
            {
                ZoneRegion r = f as ZoneRegion;
                if (r != null && r.StartAbility != null && r.StartAbility.START_Force == force) return r;
            }
            return null;
        }

        /// <summary>Closes every cell whose centre the decoration's shape covers (turned by StripDirection for a strip).</summary>
        private void blockCells(DecorationData d)
        {
            int cw = Terrain.GridCellW, ch = Terrain.GridCellH;
            for (int bx = 0; bx < Terrain.XCount; bx++)
            {
                for (int by = 0; by < Terrain.YCount; by++)
                {
                    float px = bx * cw + cw / 2f, py = by * ch + ch / 2f;
                    bool inside;
                    if (d.RegionType == DecorationData.Shape.Incircle) inside = CMath.includeEllipsePoint(d.X, d.Y, d.W / 2, d.H / 2, px, py);
                    else if (d.RegionType == DecorationData.Shape.Strip)
                    {
                        float dx = (float)Math.Cos(d.StripDirection) * d.H / 2, dy = (float)Math.Sin(d.StripDirection) * d.H / 2;
                        inside = CMath.includeStripWidthPoint(d.X - dx, d.Y - dy, d.X + dx, d.Y + dy, Math.Max(d.W / 2, cw / 2f), px, py);
                    }
                    else inside = CMath.includeRectPoint2(d.X - d.W / 2, d.Y - d.H / 2, d.W, d.H, px, py);
                    if (inside && Terrain.TerrainMatrix[bx, by] == 0) Terrain.TerrainMatrix[bx, by] = d.Color;
                }
            }
        }
    }

    /// <summary>A scene object that is no unit: a region, point, area or decoration.</summary>
    public class InstanceFlag
    {
        public SceneObjectData Data { get; private set; }
        public string Name { get { return Data.Name; } }
        public float X { get { return Data.X; } }
        public float Y { get { return Data.Y; } }
        public bool Enable = true;
        public InstanceFlag(SceneObjectData data) { Data = data; }
    }

    public class ZoneRegion : InstanceFlag
    {
        public RegionData Region { get { return (RegionData)Data; } }
        public PlayerStartAbilityData StartAbility { get { return Region.GetAbilityOf<PlayerStartAbilityData>(); } }
        public ZoneRegion(RegionData data) : base(data) { }
    }

    /// <summary>
    /// Keeps each player's quests (status and keys) as the game server reports them and tells that
    /// player's client what changed with a ScriptCommandEvent.
    /// </summary>
    public class QuestAdapter
    {
        public class QuestState
        {
            public string Status;
            public readonly HashMap<string, string> Keys = new HashMap<string, string>();
        }

        private readonly InstanceZone zone;
        private readonly HashMap<string, HashMap<string, QuestState>> players = new HashMap<string, HashMap<string, QuestState>>();

        public QuestAdapter(InstanceZone zone) { this.zone = zone; }

        /// <summary>The quests of a player by quest ID (empty if none).</summary>
        public HashMap<string, QuestState> GetQuests(string playerUUID)
        {
            HashMap<string, QuestState> ret = players.Get(playerUUID);
            if (ret == null) players.Put(playerUUID, ret = new HashMap<string, QuestState>());
            return ret;
        }

        public void OnQuestAcceptedHandler(string playerUUID, string quest)
        {
            GetQuests(playerUUID).Put(quest, new QuestState() { Status = "Accepted" });
            tell(playerUUID, quest, "接取任务 [" + quest + "]");
        }
        public void OnQuestStatusChangedHandler(string playerUUID, string quest, string key, string value)
        {
            QuestState q = GetQuests(playerUUID).Get(quest);
            if (q == null)
            {
                tell(playerUUID, quest, "任务 [" + quest + "] 未接取, 状态未改变");
                return;
            }
            q.Keys.Put(key, value);
            tell(playerUUID, quest, "任务 [" + quest + "] 状态改变: " + key + " = " + value);
        }
        public void OnQuestCommittedHandler(string playerUUID, string quest)
        {
            QuestState q = GetQuests(playerUUID).Get(quest);
            if (q == null)
            {
                tell(playerUUID, quest, "任务 [" + quest + "] 未接取, 不能提交");
                return;
            }
            q.Status = "Committed";
            tell(playerUUID, quest, "提交任务 [" + quest + "]");
        }
        public void OnQuestDroppedHandler(string playerUUID, string quest)
        {
            bool had = GetQuests(playerUUID).Remove(quest);
            tell(playerUUID, quest, had ? "放弃任务 [" + quest + "]" : "任务 [" + quest + "] 未接取, 不能放弃");
        }

        /// <summary>With EnvironmentVar.ALWAYS_SYNC_ENVIRONMENT_VAR the message also lists the quest's whole state.</summary>
        private void tell(string playerUUID, string quest, string text)
        {
            QuestState q = GetQuests(playerUUID).Get(quest);
            if (EnvironmentVar.ALWAYS_SYNC_ENVIRONMENT_VAR && q != null)
            {
                text += "\n" + quest + ": " + q.Status;
                foreach (var kv in q.Keys) text += "\n  " + kv.Key + " = " + kv.Value;
            }
            zone.Send(new ScriptCommandEvent() { message = text }, playerUUID);
        }
    }
}
