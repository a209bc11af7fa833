using CommonAI.Zone.ZoneEditor;
using CommonAIClient.Client;
using CommonAI.Zone;
using GameEditorPlugin.Win32.BattleClient;
using System.Windows.Forms;
namespace GameEditorPlugin.Win32.Runtime
{
    /// <summary>
    /// Server play in the battle panel: the battle joins the game server that hosts the scene.
    /// </summary>
    public class FormRuntimeGameServer : FormAbstractClient
    {
        private string mDataDir;
        private int mSceneID;
        private EditorTemplates mTemplates;
        private BattleServerPlay mBattle;
        public FormRuntimeGameServer() : base()
        {
        }
        /// <summary>
        /// A null data_dir loads nothing and DataRoot stays null. Call this before the form loads,
        /// because OnLoad passes this form to the panel as its battle factory.
        /// </summary>
        public void StartPlay(string data_dir, int sceneID)
        {
            if (data_dir != null)
            {
                this.mDataDir = data_dir;
                this.mSceneID = sceneID;
                this.mTemplates = new EditorTemplates(mDataDir, TemplateManager.MessageCodec, false);
                this.mTemplates.LoadAllTemplates(false, false);
            }
        }

        public override EditorTemplates DataRoot
        {
            get
            {
                return this.mTemplates;
            }
        }
        public override AbstractBattle GenBattle()
        {
            this.mBattle = new BattleServerPlay(this.mTemplates, mSceneID);
            return mBattle;
        }
        public override DisplayLayerWorld GenDisplay(PictureBox control)
        {
            return new DisplayLayerWorld();
        }
    }
}
