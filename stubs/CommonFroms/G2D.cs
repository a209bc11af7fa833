// Stand-in for the maker's CommonFroms.G2D: a modal text dialog and a PropertyGrid with a sizeable description area.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CommonFroms.G2D
{
    public static class G2DTextDialog
    {
        /// <summary>Asks for text in a multi-line box that starts with text; gives the text on OK, null on cancel.</summary>
        public static string Show(string text, string title)
        {
            using (var form = new Form())
            {
                var box = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = text };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                var bar = new Panel { Dock = DockStyle.Bottom, Height = 28 };
                bar.Controls.Add(ok);
                bar.Controls.Add(cancel);
                form.Controls.Add(box);
                form.Controls.Add(bar);
                form.Text = title;
                form.ClientSize = new Size(320, 180);
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }
    }
}

namespace CommonFroms.G2D.DataGrid
{
    /// <summary>A PropertyGrid whose description area can be sized in pixels or in lines.</summary>
    public class G2DPropertyGrid : PropertyGrid
    {
        private int minLines;

        // The description area is the docked-bottom panel (Mono) or the DocComment child (.NET).
        private Control DescriptionArea
        {
            get { return Controls.Cast<Control>().FirstOrDefault(c => c.GetType().Name == "DocComment" || (c is Panel && c.Dock == DockStyle.Bottom)); }
        }

        public int DescriptionAreaHeight
        {
            get { var c = DescriptionArea; return c != null ? c.Height : 0; }
            set { var c = DescriptionArea; if (c != null) c.Height = System.Math.Max(value, LinesHeight(minLines)); }
        }
        /// <summary>How many lines of text the description area shows (below its title line).</summary>
        public int DescriptionAreaLineCount
        {
            get { return System.Math.Max(0, DescriptionAreaHeight / Font.Height - 1); }
            set { DescriptionAreaHeight = LinesHeight(value); }
        }
        public int MinDescriptionAreaLineCount
        {
            get { return minLines; }
            set { minLines = value; DescriptionAreaHeight = DescriptionAreaHeight; }
        }
        private int LinesHeight(int lines) { return (lines + 1) * Font.Height + 6; }
    }
}
