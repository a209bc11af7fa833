/*
 * Wraps a SceneEditorPanel so tests can drive it the way the example host does. Every message the
 * view raises is recorded in Sent, selection replies and object requests are answered, and paint,
 * mouse and key calls go straight to the view's private handlers by reflection. World and the
 * toolbar buttons are read by reflection too. The constructor wires the handlers before it sends
 * the scene, and Put keeps Objects and the view in step, so objects the view asks to add or reset
 * come back to it as MsgPut* messages.
 */
using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor;
using CommonAI.Zone.ZoneEditor.Plugin.EditorToScene;
using CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor;
using GameEditorPlugin.Win32.Editor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Drives a scene view as the example host does: messages in, the view's messages out (RspOnObjectSelected
/// true answered by MsgSelectObject, CallAddObject/CallResetObject answered with a MsgPut*), mouse and keys
/// through the view's own handlers. The scene is 20x15 cells of 16 and the box 640x480, so the first scale is 2.
/// </summary>
class SceneViewDriver
{
    public readonly SceneEditorPanel View = new SceneEditorPanel();
    /// <summary>
    /// Every message the view raises, in order; tests clear it to look at one step, and Last reads
    /// the newest message of a kind.
    /// </summary>
    public readonly List<object> Sent = new List<object>();
    /// <summary>
    /// Keyed by name, so a second Put under the same name replaces the entry; CallResetObject
    /// indexes it, so resetting a name that was never put throws KeyNotFoundException.
    /// </summary>
    public readonly Dictionary<string, SceneObjectData> Objects = new Dictionary<string, SceneObjectData>();
    /// <summary>
    /// The same instance goes to the view in MsgSetScene, and the terrain tests read its matrix
    /// after strokes to see what the view wrote.
    /// </summary>
    public readonly ZoneInfo Zone = new ZoneInfo(20, 15, 16, 16);
    readonly PictureBox box;

    public SceneViewDriver(Action<ZoneInfo> terrain = null)
    {
        // Releases all three modifiers before any input reaches the view, since the key filter
        // below is shared by every driver.
        Modifiers = Keys.None;
        View.Size = new Size(664, 480);
        // Fetched once because every handler call passes it as sender and Paint sizes its bitmap
        // from it.
        box = (PictureBox)Field("pictureBox1");
        View.OnGetPluginMessage += d =>
        {
            Sent.Add(d);
            var s = d as RspOnObjectSelected;
            // The host answers a true selection by sending MsgSelectObject back; here the reply
            // goes out from inside the view's own event, so it re-enters SendMessage.
            if (s != null && s.Selected) View.SendMessage(new MsgSelectObject { Name = s.Name });
        };
        View.CallAddObject += (t, cb) =>
        {
            // Needs a public parameterless constructor; the name counts the objects stored so far,
            // so with two stored the new one is New2.
            var o = (SceneObjectData)Activator.CreateInstance(t);
            o.Name = "New" + Objects.Count;
            // The callback lets the view fill in the new object before Put stores it and sends it
            // back.
            cb(o);
            return Put(o);
        };
        View.CallResetObject += (n, cb) => { cb(Objects[n]); return Put(Objects[n]); };
        // The terrain callback edits Zone before MsgSetScene, so the view starts from the edited
        // matrix.
        terrain?.Invoke(Zone);
        View.SendMessage(new MsgSetScene { Data = Zone });
        Paint();
    }

    public EditorWorld World { get { return (EditorWorld)Field("world"); } }
    public object Field(string name)
    {
        // Looked up on EditorDisplayPanel because a base class's private fields are not found
        // through the derived type; a wrong name gives a null FieldInfo and then a
        // NullReferenceException.
        return typeof(EditorDisplayPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(View);
    }
    void Call(string handler, EventArgs e)
    {
        // The box is passed as sender, as the real event would pass it.
        typeof(EditorDisplayPanel).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(View, new object[] { box, e });
    }

