// Stand-in for the maker's battle messages (CommonAI.Zone): what a zone tells its clients and what a
// client's actor asks of the zone. Plain public fields so that MessageCodec (XmlSerializer) can store them.
using System;
using System.Collections.Generic;
using CommonAI.Zone.Helper;
using CommonAI.Zone.ZoneEditor;
using CommonLang.Protocol;

namespace CommonAI.Zone
{
    // ---- data carried by the messages ----

    public class UnitSyncData
    {
        public uint ObjectID;
        public string Name;
        public int TemplateID;
        public int Force;
        public int Level;
        public float X, Y, Direction;
        public UnitActionStatus State;
        public int HP, MP;
        public bool Guard;
    }

    public class ItemSyncData
    {
        public uint ObjectID;
        public string Name;
        public int TemplateID;
        public float X, Y, Direction;
    }

    public class SpellSyncData
    {
        public uint ObjectID;
        public int TemplateID;
        public uint LauncherID;
        public uint TargetID;
        public float X, Y, Direction;
    }

    public class FlagSyncData
    {
        public SceneObjectData Data;
        public bool Enable = true;
    }

    /// <summary>Where an object is and how it stands after one zone update.</summary>
    public class PosSyncData
    {
        public uint ObjectID;
        public float X, Y, Direction;
        public UnitActionStatus State;
        public int HP, MP;
    }

    public class InventorySlot
    {
        public int TemplateID;
        public int Count;
    }

    // ---- zone to client ----

    /// <summary>The first message a client gets: the scene's grid.</summary>
    public class ClientEnterScene : IMessage
    {
        public int SceneID;
        public int UpdateIntervalMS;
        public ZoneInfo Terrain;
    }

    /// <summary>Every unit and item of the zone as it is now.</summary>
    public class SyncObjectsEvent : IMessage
    {
        public List<UnitSyncData> Units = new List<UnitSyncData>();
        public List<ItemSyncData> Items = new List<ItemSyncData>();
    }

    /// <summary>The scene's regions, points, decorations and areas.</summary>
    public class SyncFlagsEvent : IMessage
    {
        public List<FlagSyncData> Flags = new List<FlagSyncData>();
    }

    public class AddUnitEvent : IMessage { public UnitSyncData Unit; }
    public class AddItemEvent : IMessage { public ItemSyncData Item; }
    public class AddSpellEvent : IMessage { public SpellSyncData Spell; }
    public class RemoveObjectEvent : IMessage { public uint ObjectID; }

    /// <summary>Sent after each zone update: the objects that moved or changed.</summary>
    public class SyncPosEvent : IMessage
    {
        public List<PosSyncData> Objects = new List<PosSyncData>();
    }

    /// <summary>Makes the unit the client's actor.</summary>
    public class LockActorEvent : IMessage
    {
        public string Name;
        public string PlayerUUID;
        public UnitSyncData Unit;
        public float SyncRange;
        public float SyncOutRange;
        public int UpdateIntervalMS;
    }

    public class GameOverEvent : IMessage
    {
        public string message;
    }

    public class TestMessageBox : IMessage
    {
        public string msg;
    }

    /// <summary>An exception thrown inside the zone's update.</summary>
    public class ServerExceptionB2C : IMessage
    {
        public string Message;
        public string StackTrace;
        public ServerExceptionB2C() { }
        public ServerExceptionB2C(Exception e) { Message = e.GetType().Name + ": " + e.Message; StackTrace = e.StackTrace; }
    }

    /// <summary>A script's (here the QuestAdapter's) word to one player.</summary>
    public class ScriptCommandEvent : IMessage
    {
        public string message;
    }

    /// <summary>An event of one object; the client raises it on that object (ZoneObject.OnDoEvent).</summary>
    public abstract class ObjectEvent : IMessage
    {
        public uint ObjectID;
    }

    public class UnitLaunchSkillEvent : ObjectEvent
    {
        public int SkillID;
        public float TargetX, TargetY;
    }

    public class UnitHitEvent : ObjectEvent
    {
        /// <summary>The HP taken.</summary>
        public int hp;
        public uint AttackerID;
    }

    public class UnitDeadEvent : ObjectEvent
    {
        public uint AttackerID;
    }

    public class UnitBuffEvent : ObjectEvent
    {
        public int BuffID;
        public bool Added;
    }

    /// <summary>A player's whole inventory after a change.</summary>
    public class PlayerInventoryEvent : ObjectEvent
    {
        public List<InventorySlot> Slots = new List<InventorySlot>();
    }

    // ---- client (the actor) to zone ----

    public abstract class ActorAction : IMessage
    {
    }

    /// <summary>Walk along Direction (radians) until stopped; KeepFacing walks without turning.</summary>
    public class UnitAxisAction : ActorAction { public float Direction; public bool KeepFacing; }
    public class UnitStopMoveAction : ActorAction { }
    /// <summary>Walk to the point, ignoring enemies; on arrival take EndState.</summary>
    public class UnitMoveAction : ActorAction { public float X, Y; public UnitActionStatus EndState; }
    /// <summary>Walk to the point fighting what comes in guard range; HoldAtTarget keeps guarding there.</summary>
    public class UnitAttackMoveAction : ActorAction { public float X, Y; public bool HoldAtTarget; }
    public class UnitFaceToAction : ActorAction { public float X, Y; }
    public class UnitGuardAction : ActorAction { public bool Guard; }
    public class UnitFocusTargetAction : ActorAction { public uint TargetID; }
    public class UnitLaunchSkillAction : ActorAction
    {
        public int SkillID;
        /// <summary>0: launched at the point.</summary>
        public uint TargetID;
        public float X, Y;
    }
    public class UnitPickObjectAction : ActorAction { public uint ObjectID; }
    public class UnitUseItemAction : ActorAction { public int Index; }
    public class UnitCancelBuffAction : ActorAction { public int BuffID; }
}
