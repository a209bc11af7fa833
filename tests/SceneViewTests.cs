/*
 * Drives scene views through SceneViewDriver and checks both the visible jobs and the EditorWorld
 * rules beneath them. The jobs are loading as a plugin, painting terrain and objects, filters,
 * picking and dragging, waypoint links, terrain brushes and the camera. Positions are given in
 * world units and turned into screen pixels by the driver, so every expected value is a world
 * number. Filter state left by one test carries into the next.
 */
using CommonAI.Zone.ZoneEditor;
using CommonAI.Zone.ZoneEditor.Plugin.EditorToScene;
using CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor;
using CommonAIEditor;
using GameEditorPlugin.Win32.Editor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The scene view's jobs as the example host drives them, then the rules they rest on.
// The view's filter flags are static; the tests of one class run one after another.
public class SceneViewTests
{
    /// <summary>
    /// Full-opacity ARGB values; Red matches Color.Red.ToArgb() in the pixel checks.
    /// </summary>
    const int Red = unchecked((int)0xFFFF0000), Green = unchecked((int)0xFF00FF00);

    /// <summary>
    /// A tolerance of 0.01 for values that pass through float screen conversions.
    /// </summary>
    static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }
    static RegionData Region(string n, float x, float y, RegionData.Shape s, float w, float h, float dir = 0)
    {
        return new RegionData { Name = n, X = x, Y = y, RegionType = s, W = w, H = h, StripDirection = dir };
    }
    static DecorationData Deco(string n, float x, float y, DecorationData.Shape s, float w, float h, float dir = 0)
    {
        return new DecorationData { Name = n, X = x, Y = y, RegionType = s, W = w, H = h, StripDirection = dir };
    }

    [Fact]
    public void HostFindsPluginAndGetsItsSceneView()
    {
        string dll = Path.Combine(Path.GetDirectoryName(typeof(SceneEditorPanel).Assembly.Location), "GameEditorPlugin.dll");
        // Requires exactly one concrete IGameEditorPlugin type in the DLL beside the view's
        // assembly; Single throws on none or several.
        Type type = Assembly.LoadFrom(dll).GetTypes().Single(t => !t.IsAbstract && typeof(IGameEditorPlugin).IsAssignableFrom(t));
        var plugin = (IGameEditorPlugin)Activator.CreateInstance(type);
        plugin.DataRoot = "data";
        plugin.PluginDLL = dll;
        Assert.False(string.IsNullOrEmpty(plugin.Name));
        Assert.Equal("data", plugin.DataRoot);
        Assert.Equal(dll, plugin.PluginDLL);

        ISceneEditorPlugin view = plugin.CreateScenePlugin(plugin);
        Assert.IsAssignableFrom<EditorDisplayPanel>(view.AsControl());
        var got = new List<object>();
        view.OnGetPluginMessage += got.Add;
        view.SendMessage(new MsgSetScene { Data = new CommonAI.Zone.ZoneInfo(4, 4, 16, 16) });
        view.SendMessage(new MsgLocateCamera { X = 5, Y = 6 });
        // The scene message raises nothing here, so the locate-camera reply is the only message
        // collected, and it carries the requested centre.
        var cam = Assert.IsType<RspCameraChanged>(Assert.Single(got));
        Assert.Equal(5, cam.X);
        Assert.Equal(6, cam.Y);
    }

    [Fact]
    public void ShowsSceneObjectsFiltersAndOverlays()
    {
        // a wall at column 11 splits the map; cell (3, 2) is red
        var d = new SceneViewDriver(z => { z.TerrainMatrix[3, 2] = Red; for (int y = 0; y < 15; y++) z.TerrainMatrix[11, y] = Green; });
        var bmp = d.Paint();
        // With cells of 16, world (56, 40) falls in cell (3, 2) and (72, 40) in the unset cell (4,
        // 2), which stays black.
        Assert.Equal(Color.Red.ToArgb(), d.Pixel(bmp, 56, 40).ToArgb());
        Assert.Equal(Color.Black.ToArgb(), d.Pixel(bmp, 72, 40).ToArgb());

        d.Put(new UnitData { Name = "u1", X = 80, Y = 80 });
        // The second Put under the same name replaces u1, so its X is the later 100.
        d.Put(new UnitData { Name = "u1", X = 100, Y = 80 });
        d.Put(new ItemData { Name = "i1", X = 40, Y = 120 });
        d.Put(Region("r1", 250, 200, RegionData.Shape.Rectangle, 30, 20));
        d.Put(new PointData { Name = "p1", X = 20, Y = 20 });
        d.Put(new AreaData { Name = "a1", X = 160, Y = 120, W = 96, H = 48 });
        d.Put(new DecorationData { Name = "d1", X = 40, Y = 200, W = 8, H = 8, Blockable = true });
        Assert.Equal(100, d.World.GetObject("u1").X);

        // Renaming keeps the object but frees its old name.
        d.Send(new MsgRenameObject { SrcName = "u1", DstName = "boss" });
        Assert.Null(d.World.GetObject("u1"));
        d.Send(new MsgRemoveObject { Name = "p1" });
        Assert.Null(d.World.GetObject("p1"));
        // IsLocateCamera also centres the camera on the object, here (100, 80).
        d.Send(new MsgSelectObject { Name = "boss", IsLocateCamera = true });
        Assert.Same(d.World.GetObject("boss"), d.World.SelectedObject);
        Assert.Equal(100, d.World.CameraX);
        Assert.Equal(80, d.World.CameraY);
        d.Send(new MsgShowTerrain { Show = true });
        Assert.True(d.View.ShowGrid);
        d.Send(new MsgLocateCamera { X = 160, Y = 120 });

        // the filter buttons are one radio group: only the checked kind shows and can be picked
        d.Filter("btn_ShowUnit");
        // Checking a second button unchecks the first.
        d.Filter("btn_ShowRegion");
        Assert.False(((ToolStripButton)d.Field("btn_ShowUnit")).Checked);
        Assert.True(EditorDisplayPanel.ShowRegion && !EditorDisplayPanel.ShowUnit);
        Assert.False(d.World.GetObject("boss").Visible);
        Assert.True(d.World.GetObject("r1").Visible);
        Assert.False(d.World.GetObject("boss").Selected);
        // The hidden unit at (100, 80) can't be picked, while the shown region can be picked at
        // its own centre.
        Assert.Null(d.World.TryPickObject(100, 80));
        Assert.Equal("r1", d.World.TryPickObject(250, 200).Name);
        // Clicking the checked button again unchecks it, and every kind shows.
        d.Filter("btn_ShowRegion");
        Assert.True(EditorDisplayPanel.ShowAll);

        // a selected area outlines the cells connected to it inside its extents
        d.Send(new MsgSelectObject { Name = "a1" });
        d.Paint();
        // Area a1 spans x 112..208 and y 96..144, cells 7 to about 12 by 6..8, across the wall at
        // column 11, so (9, 7) is in, (11, 7) is blocked and (12, 7) lies beyond the wall,
        // unconnected.
        var cells = (CommonAI.Zone.Helper.ManhattanMapAreaGenerator.ContinuousMapNode)typeof(EditorArea)
            .GetField("area_blocks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d.World.GetObject("a1"));
        var xy = cells.Select(c => (c.BX, c.BY)).ToList();
        Assert.Contains((9, 7), xy);
        Assert.DoesNotContain((11, 7), xy);
        Assert.DoesNotContain((12, 7), xy);

        // a selected blockable decoration shades the cells it covers (cell (2, 12) reaches outside it)
        Assert.Equal(Color.Black.ToArgb(), d.Pixel(d.Paint(), 33, 196).ToArgb());
        d.Send(new MsgSelectObject { Name = "d1" });
        Assert.InRange(d.Pixel(d.Paint(), 33, 196).R, 100, 160);
    }

    [Fact]
    public void PickDragShiftMoveCtrlTurnDeselect()
    {
        var d = new SceneViewDriver();
        d.Put(new UnitData { Name = "u1", X = 80, Y = 80 });
        d.Put(new UnitData { Name = "u2", X = 200, Y = 80 });

        // Pressing 2 units off u1's centre still picks it; the drag of (16, 10) moves u1 by that
        // amount, from (80, 80) to (96, 90), not onto the mouse point.
        d.Down(82, 80);
        d.Move(98, 90);
        d.Up(98, 90);
        Assert.Equal("u1", d.World.SelectedObject.Name);
        var moved = d.Last<RspObjectPositionChanged>();
        Assert.Equal("u1", moved.Name);
        Near(96, moved.x);
        Near(90, moved.y);

        d.Sent.Clear();
        d.Click(200, 80);
        // Selecting u2 is reported before the deselection of u1.
        Assert.Equal(new[] { "u2 True", "u1 False" }, d.Sent.OfType<RspOnObjectSelected>().Select(s => s.Name + " " + s.Selected));

        d.Modifiers = Keys.Shift;
        // With Shift held and no button, a move carries the selected u2 to the mouse point.
        d.Move(150, 150, MouseButtons.None);
        Near(150, d.World.GetObject("u2").X);
        Assert.Equal("u2", d.Last<RspObjectPositionChanged>().Name);
        d.Modifiers = Keys.Control;
        // With Control held, a move turns u2 toward the mouse; the point lies straight along +y
        // from u2, so the angle is π/2.
        d.Move(150, 200, MouseButtons.None);
        Near((float)Math.PI / 2, d.Last<RspObjectDirectionChanged>().dir);
        d.Modifiers = Keys.None;

        // Clicking empty ground clears the selection and reports it.
        d.Click(10, 10);
        Assert.Null(d.World.SelectedObject);
        Assert.False(d.Last<RspOnObjectSelected>().Selected);
    }

    [Fact]
    public void WaypointsAddLinkUnlinkAddAndLink()
    {
        var d = new SceneViewDriver();
        // Only points show, so the clicks below meet only points; this flag stays set after the
        // test.
        d.Filter("btn_ShowPoint");
        var p1 = (PointData)d.Put(new PointData { Name = "p1", X = 40, Y = 40 });
        d.Put(new PointData { Name = "p2", X = 120, Y = 40 });

        d.Modifiers = Keys.Control;
        // A Control-click adds a point at the click through CallAddObject and selects it.
        d.Click(80, 120);
        var added = d.World.SelectedObject;
        Assert.IsType<EditorPoint>(added);
        Assert.Equal(80, added.X);

        d.Send(new MsgSelectObject { Name = "p1" });
        d.Modifiers = Keys.Alt;
        // Alt-click on another point toggles a link from the selected p1: the first click adds p2
        // to p1's next names and selects p2, and the second, after p1 is reselected, removes it.
        d.Click(120, 40);
        Assert.Equal(new[] { "p2" }, p1.NextNames);
        Assert.Equal("p2", d.World.SelectedObject.Name);
        d.Send(new MsgSelectObject { Name = "p1" });
        d.Click(120, 40);
        Assert.Empty(p1.NextNames);

        d.Send(new MsgSelectObject { Name = "p1" });
        // Control and Alt together add a new point at the click and link p1 to it.
        d.Modifiers = Keys.Control | Keys.Alt;
        d.Click(200, 200);
        d.Modifiers = Keys.None;
        var linked = d.World.SelectedObject;
        Assert.Equal(200, linked.Y);
        Assert.Equal(new[] { linked.Name }, p1.NextNames);
    }

    [Fact]
    public void TerrainPaintingEraseAndBrushSize()
    {
        var d = new SceneViewDriver();
        // In terrain mode a left press paints with the brush set below.
        d.Send(new MsgSetEditorMode { Mode = EditorMode.EM_TERRAIN_EDIT });
        d.Send(new MsgSetTerrainBrush { Brush = MsgSetTerrainBrush.BrushType.Round, Size = 3, ARGB = Green });
        d.Paint();

        // (88, 88) is cell (5, 5); the round brush of size 3 paints 9 cells around it, (4, 6)
        // among them, writes them into Zone and reports them in one batch.
        d.Down(88, 88);
        var stroke = d.Last<RspZoneFlagBathChanged>().Flags;
        Assert.Equal(9, stroke.Count);
        Assert.All(stroke, f => Assert.Equal(Green, d.Zone.TerrainMatrix[f.X, f.Y]));
        Assert.Contains(new RspZoneFlagChanged(4, 6, Green), stroke);

        // Holding Shift while moving erases: the batch reported on release sets every cell to 0.
        d.Modifiers = Keys.Shift;
        d.Move(88, 88);
        d.Modifiers = Keys.None;
        d.Up(88, 88);
        Assert.All(d.Last<RspZoneFlagBathChanged>().Flags, f => Assert.Equal(0, f.Flag));
        Assert.Equal(0, d.Zone.TerrainMatrix[5, 5]);

        d.Send(new MsgSetTerrainBrush { Brush = MsgSetTerrainBrush.BrushType.Square, Size = 2, ARGB = Red });
        // (96, 96) is cell (6, 6); the square brush of size 2 covers 9 cells, from (5, 5) to (7,
        // 7).
        d.Click(96, 96);
        Assert.Equal(9, d.Last<RspZoneFlagBathChanged>().Flags.Count);
        Assert.Equal(Red, d.Zone.TerrainMatrix[5, 5]);
        Assert.Equal(Red, d.Zone.TerrainMatrix[7, 7]);

        // PageUp raises the size from 2 to 3, and four PageDowns leave it at 1, the floor; five
        // size reports are counted in all.
        d.Key(Keys.PageUp);
        Assert.Equal(3, d.Last<RspTerrainBrushChanged>().Size);
        for (int i = 0; i < 4; i++) d.Key(Keys.PageDown);
        Assert.Equal(1, d.Last<RspTerrainBrushChanged>().Size);
        Assert.Equal(5, d.Sent.OfType<RspTerrainBrushChanged>().Count());
    }

    [Fact]
    public void CameraPanZoomLocate()
    {
        var d = new SceneViewDriver();
        Assert.Equal(2, d.World.getCameraScale());
        // A right drag pans: moving the grabbed point 50 units left leaves the camera X at 210,
        // and the view spans 640/2 by 480/2 world units.
        d.Down(160, 120, MouseButtons.Right);
        d.Move(110, 120, MouseButtons.Right);
        var cam = d.Last<RspCameraChanged>();
        Near(210, cam.X);
        Near(320, cam.W);
        Near(240, cam.H);

        // One notch of 120 takes the scale from 2 to 2.2, so the view becomes 640/2.2 wide; a
        // notch of -120 brings it back to 2.
        d.Wheel(120);
        Near(2.2f, d.World.getCameraScale());
        Near(640 / 2.2f, d.Last<RspCameraChanged>().W);
        d.Wheel(-120);
        Near(2, d.World.getCameraScale());

        d.Send(new MsgLocateCamera { X = 50, Y = 60 });
        cam = d.Last<RspCameraChanged>();
        Assert.Equal(50, cam.X);
        Assert.Equal(60, cam.Y);
        Assert.Equal(50, d.World.CameraX);
    }

    // --- the rules the jobs rest on ---

    [Fact]
    public void ViewWithoutASceneLoadsPaintsAndTakesClicks()
    {
        // Before any MsgSetScene the view has no world; load, paint and mouse handlers must still
        // run without throwing, and the scene message then creates the world.
        var view = new SceneEditorPanel { Size = new Size(664, 480) };
        var box = typeof(EditorDisplayPanel).GetField("pictureBox1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
        var click = new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0);
        TestData.Invoke(view, "Win32EditorPanel_Load", view, EventArgs.Empty);
        using (var bmp = new Bitmap(664, 480))
        using (var g = Graphics.FromImage(bmp))
        {
            TestData.Invoke(view, "pictureBox1_Paint", box, new PaintEventArgs(g, new Rectangle(0, 0, 664, 480)));
        }
        TestData.Invoke(view, "pictureBox1_MouseDown", box, click);
        TestData.Invoke(view, "pictureBox1_MouseMove", box, click);
        TestData.Invoke(view, "pictureBox1_MouseUp", box, click);
        view.SendMessage(new MsgSetScene { Data = new CommonAI.Zone.ZoneInfo(4, 4, 16, 16) });
        Assert.NotNull(typeof(EditorDisplayPanel).GetField("world", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view));
    }

    [Fact]
    public void BrushWalkersStayInsideTheMapAtItsEdges()
    {
        var w = new SceneViewDriver().World;
        var cells = new List<(int, int)>();
        EditorWorld.TerrainMapBlockAction add = (t, x, y) => cells.Add((x, y));
        // The round brush of size 3 at the corner (0, 0) and at the far edge (320, 240) keeps just
        // the cells inside the map, (0, 0) and (19, 14).
        w.ForEachTerrainRound(0, 0, 3, add);
        w.ForEachTerrainRound(320, 240, 3, add);
        Assert.Equal(new[] { (0, 0), (19, 14) }, cells);
        cells.Clear();
        // The expected cells match a 64x64 box centred on the point. -42..22 gives columns and
        // rows 0..1, and 288..352 by 208..272 is cut to columns 18..19 and rows 13..14. Cells come
        // column by column.
        w.ForEachTerrainRectangle(-10, -10, 64, 64, add);
        w.ForEachTerrainRectangle(320, 240, 64, 64, add);
        Assert.Equal(new[] { (0, 0), (0, 1), (1, 0), (1, 1), (18, 13), (18, 14), (19, 13), (19, 14) }, cells);
    }

    [Fact]
    public void PopFillTerrainStackMergesRepeatsAndEmpties()
    {
        var w = new SceneViewDriver().World;
        w.FillTerrainRound(88, 88, 3, Red);
        w.FillTerrainRound(88, 88, 3, Red);
        // Repeating the same fill with the same value adds nothing to the 9 entries, and a pop
        // empties the stack.
        Assert.Equal(9, w.PopFillTerrainStack().Count);
        Assert.Empty(w.PopFillTerrainStack());
        w.FillTerrainRound(88, 88, 3, Red);
        w.FillTerrainRound(88, 88, 3, Green);
        // A second colour over the same nine cells is kept separately, giving 18.
        Assert.Equal(18, w.PopFillTerrainStack().Count);
    }

    [Fact]
    public void AddObjectKeepsTheSelection()
    {
        var d = new SceneViewDriver();
        d.Put(new UnitData { Name = "u1" });
        // Putting an object does not select it.
        Assert.Null(d.World.SelectedObject);
        d.Send(new MsgSelectObject { Name = "u1" });
        // Replacing the selected u1 keeps it selected with the new data, and putting u2 leaves the
        // selection on u1.
        d.Put(new UnitData { Name = "u1", X = 30 });
        Assert.Equal(30, d.World.SelectedObject.X);
        Assert.True(d.World.SelectedObject.Selected);
        d.Put(new UnitData { Name = "u2" });
        Assert.False(d.World.GetObject("u2").Selected);
        Assert.Equal("u1", d.World.SelectedObject.Name);
    }

    [Fact]
    public void DeselectAllAndDeselectTellOnlyWhatChanged()
    {
        var d = new SceneViewDriver();
        foreach (var n in new[] { "a", "b", "c" }) d.Put(new UnitData { Name = n });
        d.Send(new MsgSelectObject { Name = "a" });
        // b is marked selected directly, without a message, so the view's selected object stays a.
        d.World.GetObject("b").Selected = true;
        d.Sent.Clear();
        // DeselectAll spares a but still clears the selected object, and it reports only b, whose
        // state changed.
        d.World.DeselectAll(d.World.GetObject("a"));
        Assert.Equal("b False", d.Sent.Cast<RspOnObjectSelected>().Select(s => s.Name + " " + s.Selected).Single());
        Assert.Null(d.World.SelectedObject);
        Assert.True(d.World.GetObject("a").Selected);
        // c was never selected, so nothing new is reported; a, still marked, is reported.
        d.World.Deselect(d.World.GetObject("c"));
        Assert.Single(d.Sent);
        d.World.Deselect(d.World.GetObject("a"));
        Assert.Equal("a", d.Last<RspOnObjectSelected>().Name);
    }

    [Fact]
    public void RegionAndDecorationTouchPerShape()
    {
        var w = new SceneViewDriver().World;
        Func<RegionData, EditorObject> r = x => new EditorRegion(w, new MsgPutRegion { Data = x });
        Func<DecorationData, EditorObject> dc = x => new EditorDecoration(w, new MsgPutDecoration { Data = x });
        // Each row gives a shape, one point inside and one outside. Rectangles span W by H about
        // the centre: 119 is within half of 40 and 121 is not. The region circle has radius W/2 =
        // 20 whatever H is: (100, 119) is 19 away and (115, 115) about 21.2. The decoration circle
        // is an ellipse with half-axes 20 and 10. Strips reach at least 28 along their direction
        // and half of W across, so 104 is in and 106 is out. Turning a decoration strip by π/2
        // swaps the axes.
        var shapes = new[]
        {
            (r(Region("r", 100, 100, RegionData.Shape.Rectangle, 40, 20)), 119f, 109f, 121f, 100f),
            (r(Region("r", 100, 100, RegionData.Shape.Incircle, 40, 10)), 100f, 119f, 115f, 115f),
            (r(Region("r", 100, 100, RegionData.Shape.Strip, 10, 60)), 128f, 104f, 100f, 106f),
            (dc(Deco("d", 100, 100, DecorationData.Shape.Rectangle, 40, 20)), 119f, 109f, 100f, 111f),
            (dc(Deco("d", 100, 100, DecorationData.Shape.Incircle, 40, 20)), 119f, 100f, 100f, 111f),
            (dc(Deco("d", 100, 100, DecorationData.Shape.Strip, 10, 60, (float)Math.PI / 2)), 104f, 128f, 106f, 100f),
        };
        foreach (var (o, inX, inY, outX, outY) in shapes)
        {
            Assert.True(o.touch(inX, inY));
            Assert.False(o.touch(outX, outY));
        }
    }
}
