// Stand-in for the maker's CommonAI.Zone.ZoneEditor.Plugin: the messages the editor and its scene view
// exchange. Each message prints as one line, its type and its fields (the example host logs them so).
using System.Collections;
using System.Reflection;
using System.Text;

namespace CommonAI.Zone.ZoneEditor.Plugin
{
    public abstract class PluginMessage : CommonLang.Protocol.IMessage
    {
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(GetType().Name);
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(this);
                sb.Append(' ').Append(f.Name).Append('=');
                if (v is IEnumerable && !(v is string))
                {
                    sb.Append('[');
                    foreach (object e in (IEnumerable)v) sb.Append(e).Append(' ');
                    sb.Append(']');
                }
                else sb.Append(v);
            }
            return sb.ToString();
        }
    }
}
