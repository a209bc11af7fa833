/*
 * Checks the A* and collision tool forms by calling their private handlers and reading their
 * private fields through TestData and reflection. AstarDisplay builds a small walled map and
 * returns the form's display. Find starts a path at world (15, 15) and ends it at a destination,
 * and Length measures that path from the same start. The collision tests share one static
 * FormCollision: Test writes a mouse segment and its half-width into the form's fields and then
 * calls an intersection method by name, so each call overwrites the inputs of the one before.
 */
using CommonAI.RTS.Manhattan;
using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor;
using CommonLang.Vector;
using GameEditorPlugin.Tools;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>The A* tool and the collision tool, through the forms' own code.</summary>
public class ToolTests
{
    /// <summary>
    /// Any nonzero terrain value counts as blocked here; the path test requires every path cell to
    /// hold 0.
    /// </summary>
    const int BLOCK = 0x7F7F0000;

    /// <summary>
    /// 12x10 cells of 10: a wall at column 6 with a gap in the last row, and a closed box of
    /// cells 9..11 x 0..2 around the open cell (10, 1).
    /// </summary>
    static object AstarDisplay()
    {
        var zone = new ZoneInfo(12, 10, 10, 10);
        // Rows 0..8 of column 6 are walled, which leaves row 9 as the only crossing.
        for (int y = 0; y < 9; y++) zone.TerrainMatrix[6, y] = BLOCK;
        for (int x = 9; x < 12; x++)
            for (int y = 0; y < 3; y++)
                if (x != 10 || y != 1) zone.TerrainMatrix[x, y] = BLOCK;
        var form = new FormAstar(null, null, new SceneData { ZoneData = zone });
        return TestData.Get<object>(form, "display");
    }

    /// <summary>
    /// The start is fixed at (15, 15), cell (1, 1); EndFindPath leaves its result in current_path,
    /// which is null when no path exists.
    /// </summary>
    static AstarManhattan.MWayPoint Find(object display, float dx, float dy, bool optimize)
    {
        TestData.Invoke(display, "BeginFindPath", 15f, 15f);
        TestData.Invoke(display, "EndFindPath", dx, dy, optimize);
        return TestData.Get<AstarManhattan.MWayPoint>(display, "current_path");
    }

    static double Length(AstarManhattan.MWayPoint path)
    {
        // Starts from the same (15, 15) as Find, so the first leg is counted too.
        double len = 0, x = 15, y = 15;
        foreach (var p in path)
        {
            len += Math.Sqrt((p.PosX - x) * (p.PosX - x) + (p.PosY - y) * (p.PosY - y));
            x = p.PosX;
            y = p.PosY;
        }
        return len;
    }

    [Fact]
    public void Astar_PathGoesAroundTheWall_NoneIntoAClosedBox()
    {
        var display = AstarDisplay();
        // (85, 45) is cell (8, 4), across the wall from the start, so the path has to pass through
        // the gap at (6, 9).
        var path = Find(display, 85, 45, false);
        Assert.NotNull(path);
        var zone = TestData.Get<ZoneInfo>(display, "zone_data");
        bool throughGap = false;
        foreach (var p in path)
        {
            Assert.Equal(0, zone.TerrainMatrix[p.BX, p.BY]);
            throughGap |= p.BX == 6 && p.BY == 9;
        }
        Assert.True(throughGap);
        // (105, 15) is the open cell (10, 1) inside the closed box, so no path is found.
        Assert.Null(Find(display, 105, 15, false));
    }

    [Fact]
    public void Astar_StraighteningNeverLengthens_AndTheRayStopsAtTheWall()
    {
        var display = AstarDisplay();
        double plain = Length(Find(display, 85, 45, false));
        double straight = Length(Find(display, 85, 45, true));
        // Straightening must never lengthen the path, and on this map it does shorten it.
        Assert.True(straight <= plain + 0.001);
        Assert.True(straight < plain);
        var finder = (AstarManhattan)display.GetType().GetProperty("PathFinder").GetValue(display, null);
        float hx, hy, dist;
        // A ray along y = 15 from x 15 to 85 first meets column 6, which starts at x 60; along y =
        // 95 it runs through the gap row and meets nothing.
        Assert.True(finder.GetLineTouchPoint(15, 15, 85, 15, out hx, out hy, out dist));
        Assert.Equal(60, hx, 2);
        Assert.Equal(15, hy, 2);
        Assert.False(finder.GetLineTouchPoint(15, 95, 85, 95, out hx, out hy, out dist));
    }

