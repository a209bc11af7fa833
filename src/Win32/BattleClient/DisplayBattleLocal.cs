/*
 * Shows a battle that runs locally with a BattleLocal client: once the layer is initialized it
 * receives the zone's unit and flag sync events, and each frame advances the battle and its zone
 * unless paused.
 */
using CommonAI.Zone.Instance;
using CommonAIClient.Client;
using CommonAI.ZoneClient;

namespace GameEditorPlugin.Win32.BattleClient
{
    public class DisplayBattleLocal<T> : DisplayLayerWorld where T : BattleLocal
    {
        /// <summary>
        /// The cast fails if the client given to InitClient is not a T.
        /// </summary>
        public T Battle { get { return (T)Client; } }

        public override void InitClient(AbstractBattle client)
        {
            base.InitClient(client);
            Battle.Layer.LayerInit += onLayerInit;
        }

        private void onLayerInit(ZoneLayer layer)
        {
            layer.ProcessMessage(Battle.Zone.GetSyncUnitsEvent(null));
            layer.ProcessMessage(Battle.Zone.GetSyncFlagsEvent());
        }

        protected override void clientUpdate(int intervalMS)
        {
            if (!Pause)
            {
                Battle.BeginUpdate(intervalMS);
                if (Battle.Zone != null)
                {
                    Battle.Zone.Update(intervalMS);
                }
                Battle.Update();
            }
        }
    }
}
