/*
 * Declares a source of editor templates that builds a battle and a world display layer drawn into
 * a given picture box.
 */
using CommonAI.Zone.ZoneEditor;
using CommonAIClient.Client;
using System.Windows.Forms;

namespace GameEditorPlugin.Win32.Runtime
{
    public interface IAbstractBattleFactory
    {
        EditorTemplates DataRoot { get; }
        AbstractBattle GenBattle();
        BattleClient.DisplayLayerWorld GenDisplay(PictureBox control);
    }
}