    /// <summary>
    /// Null (or default) when the view has sent nothing of that kind.
    /// </summary>
    public T Last<T>() { return Sent.OfType<T>().LastOrDefault(); }
    public SceneObjectData Put(SceneObjectData o)
    {
        Objects[o.Name] = o;
        // Units and items go with fixed templates of body size 8 and 4; a kind not listed here is
        // stored in Objects but never sent to the view.
        if (o is UnitData) View.SendMessage(new MsgPutUnit { Data = (UnitData)o, UnitData = new UnitInfo { BodySize = 8 } });
        else if (o is ItemData) View.SendMessage(new MsgPutItem { Data = (ItemData)o, Item = new ItemTemplate { BodySize = 4 } });
        else if (o is RegionData) View.SendMessage(new MsgPutRegion { Data = (RegionData)o });
        else if (o is PointData) View.SendMessage(new MsgPutPoint { Data = (PointData)o });
        else if (o is DecorationData) View.SendMessage(new MsgPutDecoration { Data = (DecorationData)o });
        else if (o is AreaData) View.SendMessage(new MsgPutArea { Data = (AreaData)o });
        return o;
    }
    public void Send(object msg) { View.SendMessage(msg); }

    /// <summary>Paints the box into a bitmap the way its Paint event does.</summary>
    public Bitmap Paint()
    {
        // Clearing to black first means any pixel the view leaves undrawn reads as black, which
        // the tests compare against.
        var bmp = new Bitmap(box.Width, box.Height);
        using (var g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.Black);
            Call("pictureBox1_Paint", new PaintEventArgs(g, new Rectangle(0, 0, box.Width, box.Height)));
        }
        return bmp;
    }
    public Color Pixel(Bitmap bmp, float wx, float wy)
    {
        // Truncates the screen position, while At rounds it to the nearest pixel.
        return bmp.GetPixel((int)World.worldToScreenX(wx), (int)World.worldToScreenY(wy));
    }

    /// <summary>Click on a filter button of the tool strip (btn_ShowUnit, btn_ShowPoint, ...), then paint.</summary>
    public void Filter(string button) { ((ToolStripButton)Field(button)).PerformClick(); Paint(); }

    // Modifiers reach CommonFroms.Keyboard as key messages through its message filter, as in the host.
    static readonly IMessageFilter keyFilter = (IMessageFilter)Activator.CreateInstance(
        typeof(CommonFroms.Keyboard).GetNestedType("KeyFilter", BindingFlags.NonPublic), true);
    public Keys Modifiers
    {
        set
        {
            // Each call restates all three modifiers: the first message code when the modifier's
            // bit is in the value and the second when it is not, so setting Keys.Control also
            // releases Shift and Alt.
            foreach (var (mod, key) in new[] { (Keys.Shift, Keys.ShiftKey), (Keys.Control, Keys.ControlKey), (Keys.Alt, Keys.Menu) })
            {
                var m = Message.Create(IntPtr.Zero, (value & mod) != 0 ? 0x100 : 0x101, (IntPtr)(int)key, IntPtr.Zero);
                keyFilter.PreFilterMessage(ref m);
            }
        }
    }

    MouseEventArgs At(MouseButtons b, float wx, float wy, int delta = 0)
    {
        // Converts through the current camera, so a world point keeps its meaning after a pan or
        // zoom.
        return new MouseEventArgs(b, 1, (int)Math.Round(World.worldToScreenX(wx)), (int)Math.Round(World.worldToScreenY(wy)), delta);
    }
    public void Down(float wx, float wy, MouseButtons b = MouseButtons.Left) { Call("pictureBox1_MouseDown", At(b, wx, wy)); }
    public void Move(float wx, float wy, MouseButtons b = MouseButtons.Left) { Call("pictureBox1_MouseMove", At(b, wx, wy)); }
    public void Up(float wx, float wy, MouseButtons b = MouseButtons.Left) { Call("pictureBox1_MouseUp", At(b, wx, wy)); }
    /// <summary>
    /// No Move in between, so the press and the release fall on the same point.
    /// </summary>
    public void Click(float wx, float wy) { Down(wx, wy); Up(wx, wy); }
    /// <summary>
    /// Placed at the camera centre, so the zoom turns about the point in view.
    /// </summary>
    public void Wheel(int delta) { Call("pictureBox1_MouseWheel", At(MouseButtons.None, World.CameraX, World.CameraY, delta)); }
    public void Key(Keys k) { Call("PictureBox1_KeyDown", new KeyEventArgs(k)); }
}
