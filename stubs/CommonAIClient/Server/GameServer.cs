// A plain in-process stand-in for a game's server (not a maker's library, no network): it hosts one scene's
// zone on its own thread, adds each joining player's actor at the scene's first start region and sends it
// LockActorEvent, then relays the actors' actions to the zone and the zone's messages to the clients. Every
// message passes through MessageCodec on its way, as it would over a wire.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;
using CommonAIClient.Client;
using CommonLang.Protocol;

namespace CommonAIClient.Server
{
    public class GameServer
    {
        private static readonly Dictionary<string, GameServer> servers = new Dictionary<string, GameServer>();

        /// <summary>Joins the battle to the running server of the data folder's scene, started when there is none.</summary>
        internal static GameServer Connect(EditorTemplates templates, int sceneID, BattleServerPlay battle)
        {
            string key = Path.GetFullPath(templates.DataDir) + "#" + sceneID;
            lock (servers)
            {
                GameServer s;
                if (!servers.TryGetValue(key, out s)) servers[key] = s = new GameServer(templates, sceneID, key);
                s.join(battle);
                return s;
            }
        }

        private class Client
        {
            public BattleServerPlay Battle;
            public string PlayerUUID;
            public InstancePlayer Actor;
            public Action<IMessage> Send;
        }

        private readonly string key;
        private readonly List<Client> clients = new List<Client>();
        private readonly List<Action> requests = new List<Action>();
        private readonly Thread thread;
        private int next_player = 1;

        public EditorScene Zone { get; private set; }
        public bool IsRunning { get; private set; }
        public int ClientCount { get { lock (clients) return clients.Count; } }

        private GameServer(EditorTemplates templates, int sceneID, string key)
        {
            this.key = key;
            Zone = new EditorScene(templates.Templates, templates.LoadScene(sceneID, true, false, true));
            IsRunning = true;
            thread = new Thread(run) { IsBackground = true, Name = "GameServer " + key };
            thread.Start();
        }

        /// <summary>Steps the zone every UpdateIntervalMS; joins and leaves happen between steps. It stops when the last client has left.</summary>
        private void run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            long last = 0;
            while (IsRunning)
            {
                Thread.Sleep(Zone.UpdateIntervalMS);
                Action[] todo;
                lock (requests)
                {
                    todo = requests.ToArray();
                    requests.Clear();
                }
                foreach (Action a in todo) a();
                if (todo.Length > 0 && ClientCount == 0)
                {
                    lock (servers)
                    {
                        lock (requests) IsRunning = requests.Count > 0;
                        if (!IsRunning)
                        {
                            servers.Remove(key);
                            break;
                        }
                    }
                }
                long now = clock.ElapsedMilliseconds;
                Zone.Update((int)Math.Min(now - last, Zone.UpdateIntervalMS * 4));
                last = now;
            }
        }

        internal static IMessage Copy(IMessage msg)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                TemplateManager.MessageCodec.Write(new BinaryWriter(ms), msg);
                ms.Position = 0;
                return TemplateManager.MessageCodec.Read(new BinaryReader(ms));
            }
        }

        /// <summary>The battle's layer gets the scene, then its actor (or a TestMessageBox when the scene has no start region).</summary>
        private void join(BattleServerPlay battle)
        {
            lock (requests) requests.Add(() =>
            {
                Client c = new Client() { Battle = battle, PlayerUUID = "player_" + next_player++ };
                c.Send = (IMessage m) => battle.Layer.ProcessMessage(Copy(m));
                List<CommonAI.Zone.ZoneEditor.RegionData> starts = Zone.Data.GetStartRegionsList();
                if (starts.Count > 0)
                {
                    RegionData r = starts[0];
                    PlayerStartAbilityData ab = r.GetAbilityOf<PlayerStartAbilityData>();
                    UnitInfo info = Zone.Templates.getUnit(ab.TestActorTemplateID);
                    if (info != null)
                    {
                        info = (UnitInfo)info.Clone();
                        info.UType = UnitInfo.UnitType.PLAYER;
                        c.Actor = (InstancePlayer)Zone.AddUnit(info, c.PlayerUUID.ToUpper(), ab.START_Force, ab.TestActorLevel, r.X, r.Y, 0, null, c.PlayerUUID, 0, false);
                    }
                }
                Zone.AddObserver(c.PlayerUUID, c.Send);
                c.Send(Zone.GenClientEnterScene());
                c.Send(Zone.GetSyncUnitsEvent(null));
                c.Send(Zone.GetSyncFlagsEvent());
                if (c.Actor != null) c.Send(c.Actor.GenLockActorEvent(c.Actor.Name, Zone.Data.ClientSyncRange, Zone.Data.ClientSyncRange, Zone.UpdateIntervalMS));
                else c.Send(new TestMessageBox() { msg = "没有玩家出身点!!!" });
                lock (clients) clients.Add(c);
            });
        }

        /// <summary>Takes the battle's actor out of the zone.</summary>
        internal void Leave(BattleServerPlay battle)
        {
            lock (requests) requests.Add(() =>
            {
                Client c;
                lock (clients)
                {
                    c = clients.Find(x => x.Battle == battle);
                    if (c == null) return;
                    clients.Remove(c);
                }
                Zone.RemoveObserver(c.Send);
                if (c.Actor != null) Zone.RemoveObject(c.Actor);
            });
        }

        internal void PushAction(BattleServerPlay battle, ActorAction action)
        {
            Client c;
            lock (clients) c = clients.Find(x => x.Battle == battle);
            if (c != null && c.Actor != null) Zone.PushAction(c.Actor.ObjectID, (ActorAction)Copy(action));
        }
    }
}

namespace CommonAIClient.Client
{
    /// <summary>A client battle joined to the stand-in game server of a scene (see CommonAIClient.Server.GameServer).</summary>
    public class BattleServerPlay : AbstractBattle
    {
        public Server.GameServer Server { get; private set; }

        /// <summary>Joins the server of the data folder's scene, starting it when none runs.</summary>
        public BattleServerPlay(EditorTemplates templates, int sceneID)
        {
            Layer = new CommonAI.ZoneClient.ZoneLayer(templates.Templates);
            Server = CommonAIClient.Server.GameServer.Connect(templates, sceneID, this);
        }

        protected override void SendAction(ActorAction action) { Server.PushAction(this, action); }

        /// <summary>Leaves the server.</summary>
        public override void Dispose() { Server.Leave(this); }
    }
}
