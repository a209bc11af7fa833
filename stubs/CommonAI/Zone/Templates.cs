// Stand-in for the maker's game templates (CommonAI.Zone): units, skills, spells, items, buffs and the
// game config, read from the data folder's templates.xml with XmlSerializer.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CommonAI.Zone.Helper;

namespace CommonAI.Zone
{
    /// <summary>Every template of a game, looked up by ID.</summary>
    [XmlRoot("Templates")]
    public class TemplateManager
    {
        /// <summary>The codec battles and recordings write messages with.</summary>
        public static readonly MessageCodec MessageCodec = new MessageCodec();

        public GameConfig CFG = new GameConfig();
        public List<UnitInfo> Units = new List<UnitInfo>();
        public List<SkillTemplate> Skills = new List<SkillTemplate>();
        public List<SpellTemplate> Spells = new List<SpellTemplate>();
        public List<ItemTemplate> Items = new List<ItemTemplate>();
        public List<BuffTemplate> Buffs = new List<BuffTemplate>();

        public UnitInfo getUnit(int id) { return Units.Find(t => t.ID == id); }
        public SkillTemplate getSkill(int id) { return Skills.Find(t => t.ID == id); }
        public SpellTemplate getSpell(int id) { return Spells.Find(t => t.ID == id); }
        public ItemTemplate getItem(int id) { return Items.Find(t => t.ID == id); }
        public BuffTemplate getBuff(int id) { return Buffs.Find(t => t.ID == id); }

        /// <summary>The missing links between templates (a skill's spell, a unit's skill...), one line each.</summary>
        public List<string> CheckLinks()
        {
            List<string> ret = new List<string>();
            foreach (UnitInfo u in Units)
            {
                foreach (LaunchSkill ls in u.AllSkills())
                {
                    if (getSkill(ls.SkillID) == null) ret.Add("unit " + u.ID + ": skill " + ls.SkillID);
                }
            }
            foreach (SkillTemplate s in Skills)
            {
                if (s.SpellID != 0 && getSpell(s.SpellID) == null) ret.Add("skill " + s.ID + ": spell " + s.SpellID);
                if (s.BuffID != 0 && getBuff(s.BuffID) == null) ret.Add("skill " + s.ID + ": buff " + s.BuffID);
            }
            foreach (ItemTemplate i in Items)
            {
                if (i.UseBuffID != 0 && getBuff(i.UseBuffID) == null) ret.Add("item " + i.ID + ": buff " + i.UseBuffID);
            }
            return ret;
        }
    }

    public class GameConfig
    {
        /// <summary>Frames per second the battle windows step at.</summary>
        public int SYSTEM_FPS = 30;
        /// <summary>A unit picks an object whose centre lies within this distance of its own.</summary>
        public float OBJECT_PICK_RANGE = 48;
    }

    /// <summary>Switches read by the zone.</summary>
    public static class EnvironmentVar
    {
        /// <summary>When set, a zone sends its environment variables (QuestAdapter keys included) to a client in full on every change.</summary>
        public static bool ALWAYS_SYNC_ENVIRONMENT_VAR = false;
    }

    public class LaunchSkill
    {
        [XmlAttribute]
        public int SkillID;
        public LaunchSkill() { }
        public LaunchSkill(int id) { SkillID = id; }
    }

    public class UnitInfo : ICloneable
    {
        public enum UnitType { Normal, PLAYER }

        [XmlAttribute] public int ID;
        [XmlAttribute] public string Name;
        public UnitType UType = UnitType.Normal;
        public float BodySize = 16;
        public float BodyHitSize = 16;
        /// <summary>A guarding unit attacks enemies within this range...</summary>
        public float GuardRange = 150;
        /// <summary>...and gives up a chase this far from where it started guarding.</summary>
        public float GuardRangeLimit = 300;
        public int MaxHP = 100;
        public int MaxMP = 100;
        /// <summary>World units per second.</summary>
        public float MoveSpeed = 100;
        /// <summary>The normal attack: the first skill of GetSkillStatus.</summary>
        public LaunchSkill BaseSkillID;
        public List<LaunchSkill> Skills = new List<LaunchSkill>();
        /// <summary>A pickable unit leaves the zone when a unit picks it.</summary>
        public bool Pickable;
        /// <summary>How long a dead body stays before it goes.</summary>
        public int DeadBodyTimeMS = 1000;

