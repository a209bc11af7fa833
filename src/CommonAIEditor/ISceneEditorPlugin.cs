/*
 * Declares a scene editor panel that the host shows as a WinForms control and exchanges plain
 * objects with. The panel raises events asking the host to add a scene object by type or to reset
 * one by name.
 */
using CommonAI.Zone.ZoneEditor;
using System;
using System.Windows.Forms;

namespace CommonAIEditor
{
    public interface ISceneEditorPlugin
    {
        bool EnableRight { get; }
        Control AsControl();
        void SendMessage(object data);
        event PluginMessageHandler OnGetPluginMessage;
        event CallAddSceneObject CallAddObject;
        event CallResetSceneObject CallResetObject;
    }

    public delegate void PluginMessageHandler(object data);

    public delegate SceneObjectData CallAddSceneObject(Type type, Action<SceneObjectData> callback);

    public delegate SceneObjectData CallResetSceneObject(string name, Action<SceneObjectData> callback);
}
