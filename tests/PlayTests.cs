/*
 * Drives the play windows and worlds through their public members and, for private handlers,
 * through TestData.Invoke with made-up mouse and key events. Local builds an in-process world from
 * the shared test templates and steps it by hand with update(frame ms, speed). The form tests show
 * a window, and TestData.Pump waits for a condition to hold. Dialogs wraps a test so that shown
 * message text can be read from Shown and prompts can be answered from Input. Recordings go to a
 * MemoryStream or a copied data folder, and are read back through a replay form or
 * BattleRecordPlayer.
 */
using CommonAI.Zone;
using CommonAI.Zone.Replay;
using CommonAI.ZoneClient;
using CommonAIClient.Client;
using GameEditorPlugin.Win32;
using GameEditorPlugin.Win32.BattleClient;
using GameEditorPlugin.Win32.Runtime;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

/// <summary>Local play, test play, quests, recording, replay and server play.</summary>
public class PlayTests
{
    /// <summary>
    /// Three 33 ms frames at speed 1, about 99 ms of zone time, run before the test sees the world.
    /// Actor 0 picks the default template, which is 1 in this data.
    /// </summary>
    static RuntimeGameLocal Local(int scene = 1, BattleRecorder recorder = null, int actor = 0)
    {
        var world = new RuntimeGameLocal(TestData.Templates(), scene, recorder, actor);
        for (int i = 0; i < 3; i++) world.update(33, 1);
        return world;
    }

    static ZoneUnit Unit(ZoneLayer layer, string name)
    {
        // First throws when no unit has the name, so the test fails here instead of carrying a
        // null along.
        return layer.Objects.OfType<ZoneUnit>().First(u => u.Name == name);
    }

    [Fact]
    public void LocalPlay_ActorMovesAndASkillKeyHurtsAnEnemy()
    {
        var world = Local();
        var actor = world.Layer.Actor;
        // The last argument is the number of decimal places compared, so any X that rounds to 160
        // passes; scene 1 starts the actor at (160, 480).
        Assert.Equal(160, actor.X, 0);
        Assert.Equal(480, actor.Y, 0);
        // Steered right as a right-click does, then stopped as the release does.
        actor.SendUnitAxis(100, 0, false);
        for (int i = 0; i < 10; i++) world.update(33, 1);
        actor.SendUnitStopMove();
        world.update(33, 1);
        // Eleven frames of about 363 ms in all must carry the actor 40 to 100 units right of its
        // start at 160.
        Assert.InRange(actor.X, 200, 260);
        var enemy = Unit(world.Layer, "enemy_1");
        int hp = enemy.HP;
        // Key 2 is the second skill of the skill bar: the fireball.
        Assert.True(world.ActorLaunchSkill(new KeyEventArgs(Keys.D2), enemy));
        // Forty frames, 1320 ms, give the fireball time to reach the enemy before HP is compared.
        for (int i = 0; i < 40; i++) world.update(33, 1);
        Assert.True(enemy.HP < hp);
    }

    [Fact]
    public void TestPlay_UsesTheGivenActorTemplate_AndNamesAMissingOne()
    {
        Assert.Equal(6, Local(1, null, 6).Layer.Actor.Info.ID);
        Assert.Equal(1, Local(1, null, 0).Layer.Actor.Info.ID);
        using (var d = new Dialogs())
        {
            // Template 999 does not exist, so the layer gets no actor and a message ending in that
            // number is shown.
            var world = new RuntimeGameLocal(TestData.Templates(), 1, null, 999);
            Assert.Null(world.Layer.Actor);
            Assert.Contains(": 主角资源没有 : 999", d.Shown);
        }
    }

    [Fact]
    public void StartRegion_SceneWithoutOneShowsTheMessage()
    {
        using (var d = new Dialogs())
        {
            // Scene 2 has no start region for the player, so no actor is made and a message is
            // shown instead.
            var world = Local(2);
            Assert.Null(world.Layer.Actor);
            Assert.Contains(": 没有玩家出身点!!!", d.Shown);
        }
    }

