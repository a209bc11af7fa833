// Stand-in for the maker's CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor: what the scene view tells the
// editor (its state, camera moves, object moves, turns and selection, painted terrain cells, brush size).
using System.Collections.Generic;

namespace CommonAI.Zone.ZoneEditor.Plugin.SceneToEditor
{
    public class RspEditorState : PluginMessage { }
    /// <summary>Camera centre and the visible size, in world units.</summary>
    public class RspCameraChanged : PluginMessage { public float X, Y, W, H; }
    public class RspObjectPositionChanged : PluginMessage { public string Name; public float x, y; }
    /// <summary>dir is in radians.</summary>
    public class RspObjectDirectionChanged : PluginMessage { public string Name; public float dir; }
    public class RspOnObjectSelected : PluginMessage { public string Name; public bool Selected; }

    /// <summary>One terrain cell set to Flag; equal when cell and value are equal.</summary>
    public class RspZoneFlagChanged : PluginMessage
    {
        public readonly int X, Y, Flag;
        public RspZoneFlagChanged(int x, int y, int flag) { X = x; Y = y; Flag = flag; }
        public override bool Equals(object obj)
        {
            RspZoneFlagChanged o = obj as RspZoneFlagChanged;
            return o != null && o.X == X && o.Y == Y && o.Flag == Flag;
        }
        public override int GetHashCode() { return (X * 397 ^ Y) * 397 ^ Flag; }
        public override string ToString() { return string.Format("({0},{1})={2:X}", X, Y, Flag); }
    }
    public class RspZoneFlagBathChanged : PluginMessage { public List<RspZoneFlagChanged> Flags; }
    public class RspTerrainBrushChanged : PluginMessage { public int Size; }
}
