/*
 * Adapts EditorDisplayPanel to the editor's ISceneEditorPlugin contract. SendMessage hands each
 * editor message straight to OnMsgReceived, and SendToEditor raises OnGetPluginMessage with the
 * panel's replies. Add and reset requests go out through the CallAddObject and CallResetObject
 * events. The typed callback is wrapped so the editor's object is cast back to T.
 */
using CommonAI.Zone.ZoneEditor;
using CommonAIEditor;
using System;
using System.Windows.Forms;

namespace GameEditorPlugin.Win32.Editor
{
    /// <summary>
    /// 场景编辑视图：编辑器通过 SendMessage 发来消息，视图通过 OnGetPluginMessage 回复。
    /// </summary>
    public class SceneEditorPanel : EditorDisplayPanel, ISceneEditorPlugin
    {
        public event PluginMessageHandler OnGetPluginMessage;
        public event CallAddSceneObject CallAddObject;
        public event CallResetSceneObject CallResetObject;

        public bool EnableRight { get { return true; } }

        public Control AsControl()
        {
            return this;
        }

        public void SendMessage(object data)
        {
            OnMsgReceived(data);
        }

        public override void SendToEditor(object data)
        {
            // With no subscriber the reply is dropped.
            if (OnGetPluginMessage != null) OnGetPluginMessage(data);
        }

        // Without a subscriber nothing is added or changed, which the callers read as null.
        protected override T CallAddObjectData<T>(Action<T> callback)
        {
            if (CallAddObject == null) return null;
            // The object the editor returns is cast to T, so an object of another type throws
            // InvalidCastException, while null passes through as null.
            return (T)CallAddObject(typeof(T), d => callback((T)d));
        }

        protected override T CallResetObjectData<T>(string name, Action<T> callback)
        {
            if (CallResetObject == null) return null;
            return (T)CallResetObject(name, d => callback((T)d));
        }
    }
}
