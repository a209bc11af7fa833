// The example host: the editor's part of the plug-in contract and no more.
// EditorHost.exe DATA_DIR SCENE_ID [play | record | test ACTOR_TEMPLATE_ID | server | replay FILE | astar | collision]
using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor;
using CommonAI.Zone.ZoneEditor.Plugin.EditorToScene;
using CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor;
using CommonAIEditor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

static class Program
{
    /// <summary>
    /// Set once in Main; every runner verb goes through it.
    /// </summary>
    static IGameEditorPlugin plugin;
    /// <summary>
    /// The scene view made by the plug-in. Every message to the view and every reply from it passes
    /// through this object.
    /// </summary>
    static ISceneEditorPlugin view;
    static EditorTemplates templates;
    static SceneData scene;
    /// <summary>
    /// The host's record of each object sent to the view, keyed by name. Put adds or overwrites
    /// entries, and the table drives free-name search, reset lookup, rename and remove.
    /// </summary>
    static readonly Dictionary<string, SceneObjectData> objects = new Dictionary<string, SceneObjectData>();

    [STAThread]
    static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: EditorHost DATA_DIR SCENE_ID [play | record | test ACTOR_TEMPLATE_ID | server | replay FILE | astar | collision]");
            return;
        }
        // The culture is set on the thread that later runs Application.Run. Commands are
        // marshalled to that thread, so float.Parse in them expects a dot as the decimal mark.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        string dataDir = Path.GetFullPath(args[0]);
        // A scene ID that is not a number throws here, before any window exists.
        int sceneID = int.Parse(args[1]);
        Application.EnableVisualStyles();

        // The editor finds the plug-in class by its interface in the plug-in's dll.
        string dll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameEditorPlugin.dll");
        // Interfaces count as abstract and are skipped. First throws when the dll holds no
        // concrete implementation and takes the first match in GetTypes order when there are
        // several.
        Type type = Assembly.LoadFrom(dll).GetTypes().First(t => !t.IsAbstract && typeof(IGameEditorPlugin).IsAssignableFrom(t));
        plugin = (IGameEditorPlugin)Activator.CreateInstance(type);
        // Both paths are set before any other plug-in call.
        plugin.DataRoot = dataDir;
        plugin.PluginDLL = dll;
        Console.WriteLine("plugin " + type.FullName + " \"" + plugin.Name + "\"");

        templates = new EditorTemplates(dataDir, TemplateManager.MessageCodec, false);
        templates.LoadAllTemplates(false, true);
        scene = templates.LoadScene(sceneID, true, false, true);

        Form form = new Form { Text = "EditorHost - " + plugin.Name + " - scene " + sceneID, ClientSize = new Size(1024, 720) };
        // The plug-in is passed to itself as default_plugin.
        view = plugin.CreateScenePlugin(plugin);
        // Handlers are attached before the first message, so replies and add or reset requests
        // raised during setup reach the host.
        view.OnGetPluginMessage += OnPluginMessage;
        view.CallAddObject += OnCallAddObject;
        view.CallResetObject += OnCallResetObject;
        Control c = view.AsControl();
        c.Dock = DockStyle.Fill;
        form.Controls.Add(c);

        // The scene goes in before the view is shown: it draws from the first paint.
        view.SendMessage(new MsgSetScene { Data = scene.ZoneData });
        view.SendMessage(new MsgSetEditorMode { Mode = EditorMode.EM_OBJECT_EDIT });
        // Put records every object in the table, and an object with the same name as an earlier
        // one replaces it there.
        foreach (var o in scene.Units) Put(o);
        foreach (var o in scene.Items) Put(o);
        foreach (var o in scene.Regions) Put(o);
        foreach (var o in scene.Points) Put(o);
        foreach (var o in scene.Decorations) Put(o);
        foreach (var o in scene.Areas) Put(o);

        form.Shown += (s, e) =>
        {
            // The verb runs on the UI thread once the window is first shown, so any form it opens
            // is created on that thread.
            if (args.Length > 2) RunVerb(args, dataDir, sceneID);
            // The reader is a background thread, so a ReadLine that is still blocked does not keep
            // the process alive after the form closes.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    // line is shared by every loop pass, so each queued call gets its own copy.
                    string cmd = line;
                    // BeginInvoke queues the command on the UI thread, which owns the view. End of
                    // input ends the loop but leaves the window open.
                    form.BeginInvoke(new Action(() => Command(cmd)));
                }
            }) { IsBackground = true }.Start();
        };
        Application.Run(form);
    }

    /// <summary>
    /// Exceptions from a verb are printed and not rethrown, so the window stays up. A missing
    /// fourth argument for test or replay fails the same way.
    /// </summary>
    static void RunVerb(string[] args, string dataDir, int sceneID)
    {
        try
        {
            switch (args[2])
            {
                case "play": plugin.RunLocalPlay(plugin, new DirectoryInfo(dataDir), sceneID, false); break;
                case "record": plugin.RunLocalPlay(plugin, new DirectoryInfo(dataDir), sceneID, true); break;
                case "test": plugin.RunTest(plugin, dataDir, sceneID, int.Parse(args[3])); break;
                case "server": plugin.RunServerPlay(plugin, new DirectoryInfo(dataDir), sceneID); break;
                case "replay":
                    string file = Path.GetFullPath(args[3]);
                    // The plug-in decides whether it can open the file; the Win32 plug-in accepts
                    // only .rec files.
                    if (plugin.AcceptResource(plugin, file)) plugin.RunModelView(plugin, new[] { file });
                    else Console.WriteLine("not accepted: " + file);
                    break;
                // The tool gets the directory that holds the scene file.
                case "astar": new GameEditorPlugin.Tools.FormAstar(Path.GetDirectoryName(templates.GetScenePath(sceneID)), null, scene).Show(); break;
                case "collision": new GameEditorPlugin.Tools.FormCollision().Show(); break;
                default: Console.WriteLine("unknown verb " + args[2]); break;
            }
        }
        catch (Exception x)
        {
            Console.WriteLine(args[2] + " failed: " + x);
        }
    }

    // Host commands, one a line on standard input.
    static void Command(string line)
    {
        // Splitting on spaces and tabs with empty entries removed makes a blank or all-whitespace
        // line return at once.
        string[] a = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        try
        {
            // Every known command returns from its case, so reaching the line after the switch
            // means the command name was not recognised. Missing or unparsable arguments throw and
            // are reported as a bad command.
            switch (a[0])
            {
                // The mode is passed as a raw integer.
                case "mode": view.SendMessage(new MsgSetEditorMode { Mode = int.Parse(a[1]) }); return;
                case "brush":
                    view.SendMessage(new MsgSetTerrainBrush
                    {
                        Brush = a[1] == "square" ? MsgSetTerrainBrush.BrushType.Square : MsgSetTerrainBrush.BrushType.Round,
                        Size = int.Parse(a[2]),
                        ARGB = (int)Convert.ToUInt32(a[3], 16),
                    });
                    return;
                // Only the word "on" shows the grid; anything else hides it.
                case "grid": view.SendMessage(new MsgShowTerrain { Show = a[1] == "on" }); return;
                // An optional third word "locate" also moves the camera to the object.
                case "select": view.SendMessage(new MsgSelectObject { Name = a[1], IsLocateCamera = a.Length > 2 && a[2] == "locate" }); return;
                case "rename":
                    SceneObjectData o;
                    // Only the table key changes here; an existing entry under the new name is
                    // overwritten. The view is told about the rename even when the old name was
                    // not in the table.
                    if (objects.TryGetValue(a[1], out o)) { objects.Remove(a[1]); objects[a[2]] = o; }
                    view.SendMessage(new MsgRenameObject { SrcName = a[1], DstName = a[2] });
                    // Links follow the rename: every point that led to the old name leads to the new one.
                    foreach (PointData p in objects.Values.OfType<PointData>())
                    {
                        int i = p.NextNames.IndexOf(a[1]);
                        if (i < 0) continue;
                        p.NextNames[i] = a[2];
                        view.SendMessage(new MsgPutPoint { Data = p });
                    }
                    return;
                // The entry is dropped from the table and the view is told to remove it, whether
                // or not the name was known.
                case "remove": objects.Remove(a[1]); view.SendMessage(new MsgRemoveObject { Name = a[1] }); return;
                case "camera": view.SendMessage(new MsgLocateCamera { X = float.Parse(a[1]), Y = float.Parse(a[2]) }); return;
            }
            Console.WriteLine("unknown command: " + line);
        }
        catch (Exception x)
        {
            Console.WriteLine("bad command: " + line + " (" + x.Message + ")");
        }
    }

    /// <summary>
    /// Every reply from the view is printed through its ToString.
    /// </summary>
    static void OnPluginMessage(object data)
    {
        Console.WriteLine(data);
        // The editor selects what the view picked.
        RspOnObjectSelected sel = data as RspOnObjectSelected;
        // Only a selection, not a deselection, is sent back.
        if (sel != null && sel.Selected) view.SendMessage(new MsgSelectObject { Name = sel.Name });
    }

    static SceneObjectData OnCallAddObject(Type type, Action<SceneObjectData> callback)
    {
        SceneObjectData o = (SceneObjectData)Activator.CreateInstance(type);
        // Every "Data" in the type name is removed to form the prefix. For example, UnitData with
        // Unit1 and Unit2 already taken becomes Unit3.
        string prefix = type.Name.Replace("Data", "");
        int i = 1;
        while (objects.ContainsKey(prefix + i)) i++;
        o.Name = prefix + i;
        // The callback fills the new object before it is recorded and sent, and Put keys the
        // object by its name as it stands after the callback.
        callback(o);
        Console.WriteLine("CallAddObject " + type.Name + " " + o.Name);
        Put(o);
        return o;
    }

    static SceneObjectData OnCallResetObject(string name, Action<SceneObjectData> callback)
    {
        SceneObjectData o;
        // For an unknown name nothing is called or sent, and null is returned.
        if (!objects.TryGetValue(name, out o)) return null;
        callback(o);
        Console.WriteLine("CallResetObject " + name);
        Put(o);
        return o;
    }

    static void Put(SceneObjectData o)
    {
        objects[o.Name] = o;
        // Units and items are sent with their template, looked up by ID; the other four kinds
        // carry only their own data. An object of any other type is recorded in the table but
        // never sent to the view.
        if (o is UnitData) view.SendMessage(new MsgPutUnit { Data = (UnitData)o, UnitData = templates.Templates.getUnit(((UnitData)o).UnitTemplateID) });
        else if (o is ItemData) view.SendMessage(new MsgPutItem { Data = (ItemData)o, Item = templates.Templates.getItem(((ItemData)o).ItemTemplateID) });
        else if (o is RegionData) view.SendMessage(new MsgPutRegion { Data = (RegionData)o });
        else if (o is PointData) view.SendMessage(new MsgPutPoint { Data = (PointData)o });
        else if (o is DecorationData) view.SendMessage(new MsgPutDecoration { Data = (DecorationData)o });
        else if (o is AreaData) view.SendMessage(new MsgPutArea { Data = (AreaData)o });
    }
}