    [Fact]
    public void Update_SplitsTurboTimeIntoSteps_AndGameOverShowsItsMessage()
    {
        using (var d = new Dialogs())
        {
            var world = Local(2);
            var zone = world.Battle.Zone;
            long t = zone.PassTimeMS;
            // Speed 2.5 turns 33 ms into 82.5 ms, and the test expects 82, a whole number of
            // milliseconds. At speed 0.01 the 0.33 ms frame adds nothing, and a paused world adds
            // nothing either.
            world.update(33, 2.5f);
            Assert.Equal(t + 82, zone.PassTimeMS);
            world.update(33, 0.01f);
            Assert.Equal(t + 82, zone.PassTimeMS);
            world.Pause = true;
            world.update(33, 1);
            Assert.Equal(t + 82, zone.PassTimeMS);
            world.Pause = false;
            // The two guards of scene 2 fight until one force is left.
            for (int i = 0; i < 2000 && !d.Shown.Any(s => s.StartsWith("GameOverEvent")); i++)
            {
                // At speed 10 each frame is 330 ms, so up to 660 s of fights can run. DoEvents
                // lets window messages run so that the game-over text can reach Shown.
                world.update(33, 10);
                Application.DoEvents();
            }
            Assert.Contains(d.Shown, s => s.StartsWith("GameOverEvent"));
        }
    }

    [Fact]
    public void Display_AnItemWithoutTemplateIsDrawnInItsFallbackBounds()
    {
        var world = Local();
        // The item has no template, so its bounds fall back to a 2 by 2 square centred on it, and
        // drawing it must not throw.
        var item = new DisplayGameItem(world, new ZoneItem(world.Layer, null, 999));
        Assert.Equal(new RectangleF(-1, -1, 2, 2), item.LocalBounds);
        using (var bmp = new Bitmap(16, 16))
        using (var g = Graphics.FromImage(bmp))
        {
            item.render(g);
        }
    }

    [Fact]
    public void Keys_DigitsNumberSkillsAndItemsFromOne()
    {
        var world = Local();
        // Top-row and keypad digits give their number and other keys give 0. Key 9 asks for a
        // ninth skill, and Shift+1 asks for the first slot of an empty inventory, so both calls
        // return false.
        Assert.Equal(1, DisplayLayerWorld.GetDigit(Keys.D1));
        Assert.Equal(3, DisplayLayerWorld.GetDigit(Keys.NumPad3));
        Assert.Equal(0, DisplayLayerWorld.GetDigit(Keys.A));
        Assert.False(world.ActorLaunchSkill(new KeyEventArgs(Keys.D9), 0, 0));
        Assert.False(world.ActorUseItem(new KeyEventArgs(Keys.Shift | Keys.D1)));
    }

    static FormRuntimeGameLocal OpenLocal(DirectoryInfo dir, bool recorder = false)
    {
        var form = new FormRuntimeGameLocal(dir, 1, recorder);
        form.Show();
        // Pump waits until the battle and its actor exist, because every caller uses both right
        // away.
        Assert.True(TestData.Pump(() => form.Battle != null && form.Battle.Layer.Actor != null));
        return form;
    }

    [Fact]
    public void Form_ClickOnAnItemPicksIt_ThenShiftDigitUsesIt()
    {
        var form = OpenLocal(new DirectoryInfo(TestData.Dir));
        try
        {
            var world = form.Battle;
            var item = world.Layer.Objects.OfType<ZoneItem>().First(i => i.Name == "potion_1");
            var pic = TestData.Get<PictureBox>(form, "pictureBox1");
            var actor = world.Layer.Actor;
            // The potion starts out of reach, so the click must send the actor to it and cannot
            // pick it on the spot.
            Assert.False(world.Layer.IsPickableItem(actor, item, false));
            // A click on an item beyond the pick range: the release stops, the pick goes on.
            var click = new MouseEventArgs(MouseButtons.Left, 1,
                (int)world.worldToScreenX(item.X), (int)world.worldToScreenY(item.Y), 0);
            TestData.Invoke(form, "pictureBox1_MouseDown", pic, click);
            TestData.Invoke(form, "pictureBox1_MouseUp", pic, click);
            Assert.True(TestData.Pump(() => actor.Inventory.Count == 1));
            Assert.DoesNotContain(item, world.Layer.Objects);
            // Shift with a digit uses the item in that slot, counting from one, so the single
            // potion is used up.
            TestData.Invoke(form, "pictureBox1_KeyDown", pic, new KeyEventArgs(Keys.Shift | Keys.D1));
            Assert.True(TestData.Pump(() => actor.Inventory.Count == 0));
        }
        finally { form.Close(); }
    }

