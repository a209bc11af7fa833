// Stand-in for the maker's client battles (CommonAIClient.Client): a ZoneLayer plus the pipe to a zone.
// BeginUpdate(ms) sends the actor's held actions on; Update() lets the layer handle what has come.
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Replay;
using CommonAI.Zone.ZoneEditor;
using CommonAI.ZoneClient;
using CommonLang.Protocol;

namespace CommonAIClient.Client
{
    public abstract class AbstractBattle
    {
        private int update_ms;

        public ZoneLayer Layer { get; protected set; }
        public ZoneActor Actor { get { return Layer.Actor; } }

        public virtual void BeginUpdate(int intervalMS)
        {
            update_ms = intervalMS;
            foreach (ActorAction a in Layer.TakeActions()) SendAction(a);
        }
        public virtual void Update()
        {
            Layer.Update(update_ms);
        }
        /// <summary>Carries one action of the actor to the zone.</summary>
        protected abstract void SendAction(ActorAction action);
        public virtual void Dispose() { }
    }

    /// <summary>A battle against a zone in this process: actions go straight to it, all its messages come to the layer.</summary>
    public class BattleLocal : AbstractBattle
    {
        private BattleRecorder recorder;

        public InstanceZone Zone { get; private set; }

        public BattleLocal(TemplateManager templates, InstanceZone zone)
        {
            Layer = new ZoneLayer(templates);
            Zone = zone;
            zone.AddObserver(null, Layer.ProcessMessage);
            Layer.ProcessMessage(zone.GenClientEnterScene());
        }

        /// <summary>From now on every message the layer handles goes to the recorder (null: none).</summary>
        public void SetRecoder(BattleRecorder recorder)
        {
            if (this.recorder != null) Layer.MessageReceived -= this.recorder.Record;
            this.recorder = recorder;
            if (recorder != null) Layer.MessageReceived += recorder.Record;
        }

        protected override void SendAction(ActorAction action)
        {
            if (Actor != null) Zone.PushAction(Actor.ObjectID, action);
        }

        public override void Dispose()
        {
            Zone.RemoveObserver(Layer.ProcessMessage);
        }
    }

    /// <summary>A local battle on the EditorScene of a scene's data.</summary>
    public class BattleLocalPlay : BattleLocal
    {
        public EditorTemplates DataRoot { get; private set; }
        public new EditorScene Zone { get { return (EditorScene)base.Zone; } }

        public BattleLocalPlay(EditorTemplates templates, SceneData data)
            : base(templates.Templates, new EditorScene(templates.Templates, data))
        {
            DataRoot = templates;
        }
    }
}