    [Fact]
    public void Astar_ANewFinderKeepsTheSpinBoxSettings_AndAnEmptyBrushSizePaintsNothing()
    {
        var zone = new ZoneInfo(40, 40, 10, 10);
        var form = new FormAstar(null, null, new SceneData { ZoneData = zone });
        TestData.Get<NumericUpDown>(form, "num_EnableSpaceDivDistance").Value = 6;
        TestData.Get<NumericUpDown>(form, "num_OptimizePathLimit").Value = 7;
        form.Show();
        try
        {
            var display = TestData.Get<object>(form, "display");
            Func<int[]> settings = () =>
            {
                var f = (AstarManhattan)display.GetType().GetProperty("PathFinder").GetValue(display, null);
                return new[] { f.SpaceDivSize, f.SpaceDivEnableDistance, f.SpaceOptimizePathLimitDistance };
            };
            // The spin boxes hold 9, 6 and 7, on load and after a random map.
            Assert.Equal(new[] { 9, 6, 7 }, settings());
            // The reset replaces the map with a random one, and the finder read afterwards must
            // still carry the spin box values.
            TestData.Invoke(form, "resetToolStripMenuItem_Click", form, EventArgs.Empty);
            Assert.Equal(new[] { 9, 6, 7 }, settings());

            // The map is read again because the reset replaced it, and its blocked cells are
            // counted before the paint.
            zone = TestData.Get<ZoneInfo>(display, "zone_data");
            int blocked = zone.TerrainMatrix.Cast<int>().Count(v => v != 0);
            TestData.Get<ToolStripButton>(form, "btn_FillTerrain").Checked = true;
            // With the size text empty, a left-button move at (300, 300) with fill checked must
            // change no cell.
            TestData.Get<ToolStripComboBox>(form, "com_FillTerrainSize").Text = "";
            TestData.Invoke(form, "displayTerrainPanel1_PictureBoxMouseMove", form, new MouseEventArgs(MouseButtons.Left, 1, 300, 300, 0));
            Assert.Equal(blocked, zone.TerrainMatrix.Cast<int>().Count(v => v != 0));
        }
        finally { form.Close(); }
    }

    static readonly FormCollision collision = new FormCollision();

    static bool Test(string check, float px, float py, float qx, float qy, float lineR)
    {
        // mouse_line is changed in place, so the form's own segment gets the new ends.
        var line = TestData.Get<Line2>(collision, "mouse_line");
        line.p.SetX(px); line.p.SetY(py); line.q.SetX(qx); line.q.SetY(qy);
        // line_r is private, so it is set by reflection; it is the segment's half-width.
        typeof(FormCollision).GetField("line_r", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(collision, lineR);
        return (bool)TestData.Invoke(collision, check);
    }

    [Fact]
    public void Collision_EachCollisionTestMeetsJustInsideItsEdgeOnly()
    {
        var round = TestData.Get<Round>(collision, "s_round");
        round.x = 100; round.y = 100; round.r = 10;
        // Capsule: 30 from the centre, so radius 10 + half-width 19 misses and 21 meets.
        Assert.False(Test("intersectRoundLine", 130, 50, 130, 150, 19));
        Assert.True(Test("intersectRoundLine", 130, 50, 130, 150, 21));
        // A segment ending at 85 with half-width 6: its round end reaches the circle, its flat end does not.
        Assert.True(Test("intersectRoundLine", 0, 100, 85, 100, 6));
        Assert.False(Test("intersectRoundLineW", 0, 100, 85, 100, 6));
        Assert.True(Test("intersectRoundLineW", 0, 100, 91, 100, 6));
        // The dragged rectangle, from either corner.
        Assert.False(Test("intersectRectRound", 89, 200, 0, 0, 0));
        Assert.True(Test("intersectRectRound", 91, 200, 0, 0, 0));
        // The drag circle must hold the whole circle.
        Assert.False(Test("includeRound", 100, 100, 109, 100, 0));
        Assert.True(Test("includeRound", 100, 100, 111, 100, 0));
        var line = TestData.Get<Line2>(collision, "s_line");
        line.p.SetX(0); line.p.SetY(0); line.q.SetX(100); line.q.SetY(100);
        // The mouse segment runs along x + y = 100 and crosses s_line at (50, 50) only if it
        // reaches past that point: (49, 51) stops short and (51, 49) crosses.
        Assert.False(Test("intersectLineLine", 0, 100, 49, 51, 0));
        Assert.True(Test("intersectLineLine", 0, 100, 51, 49, 0));
        var fan = TestData.Get<Fan>(collision, "s_fan");
        fan.x = 100; fan.y = 100; fan.r = 50; fan.direction = 0; fan.angle_range = (float)Math.PI / 2;
        // The fan has radius 50 and faces along +x; a circle of radius 5 at x 140 is within reach,
        // while at 160 it is 60 away, beyond 50 + 5.
        Assert.True(Test("intersectFanRound", 0, 0, 140, 100, 5));
        Assert.False(Test("intersectFanRound", 0, 0, 160, 100, 5));
        // Beside the fan, 30 above its centre: the nearer edge is 21.2 away.
        Assert.False(Test("intersectFanRound", 0, 0, 100, 130, 20));
        Assert.True(Test("intersectFanRound", 0, 0, 100, 130, 22));
    }
}
