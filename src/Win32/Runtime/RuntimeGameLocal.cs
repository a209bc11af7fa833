/*
 * Runs a scene locally in the editor. The constructor loads the scene, wraps it in a
 * BattleLocalPlay, attaches the recorder and listens for layer messages. It then adds one player
 * actor at a start region and locks the client view and camera on it. update advances the battle
 * in slices no longer than one interval, scaled by a turbo factor, then flushes. processEvent
 * shows a message box for four kinds of server messages.
 */
using CommonAI.Zone.ZoneEditor;
using CommonAIClient.Client;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.ZoneClient;
using System;
using System.Windows.Forms;
using CommonLang.Protocol;
using CommonAI.Zone.Replay;
using CommonAI.Zone.Helper;
using GameEditorPlugin.Win32.BattleClient;
namespace GameEditorPlugin.Win32.Runtime
{
    public class RuntimeGameLocal : DisplayBattleLocal<BattleLocalPlay>
    {
        public EditorTemplates Templates
        {
            get;
            private set;
        }
        private EditorScene zone;
        private int actorTemplateID;
        /// <summary>
        /// A non-zero actorTemplateID plays with that template in place of the start region's
        /// TestActorTemplateID.
        /// </summary>
        public RuntimeGameLocal(EditorTemplates templates, int scene_id, BattleRecorder recorder, int actorTemplateID = 0)
        {
            // Stored before initStartRegion runs, because that method reads it to choose the actor
            // template.
            this.actorTemplateID = actorTemplateID;
            EnvironmentVar.ALWAYS_SYNC_ENVIRONMENT_VAR = true;
            ShowHP = true;
            ShowLog = true;
            this.Templates = templates;
            SceneData data = Templates.LoadScene(scene_id, true, false, true);
            this.InitClient(new BattleLocalPlay(Templates, data));
            // Battle, Layer and Zone come from InitClient, so they can be used only after the
            // previous line.
            Battle.SetRecoder(recorder);
            Battle.Layer.MessageReceived += new CommonAI.ZoneClient.ZoneLayer.OnMessageReceivedHandler(this.processEvent);
            zone = Battle.Zone;
            // When edit start region 0 exists, the first entry of GetStartRegions is used.
            // Otherwise the first region in the list is used. If there are no start regions, a
            // message box is shown and no actor is placed.
            ZoneRegion startRegion = zone.GetEditStartRegion(0);
            if(startRegion != null)
            {
                this.initStartRegion(zone.Data.GetStartRegions().Get(0));
            }
            else
            {
                foreach(RegionData r in zone.Data.GetStartRegionsList())
                {
                    this.initStartRegion(r);
                    // Leaves the constructor after the first region, so at most one actor is
                    // added.
                    return;
                }
                MessageBox.Show("没有玩家出身点!!!");
            }
        }
        public override void Dispose()
        {
            base.Dispose();
        }
        private void initStartRegion(RegionData startRegion)
        {
            PlayerStartAbilityData ability = startRegion.GetAbilityOf<PlayerStartAbilityData>();
            // Example: actorTemplateID 0 uses the region's TestActorTemplateID, while 1005 uses
            // template 1005.
            int templateID = actorTemplateID != 0 ? actorTemplateID : ability.TestActorTemplateID;
            CommonAI.Zone.UnitInfo info = Templates.Templates.getUnit(templateID);
            if (info != null)
            {
                // The template is cloned before its unit type is set to PLAYER, so the shared
                // template entry is left unchanged.
                info = info.Clone() as CommonAI.Zone.UnitInfo;
                info.UType = UnitInfo.UnitType.PLAYER;
                // If AddUnit returns null or a unit that is not an InstancePlayer, no view lock or
                // camera move happens.
                InstancePlayer op = zone.AddUnit(info, "ACTOR", ability.START_Force, ability.TestActorLevel, startRegion.X, startRegion.Y, 0, null, "", 0, false) as InstancePlayer;
                if (op != null)
                {
                    // The sync range is passed twice and the lock uses the zone's own update
                    // interval.
                    LockActorEvent lockActorE = op.GenLockActorEvent(op.Name, this.zone.Data.ClientSyncRange, this.zone.Data.ClientSyncRange, zone.UpdateIntervalMS);
                    this.Layer.ProcessMessage(lockActorE);
                    this.setCamera(op.X, op.Y);
                }
            }
            else
            {
                MessageBox.Show("主角资源没有 : " + templateID.ToString());
            }
        }
        /// <summary>
        /// Example: intervalMS 30 and turbo 2.5 give turboMS 75, so the loop updates by 30, 30 and
        /// 15. A product below 1 truncates to 0, which runs no update and only flushes.
        /// </summary>
        public void update(int intervalMS, float turbo)
        {
            int turboMS = (int)(intervalMS * turbo);
            while (turboMS > 0)
            {
                int ms = Math.Min(turboMS, intervalMS);
                base.update(ms);
                turboMS -= intervalMS;
            }
            base.update_flush();
        }
        /// <summary>
        /// Message types other than these four are ignored.
        /// </summary>
        private void processEvent(ZoneLayer layer, IMessage e)
        {
            if (e is GameOverEvent)
            {
                GameOverEvent _e = e as GameOverEvent;
                System.Windows.Forms.MessageBox.Show(_e.message, e.GetType().Name);
            }
            else if (e is TestMessageBox)
            {
                TestMessageBox _e = e as TestMessageBox;
                System.Windows.Forms.MessageBox.Show(_e.msg, e.GetType().Name);
            }
            else if (e is ServerExceptionB2C)
            {
                ServerExceptionB2C _e = e as ServerExceptionB2C;
                System.Windows.Forms.MessageBox.Show(_e.Message + "\n" + _e.StackTrace, e.GetType().Name);
            }
            else if (e is ScriptCommandEvent)
            {
                ScriptCommandEvent _e = e as ScriptCommandEvent;
                System.Windows.Forms.MessageBox.Show(_e.message, e.GetType().Name);
            }

        }

    }
}
