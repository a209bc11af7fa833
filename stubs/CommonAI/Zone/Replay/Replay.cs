// Stand-in for the maker's battle recording (CommonAI.Zone.Replay). A recording is a header and then, for
// every message a client layer handled, the layer's time and the message (MessageCodec). Each record is
// written through to the stream, so the file is complete once the stream is flushed and closed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CommonAI.Zone.ZoneEditor;
using CommonAI.ZoneClient;
using CommonAIClient.Client;
using CommonLang.Protocol;

namespace CommonAI.Zone.Replay
{
    public class BattleRecorder
    {
        internal const string MAGIC = "CommonAI.BattleRecord";

        private BinaryWriter output;

        public TemplateManager Templates { get; private set; }
        public int SceneID { get; private set; }
        /// <summary>The recording's file name.</summary>
        public string Name { get; private set; }

        public BattleRecorder(TemplateManager templates, int sceneID, string fileName)
        {
            Templates = templates;
            SceneID = sceneID;
            Name = fileName;
        }

        /// <summary>Writes the header to the stream; the records follow as they come.</summary>
        public void SetOut(Stream stream)
        {
            output = new BinaryWriter(stream, Encoding.UTF8);
            output.Write(MAGIC);
            output.Write(SceneID);
        }

        /// <summary>A message the layer handled, at the layer's time (a ZoneLayer.MessageReceived handler).</summary>
        public void Record(ZoneLayer layer, IMessage msg)
        {
            if (output == null) return;
            output.Write(layer.CurrentTimeMS);
            TemplateManager.MessageCodec.Write(output, msg);
        }
    }

    public class BattleRecordPlayer
    {
        public struct Record
        {
            public long TimeMS;
            public IMessage Message;
        }

        public TemplateManager Templates { get; private set; }
        public int SceneID { get; private set; }
        public List<Record> Records { get; private set; }

        /// <summary>Reads the whole recording now; a cut-off last record is left out.</summary>
        public BattleRecordPlayer(TemplateManager templates, Stream stream)
        {
            Templates = templates;
            Records = new List<Record>();
            BinaryReader r = new BinaryReader(stream, Encoding.UTF8);
            if (r.ReadString() != BattleRecorder.MAGIC) throw new InvalidDataException("not a battle recording");
            SceneID = r.ReadInt32();
            try
            {
                while (stream.Position < stream.Length)
                {
                    long t = r.ReadInt64();
                    Records.Add(new Record() { TimeMS = t, Message = TemplateManager.MessageCodec.Read(r) });
                }
            }
            catch (EndOfStreamException) { }
        }
    }

    /// <summary>A battle whose layer gets the recorded messages as its time reaches theirs. The actor's actions go nowhere.</summary>
    public class BattleReplay : AbstractBattle
    {
        private int next;
        private int step_ms;

        public BattleRecordPlayer Player { get; private set; }
        public long PlayTimeMS { get; private set; }
        public bool IsEnd { get { return next >= Player.Records.Count; } }

        public BattleReplay(EditorTemplates templates, BattleRecordPlayer player)
        {
            Player = player;
            Layer = new ZoneLayer(templates.Templates);
        }

        public override void BeginUpdate(int intervalMS)
        {
            base.BeginUpdate(intervalMS);
            step_ms = intervalMS;
        }
        public override void Update()
        {
            PlayTimeMS += step_ms;
            while (next < Player.Records.Count && Player.Records[next].TimeMS <= PlayTimeMS)
            {
                Layer.ProcessMessage(Player.Records[next++].Message);
            }
            base.Update();
        }
        protected override void SendAction(ActorAction action) { }
    }
}
