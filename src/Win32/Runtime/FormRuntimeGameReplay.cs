/*
 * Plays back a recorded battle. StartPlay loads editor templates from a data directory and builds
 * a BattleRecordPlayer over the replay stream. GenBattle then wraps both in a BattleReplay, so
 * StartPlay must run before GenBattle is called, or the replay gets null templates and player.
 */
using CommonAI.Zone.ZoneEditor;
using CommonAIClient.Client;
using System.IO;
using CommonLang;
using CommonAI.Zone.Replay;
using CommonAI.Zone;
using GameEditorPlugin.Win32.BattleClient;
using System.Windows.Forms;
namespace GameEditorPlugin.Win32.Runtime
{
    public class FormRuntimeGameReplay : FormAbstractClient
    {
        private string mDataDir;
        private EditorTemplates mTemplates;
        private BattleReplay mBattle;
        private BattleRecordPlayer mPlayer;
        public FormRuntimeGameReplay() : base()
        {
        }
        /// <summary>
        /// If either argument is null, nothing is loaded and the earlier fields stay as they were.
        /// </summary>
        public void StartPlay(string data_dir, Stream replay_stream)
        {
            if(data_dir != null && replay_stream != null)
            {
                this.mDataDir = data_dir;
                this.mTemplates = new EditorTemplates(mDataDir, TemplateManager.MessageCodec, false);
                this.mTemplates.LoadAllTemplates(false, false);
                this.mPlayer = new BattleRecordPlayer(mTemplates.Templates, replay_stream);
            }
        }

        public override EditorTemplates DataRoot
        {
            get
            {
                return this.mTemplates;
            }
        }
        /// <summary>
        /// Each call builds a new BattleReplay and keeps the latest one in mBattle.
        /// </summary>
        public override AbstractBattle GenBattle()
        {
            this.mBattle = new BattleReplay(this.mTemplates, mPlayer);
            return mBattle;
        }
        /// <summary>
        /// The control argument is ignored; the view is always a fresh default DisplayLayerWorld.
        /// </summary>
        public override DisplayLayerWorld GenDisplay(PictureBox control)
        {
            return new DisplayLayerWorld();
        }
    }
}
