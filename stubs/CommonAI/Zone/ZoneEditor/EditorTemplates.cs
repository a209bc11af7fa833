// Stand-in for the maker's CommonAI.Zone.ZoneEditor.EditorTemplates: a data folder's templates and scenes.
// Layout: DIR/templates.xml (TemplateManager) and DIR/scenes/scene_ID.xml (SceneData), plain XmlSerializer XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace CommonAI.Zone.ZoneEditor
{
    public class EditorTemplates
    {
        private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();
        private readonly Dictionary<int, string> scene_cache = new Dictionary<int, string>();

        public string DataDir { get; private set; }
        public TemplateManager Templates { get; private set; }

        /// <summary>The codec and the editor flag are the callers'; the stand-in reads neither.</summary>
        public EditorTemplates(string data_dir, MessageCodec codec, bool is_editor)
        {
            this.DataDir = data_dir;
        }

        /// <summary>
        /// Reads templates.xml. loadScenes also reads every scene file now (LoadScene then takes them
        /// from memory); checkLinks throws when a template names a missing one.
        /// </summary>
        public void LoadAllTemplates(bool loadScenes, bool checkLinks)
        {
            Templates = DataFromXML<TemplateManager>(File.ReadAllText(Path.Combine(DataDir, "templates.xml")));
            if (checkLinks)
            {
                List<string> missing = Templates.CheckLinks();
                if (missing.Count > 0) throw new Exception("missing templates:\n" + string.Join("\n", missing));
            }
            scene_cache.Clear();
            if (loadScenes && Directory.Exists(ScenesDir))
            {
                foreach (string f in Directory.GetFiles(ScenesDir, "scene_*.xml"))
                {
                    int id;
                    if (int.TryParse(Path.GetFileNameWithoutExtension(f).Substring(6), out id)) scene_cache[id] = File.ReadAllText(f);
                }
            }
        }

        public string ScenesDir { get { return Path.Combine(DataDir, "scenes"); } }
        public string GetScenePath(int id) { return Path.Combine(ScenesDir, "scene_" + id + ".xml"); }

        /// <summary>
        /// A fresh copy of scene id. Without withTerrain the grid is left out (ZoneData null);
        /// useCache takes the text read by LoadAllTemplates(true, ..) if there is one; checkTemplates
        /// throws when a unit or item names a template that is not loaded.
        /// </summary>
        public SceneData LoadScene(int id, bool withTerrain, bool useCache, bool checkTemplates)
        {
            string xml;
            if (!useCache || !scene_cache.TryGetValue(id, out xml)) xml = File.ReadAllText(GetScenePath(id));
            SceneData sd = DataFromXML<SceneData>(xml);
            if (!withTerrain) sd.ZoneData = null;
            if (checkTemplates && Templates != null)
            {
                List<string> missing = new List<string>();
                foreach (UnitData u in sd.Units) if (Templates.getUnit(u.UnitTemplateID) == null) missing.Add(u.Name + ": unit " + u.UnitTemplateID);
                foreach (ItemData i in sd.Items) if (Templates.getItem(i.ItemTemplateID) == null) missing.Add(i.Name + ": item " + i.ItemTemplateID);
                if (missing.Count > 0) throw new Exception("scene " + id + " missing templates:\n" + string.Join("\n", missing));
            }
            return sd;
        }

        public static T DataFromXML<T>(string xml)
        {
            using (StringReader r = new StringReader(xml)) return (T)GetSerializer(typeof(T)).Deserialize(r);
        }

        internal static XmlSerializer GetSerializer(Type type)
        {
            lock (serializers)
            {
                XmlSerializer s;
                if (!serializers.TryGetValue(type, out s)) serializers[type] = s = new XmlSerializer(type);
                return s;
            }
        }
    }
}
