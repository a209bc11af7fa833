// Stand-in for the maker's CommonLang.Protocol: the marker of every message a battle exchanges.
namespace CommonLang.Protocol
{
    public interface IMessage
    {
    }
}