    [Fact]
    public void Quests_ReachTheClient_IncompleteOrCancelledInputSendsNothing()
    {
        var form = OpenLocal(new DirectoryInfo(TestData.Dir));
        try
        {
            using (var d = new Dialogs())
            {
                // Each CRLF-separated line of Input fills one prompt field; accepting a quest
                // needs only its name.
                d.Input = "q1";
                TestData.Invoke(form, "btn_QuestAcceptR2B_Click", form, EventArgs.Empty);
                Assert.True(TestData.Pump(() => d.Shown.Any(s => s.StartsWith("ScriptCommandEvent") && s.Contains("q1"))));
                // A status change needs three lines, so these two lines send nothing. A null Input
                // then cancels the drop, and 500 ms of pumping lets any stray message arrive
                // before Shown is counted.
                d.Input = "q1\r\nkill";
                TestData.Invoke(form, "btn_QuestStatusChangeR2B_Click", form, EventArgs.Empty);
                d.Input = null;
                TestData.Invoke(form, "btn_QuestDropR2B_Click", form, EventArgs.Empty);
                TestData.Pump(() => false, 500);
                Assert.Single(d.Shown);
                d.Input = "q1\r\nkill\r\n3";
                TestData.Invoke(form, "btn_QuestStatusChangeR2B_Click", form, EventArgs.Empty);
                Assert.True(TestData.Pump(() => d.Shown.Count == 2 && d.Shown[1].Contains("kill")));
            }
        }
        finally { form.Close(); }
    }

    [Fact]
    public void Record_WritesTheLayersMessagesNextToTheDataFolder()
    {
        // The recording lands in the parent of the data folder, so the data folder is copied
        // first. Single fails if the run wrote no file or more than one.
        var dir = TestData.CopyData();
        var form = OpenLocal(dir, true);
        var layer = form.Battle.Layer;
        int processed = 0;
        // Every message the layer handled must appear among the file's records.
        layer.MessageReceived += (l, m) => processed++;
        form.Battle.Layer.Actor.SendUnitAxis(0, 100, false);
        TestData.Pump(() => false, 600);
        // The form is closed and disposed before the file is read, so the recording has ended.
        form.Close();
        form.Dispose();
        string rec = Directory.GetFiles(dir.Parent.FullName, "scene_1_*.rec").Single();
        using (var fs = File.OpenRead(rec))
        {
            var player = new BattleRecordPlayer(TestData.Templates().Templates, fs);
            Assert.Contains(player.Records, r => r.Message is LockActorEvent);
            Assert.True(player.Records.Count >= processed && processed > 0);
        }
    }

    [Fact]
    public void Replay_BringsTheLayerToTheRecordedState()
    {
        var stream = new MemoryStream();
        var recorder = new BattleRecorder(TestData.Templates().Templates, 1, "t.rec");
        // SetOut sends the recording into the MemoryStream. Its bytes are copied into a new
        // stream, so the replay reads from position 0.
        recorder.SetOut(stream);
        var world = Local(1, recorder);
        // A dy of -100 walks toward smaller Y, so after 20 frames the actor must sit below 470,
        // having started at 480.
        world.Layer.Actor.SendUnitAxis(0, -100, false);
        for (int i = 0; i < 20; i++) world.update(33, 1);
        var live = world.Layer.Actor;

        var form = new FormRuntimeGameReplay();
        form.StartPlay(TestData.Dir, new MemoryStream(stream.ToArray()));
        // The replay form is never shown. GenBattle and GenDisplay build the pieces, and
        // display.update steps them until the record ends or 200 frames pass.
        var battle = (BattleReplay)form.GenBattle();
        var display = form.GenDisplay(null);
        display.InitClient(battle);
        for (int i = 0; i < 200 && !battle.IsEnd; i++) display.update(33);
        // The live and replayed positions must agree to one decimal place.
        Assert.Equal(live.X, battle.Layer.Actor.X, 1);
        Assert.Equal(live.Y, battle.Layer.Actor.Y, 1);
        Assert.True(battle.Layer.Actor.Y < 470);
    }

