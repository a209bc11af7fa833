// Stand-in for the maker's CommonFroms.Utils.ConsoleOutput: a window showing what is written to Console.
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CommonFroms.Utils
{
    public class ConsoleOutput : Form
    {
        private readonly TextBox outputBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, MaxLength = 0 };
        private TextWriter oldOut;

        /// <summary>The form this window places itself beside (at its right edge, same top and height).</summary>
        public Form DockTo { get; set; }

        public ConsoleOutput(string title)
        {
            Text = title;
            Width = 400;
            StartPosition = FormStartPosition.Manual;
            Controls.Add(outputBox);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DockTo != null)
            {
                Location = new System.Drawing.Point(DockTo.Right, DockTo.Top);
                Height = DockTo.Height;
            }
            oldOut = Console.Out;
            Console.SetOut(new BoxWriter(this));
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (oldOut != null) Console.SetOut(oldOut);
            oldOut = null;
            base.OnFormClosed(e);
        }

        private void Append(string s)
        {
            if (IsDisposed || !IsHandleCreated) return;
            BeginInvoke((Action)(() => { if (!outputBox.IsDisposed) outputBox.AppendText(s); }));
        }

        private class BoxWriter : TextWriter
        {
            private readonly ConsoleOutput owner;
            public BoxWriter(ConsoleOutput owner) { this.owner = owner; }
            public override Encoding Encoding { get { return Encoding.UTF8; } }
            public override void Write(char value) { owner.Append(value.ToString()); }
            public override void Write(string value) { if (!string.IsNullOrEmpty(value)) owner.Append(value); }
            public override void Write(char[] buffer, int index, int count) { owner.Append(new string(buffer, index, count)); }
        }
    }
}
