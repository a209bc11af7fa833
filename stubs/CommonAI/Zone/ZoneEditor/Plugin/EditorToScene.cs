// Stand-in for the maker's CommonAI.Zone.ZoneEditor.Plugin.EditorToScene: what the editor tells its scene
// view (the scene, objects to put, rename, remove, select, grid, camera, terrain brush, editor mode).
using CommonAI.Zone.ZoneEditor;

namespace CommonAI.Zone.ZoneEditor.Plugin.EditorToScene
{
    /// <summary>The view's modes: MsgSetEditorMode.Mode takes one of these.</summary>
    public static class EditorMode
    {
        public const int EM_OBJECT_EDIT = 0;
        public const int EM_TERRAIN_EDIT = 1;
    }

    public class MsgSetScene : PluginMessage { public ZoneInfo Data; }
    public class MsgPutUnit : PluginMessage { public UnitData Data; public UnitInfo UnitData; }
    public class MsgPutItem : PluginMessage { public ItemData Data; public ItemTemplate Item; }
    public class MsgPutRegion : PluginMessage { public RegionData Data; }
    public class MsgPutPoint : PluginMessage { public PointData Data; }
    public class MsgPutDecoration : PluginMessage { public DecorationData Data; }
    public class MsgPutArea : PluginMessage { public AreaData Data; }
    public class MsgRenameObject : PluginMessage { public string SrcName; public string DstName; }
    public class MsgRemoveObject : PluginMessage { public string Name; }
    public class MsgSelectObject : PluginMessage { public string Name; public bool IsLocateCamera; }
    public class MsgShowTerrain : PluginMessage { public bool Show; }
    /// <summary>Centres the view on the world point X, Y.</summary>
    public class MsgLocateCamera : PluginMessage { public float X; public float Y; }
    public class MsgSetTerrainBrush : PluginMessage
    {
        public enum BrushType { Round, Square }
        public BrushType Brush;
        /// <summary>Brush side (or diameter) in cells.</summary>
        public int Size = 1;
        /// <summary>The terrain value painted: 0 is open ground, any other value a flag in its ARGB colour.</summary>
        public int ARGB;
    }
    public class MsgSetEditorMode : PluginMessage { public int Mode; }
}