    [Fact]
    public void Replay_AcceptsRecordingsOnly_AndStartPlayNeedsBothArguments()
    {
        var plugin = new Win32GameEditorPlugin();
        Assert.True(plugin.AcceptResource(plugin, "/x/scene_1_261214_101010.rec"));
        Assert.False(plugin.AcceptResource(plugin, "/x/scene_1.xml"));
        var form = new FormRuntimeGameReplay();
        // If the data folder or the stream is missing, StartPlay leaves DataRoot null.
        form.StartPlay(null, new MemoryStream());
        Assert.Null(form.DataRoot);
        form.StartPlay(TestData.Dir, null);
        Assert.Null(form.DataRoot);
    }

    [Fact]
    public void ServerPlay_ThePanelMovesTheActorInTheServersZone()
    {
        var form = new FormRuntimeGameServer();
        form.StartPlay(TestData.Dir, 1);
        form.Show();
        try
        {
            var panel = form.BattlePanel;
            Assert.True(TestData.Pump(() => panel.BattleClient.Actor != null && panel.DisplayActor != null));
            var battle = (BattleServerPlay)panel.BattleClient;
            // The server's own unit is read, so the test proves that the client's input reached
            // the server zone.
            var unit = battle.Server.Zone.Objects.OfType<CommonAI.Zone.Instance.InstanceUnit>().First(u => u.Name == battle.Actor.Name);
            float x = unit.X;
            var display = panel.DisplayWorld;
            // A right press 100 units right of the actor steers it while held; the server unit
            // must gain over 20 units of X.
            TestData.Invoke(panel, "pictureBox1_MouseDown", panel.pictureBox1, new MouseEventArgs(MouseButtons.Right, 1,
                (int)display.worldToScreenX(battle.Actor.X + 100), (int)display.worldToScreenY(battle.Actor.Y), 0));
            Assert.True(TestData.Pump(() => unit.X > x + 20));
            TestData.Invoke(panel, "pictureBox1_MouseUp", panel.pictureBox1, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
            // Closing the window tells the panel's closed subscribers.
            bool closed = false;
            panel.OnPanelClosed += () => closed = true;
            form.Close();
            Assert.True(TestData.Pump(() => closed));
        }
        finally { form.Close(); }
    }

    [Fact]
    public void Panel_FpsFloor_TurboSteps_AndFreeView()
    {
        var stream = new MemoryStream();
        var recorder = new BattleRecorder(TestData.Templates().Templates, 1, "t.rec");
        recorder.SetOut(stream);
        var world = Local(1, recorder);
        for (int i = 0; i < 30; i++) world.update(33, 1);
        var form = new FormRuntimeGameReplay();
        form.StartPlay(TestData.Dir, new MemoryStream(stream.ToArray()));
        form.Show();
        try
        {
            var panel = form.BattlePanel;
            panel.RenderFPS = 200;
            // A request for 200 frames per second reads back as 100.
            Assert.Equal(100, panel.RenderFPS);
            // With the timer off, only the calls below move the replay, so play time can be
            // compared exactly.
            panel.timer1.Enabled = false;
            var battle = (BattleReplay)panel.BattleClient;
            // Free view stays on until the replay has an actor to show, and up to 100 frames are
            // run for one to appear.
            Assert.True(panel.IsFreeView);
            for (int i = 0; i < 100 && panel.DisplayActor == null; i++) panel.updateBattle(33);
            Assert.False(panel.IsFreeView);
            long t = battle.PlayTimeMS;
            panel.TurboX = 2.5f;
            panel.updateBattle(33);
            // As in the Update test, speed 2.5 adds 82 ms to play time, and a TurboX of 0 holds it
            // still.
            Assert.Equal(t + 82, battle.PlayTimeMS);
            panel.TurboX = 0;
            panel.updateBattle(33);
            Assert.Equal(t + 82, battle.PlayTimeMS);
            // Checking the button brings free view back even while an actor is present.
            panel.btn_FreeView.Checked = true;
            Assert.True(panel.IsFreeView);
        }
        finally { form.Close(); }
    }
}
