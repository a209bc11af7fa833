/*
 * Gives the editor a SceneEditorPanel for scene editing and opens runtime windows for local play,
 * tests, .rec replays and server play. Each Run method shows its window modelessly and returns at
 * once. No method uses default_plugin. Replay reads the data directory from DataRoot while the
 * others take it as an argument, so DataRoot must be set before RunModelView.
 */
using CommonAIEditor;
using GameEditorPlugin.Win32.Editor;
using GameEditorPlugin.Win32.Runtime;
using System;
using System.IO;

namespace GameEditorPlugin.Win32
{
    /// <summary>
    /// 编辑器加载的 Win32 插件：提供场景编辑视图，并启动本地试玩、测试、回放与服务器试玩。
    /// </summary>
    public class Win32GameEditorPlugin : IGameEditorPlugin
    {
        public string Name { get { return "Win32 场景编辑插件"; } }
        public string DataRoot { get; set; }
        public string PluginDLL { get; set; }

        public ISceneEditorPlugin CreateScenePlugin(IGameEditorPlugin default_plugin)
        {
            return new SceneEditorPanel();
        }

        public void RunLocalPlay(IGameEditorPlugin default_plugin, DirectoryInfo data_dir, int sceneID, bool recorder)
        {
            new FormRuntimeGameLocal(data_dir, sceneID, recorder).Show();
        }

        public void RunTest(IGameEditorPlugin default_plugin, string data_dir, int sceneID, int actorTemplateID)
        {
            // The same local-play window as RunLocalPlay, with recording off and the actor
            // template ID given.
            new FormRuntimeGameLocal(new DirectoryInfo(data_dir), sceneID, false, actorTemplateID).Show();
        }

        /// <summary>
        /// 只接受战斗录像 (.rec)。
        /// </summary>
        public bool AcceptResource(IGameEditorPlugin default_plugin, string filename)
        {
            // Examples: "a.REC" is accepted, while "a.rec.bak" and a name with no extension are
            // not.
            return string.Equals(Path.GetExtension(filename), ".rec", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 每个可接受的录像打开一个回放窗口；录像在 StartPlay 时一次读完。
        /// </summary>
        public void RunModelView(IGameEditorPlugin default_plugin, string[] filepath)
        {
            foreach (string path in filepath)
            {
                if (!AcceptResource(default_plugin, path)) continue;
                FormRuntimeGameReplay form = new FormRuntimeGameReplay();
                // A file that cannot be opened throws out of the loop, so any later files in the
                // array are not opened.
                using (FileStream fs = File.OpenRead(path))
                {
                    form.StartPlay(DataRoot, fs);
                }
                form.Show();
            }
        }

        public void RunServerPlay(IGameEditorPlugin default_plugin, DirectoryInfo data_dir, int sceneID)
        {
            FormRuntimeGameServer form = new FormRuntimeGameServer();
            // The session is started before the window is shown.
            form.StartPlay(data_dir.FullName, sceneID);
            form.Show();
        }
    }
}
