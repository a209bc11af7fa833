// Stand-in for the maker's scene data (CommonAI.Zone.ZoneEditor): what the editor stores for one scene,
// read and written as plain XML with XmlSerializer.
using System.Collections.Generic;
using System.Xml.Serialization;
using CommonLang;

namespace CommonAI.Zone.ZoneEditor
{
    public class SceneData
    {
        public int ID;
        public string Name;
        /// <summary>Range in world units inside which a client is kept in sync with the zone.</summary>
        public float ClientSyncRange = 1000;
        public ZoneInfo ZoneData;
        public List<UnitData> Units = new List<UnitData>();
        public List<ItemData> Items = new List<ItemData>();
        public List<RegionData> Regions = new List<RegionData>();
        public List<PointData> Points = new List<PointData>();
        public List<DecorationData> Decorations = new List<DecorationData>();
        public List<AreaData> Areas = new List<AreaData>();

        /// <summary>The start regions by the force they start.</summary>
        public HashMap<int, RegionData> GetStartRegions()
        {
            HashMap<int, RegionData> ret = new HashMap<int, RegionData>();
            foreach (RegionData r in GetStartRegionsList())
            {
                int force = r.GetAbilityOf<PlayerStartAbilityData>().START_Force;
                if (!ret.ContainsKey(force)) ret.Add(force, r);
            }
            return ret;
        }
        /// <summary>Every region carrying a PlayerStartAbilityData, in scene order.</summary>
        public List<RegionData> GetStartRegionsList()
        {
            List<RegionData> ret = new List<RegionData>();
            foreach (RegionData r in Regions)
            {
                if (r.GetAbilityOf<PlayerStartAbilityData>() != null) ret.Add(r);
            }
            return ret;
        }
    }

    [XmlInclude(typeof(UnitData)), XmlInclude(typeof(ItemData)), XmlInclude(typeof(RegionData)), XmlInclude(typeof(PointData)),
     XmlInclude(typeof(DecorationData)), XmlInclude(typeof(AreaData))]
    public abstract class SceneObjectData
    {
        public string Name;
        public float X;
        public float Y;
        /// <summary>ARGB colour the editor draws the object in.</summary>
        public int Color = unchecked((int)0xFFFFFFFF);
    }

    public class UnitData : SceneObjectData
    {
        public int UnitTemplateID;
        public int Force;
        public int Level = 1;
        public float Direction;
    }

    public class ItemData : SceneObjectData
    {
        public int ItemTemplateID;
        public float Direction;
    }

    public class RegionData : SceneObjectData
    {
        [XmlType("RegionShape")]
        public enum Shape { Rectangle, Incircle, Strip }
        public Shape RegionType;
        public float W;
        public float H;
        public float StripDirection;
        [XmlArrayItem(typeof(PlayerStartAbilityData))]
        public List<AbilityData> Abilities = new List<AbilityData>();

        public T GetAbilityOf<T>() where T : AbilityData
        {
            foreach (AbilityData a in Abilities)
            {
                if (a is T) return (T)a;
            }
            return null;
        }
    }

    public abstract class AbilityData
    {
    }

    /// <summary>Marks a region as a player start: the actor a test play makes there.</summary>
    public class PlayerStartAbilityData : AbilityData
    {
        public int START_Force;
        public int TestActorTemplateID;
        public int TestActorLevel = 1;
    }

    public class PointData : SceneObjectData
    {
        public List<string> NextNames = new List<string>();
    }

    public class DecorationData : SceneObjectData
    {
        [XmlType("DecorationShape")]
        public enum Shape { Rectangle, Incircle, Strip }
        public Shape RegionType;
        public float W;
        public float H;
        public float StripDirection;
        public float Direction;
        /// <summary>A blockable decoration stops units on the cells it covers.</summary>
        public bool Blockable;
        /// <summary>When set, the resource points turn with StripDirection.</summary>
        public bool ShapDirectionality;
        /// <summary>Distance between two resource points (the spots the decoration's art repeats at).</summary>
        public float ResourceSpacing = 16;

        /// <summary>
        /// Adds the resource points in the object's unturned local frame: a grid of ResourceSpacing
        /// inside the shape; a strip lies along the x axis, H long and W wide.
        /// </summary>
        public void GetResourcePoints(List<CommonLang.Geometry.Vector2> list)
        {
            float hw = W / 2, hh = H / 2;
            if (RegionType == Shape.Strip) { hw = H / 2; hh = W / 2; }
            float step = ResourceSpacing > 0 ? ResourceSpacing : 16;
            for (float x = -hw; x <= hw; x += step)
            {
                for (float y = -hh; y <= hh; y += step)
                {
                    if (RegionType == Shape.Incircle && hw > 0 && hh > 0 &&
                        (x * x) / (hw * hw) + (y * y) / (hh * hh) > 1) continue;
                    list.Add(new CommonLang.Geometry.Vector2(x, y));
                }
            }
        }
    }

    public class AreaData : SceneObjectData
    {
        public float W;
        public float H;
    }
}
