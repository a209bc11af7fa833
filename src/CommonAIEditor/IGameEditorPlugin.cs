/*
 * Declares the contract a game editor plugin implements: its name, data and plugin DLL paths, a
 * factory for scene editor panels and a resource file filter. It also launches tests, model
 * viewing, local play and server play, and each of these calls receives a default plugin.
 */
using CommonFroms;
using CommonLang;
using System.Windows.Forms;

namespace CommonAIEditor
{
    public interface IGameEditorPlugin
    {
        string Name { get; }
        string DataRoot { get; set; }
        string PluginDLL { get; set; }
        ISceneEditorPlugin CreateScenePlugin(IGameEditorPlugin default_plugin);
        void RunTest(IGameEditorPlugin default_plugin, string data_dir, int sceneID, int actorTemplateID);
        void RunModelView(IGameEditorPlugin default_plugin, string[] filepath);
        bool AcceptResource(IGameEditorPlugin default_plugin, string filename);
        void RunLocalPlay(IGameEditorPlugin default_plugin, System.IO.DirectoryInfo data_dir, int sceneID, bool recorder);
        void RunServerPlay(IGameEditorPlugin default_plugin, System.IO.DirectoryInfo data_dir, int sceneID);
    }
}
