// Stand-in for the maker's message codec: writes a battle message as its type name and its XML
// (XmlSerializer), the form recordings and the stand-in server's pipe use.
using System;
using System.IO;
using CommonAI.Zone.ZoneEditor;
using CommonLang.Protocol;

namespace CommonAI.Zone
{
    public class MessageCodec
    {
        public void Write(BinaryWriter w, IMessage msg)
        {
            Type t = msg.GetType();
            w.Write(t.FullName);
            using (StringWriter sw = new StringWriter())
            {
                EditorTemplates.GetSerializer(t).Serialize(sw, msg);
                w.Write(sw.ToString());
            }
        }

        public IMessage Read(BinaryReader r)
        {
            Type t = typeof(MessageCodec).Assembly.GetType(r.ReadString(), true);
            using (StringReader sr = new StringReader(r.ReadString()))
            {
                return (IMessage)EditorTemplates.GetSerializer(t).Deserialize(sr);
            }
        }
    }
}
