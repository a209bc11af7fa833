// Stand-in for the maker's CommonFroms.Keyboard: modifier state and held keys of the UI thread.
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonFroms
{
    public static class Keyboard
    {
        private static readonly HashSet<Keys> held = new HashSet<Keys>();

        private static readonly IMessageFilter filter = new KeyFilter();

        // Installed on first use of the class, on the thread that uses it (the UI thread).
        static Keyboard() { Application.AddMessageFilter(filter); }

        // Control.ModifierKeys, or the modifier key seen held by the filter.
        public static bool IsShiftDown { get { return (Control.ModifierKeys & Keys.Shift) != 0 || held.Contains(Keys.ShiftKey); } }
        public static bool IsCtrlDown { get { return (Control.ModifierKeys & Keys.Control) != 0 || held.Contains(Keys.ControlKey); } }
        public static bool IsAltDown { get { return (Control.ModifierKeys & Keys.Alt) != 0 || held.Contains(Keys.Menu); } }

        /// <summary>True while the key is held (seen through WM_KEYDOWN/WM_KEYUP since the first use of this class).</summary>
        public static bool GetKeyState(Keys key) { return held.Contains(key & Keys.KeyCode); }

        private class KeyFilter : IMessageFilter
        {
            const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;
            public bool PreFilterMessage(ref Message m)
            {
                Keys key = (Keys)(int)(long)m.WParam & Keys.KeyCode;
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) held.Add(key);
                else if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP) held.Remove(key);
                return false;
            }
        }
    }
}
