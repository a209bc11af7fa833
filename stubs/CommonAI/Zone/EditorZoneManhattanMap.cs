// Stand-in for the maker's CommonAI.Zone.EditorZoneManhattanMap: a ZoneManhattanMap over a ZoneInfo's
// TerrainMatrix (read and written in place). Non-zero cells block; a TerrainDefinitionMap, when given,
// decides instead.
using CommonAI.Zone.Helper;

namespace CommonAI.Zone
{
    public class EditorZoneManhattanMap : ZoneManhattanMap
    {
        private readonly ZoneInfo data;
        private readonly TerrainDefinitionMap define;

        public EditorZoneManhattanMap(ZoneInfo data, TerrainDefinitionMap define = null)
        {
            this.data = data;
            this.define = define;
        }

        public override int XCount { get { return data.XCount; } }
        public override int YCount { get { return data.YCount; } }
        public override float CellW { get { return data.GridCellW; } }
        public override float CellH { get { return data.GridCellH; } }

        public override int GetValue(int bx, int by) { return data.TerrainMatrix[bx, by]; }
        public override void SetValue(int bx, int by, int value) { data.TerrainMatrix[bx, by] = value; }

        public override bool IsBlockValue(int value)
        {
            return define != null ? !define.IsWalkable(value) : value != 0;
        }
    }
}