        /// <summary>The base skill first, then the others.</summary>
        public List<LaunchSkill> AllSkills()
        {
            List<LaunchSkill> ret = new List<LaunchSkill>();
            if (BaseSkillID != null) ret.Add(BaseSkillID);
            ret.AddRange(Skills);
            return ret;
        }

        public object Clone()
        {
            UnitInfo ret = (UnitInfo)MemberwiseClone();
            ret.BaseSkillID = BaseSkillID == null ? null : new LaunchSkill(BaseSkillID.SkillID);
            ret.Skills = Skills.ConvertAll(s => new LaunchSkill(s.SkillID));
            return ret;
        }
        public override string ToString() { return Name + "(" + ID + ")"; }
    }

    /// <summary>The attack shape a skill's action shows while it runs.</summary>
    public class AttackShapeData
    {
        public AttackShape AShape;
        public float AttackRange;
        public float AttackAngle;
        public float StripWide;
        public float OffsetRadius;
    }

    public class UnitActionData
    {
        public AttackShapeData OverrideAttackShape;
    }

    public class SkillTemplate
    {
        [XmlAttribute] public int ID;
        [XmlAttribute] public string Name;
        /// <summary>Reach beyond the body, for the guard's approach.</summary>
        public float AttackRange = 40;
        /// <summary>Radians.</summary>
        public float AttackAngle = (float)(Math.PI / 2);
        public int CoolDownMS = 1000;
        public int CostMP;
        /// <summary>How long the unit stays in its Attack state after launching.</summary>
        public int ActionTimeMS = 300;
        /// <summary>The spell launched (0 = none).</summary>
        public int SpellID;
        /// <summary>The buff the launcher gets (0 = none).</summary>
        public int BuffID;
        public UnitActionData ActionData;
        public override string ToString() { return Name + "(" + ID + ")"; }
    }

    public class SpellTemplate
    {
        [XmlAttribute] public int ID;
        [XmlAttribute] public string Name;
        public AttackShape BodyShape = AttackShape.CenterCircle;
        /// <summary>Radius of round shapes.</summary>
        public float BodySize = 16;
        /// <summary>Length of strip shapes.</summary>
        public float Distance;
        /// <summary>Radians.</summary>
        public float FanAngle;
        public float RectWide;
        public int Damage = 10;
        public int LifeTimeMS = 300;
        /// <summary>World units per second along its direction (0 = stays).</summary>
        public float MoveSpeed;
        /// <summary>Starts this far ahead of the launcher.</summary>
        public float LaunchOffset;
        /// <summary>Goes at its first hit.</summary>
        public bool DestroyOnHit;
        public override string ToString() { return Name + "(" + ID + ")"; }
    }

    public class ItemTemplate
    {
        [XmlAttribute] public int ID;
        [XmlAttribute] public string Name;
        public float BodySize = 12;
        /// <summary>Use effect: HP and MP given, and a buff (0 = none).</summary>
        public int UseHP;
        public int UseMP;
        public int UseBuffID;
        public override string ToString() { return Name + "(" + ID + ")"; }
    }

    public class BuffTemplate
    {
        [XmlAttribute] public int ID;
        [XmlAttribute] public string Name;
        public int LifeTimeMS = 5000;
        /// <summary>Added to the move speed factor (0.5 = half again as fast).</summary>
        public float MoveSpeedRate;
        public override string ToString() { return Name + "(" + ID + ")"; }
    }
}
