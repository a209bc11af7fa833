// Stand-in for the maker's CommonAI.Zone.Helper.ZoneManhattanMap: the cell grid a Manhattan path finder
// walks. A cell is read and written by its value; TestBlock tells whether a unit may not enter it.
namespace CommonAI.Zone.Helper
{
    public abstract class ZoneManhattanMap
    {
        public abstract int XCount { get; }
        public abstract int YCount { get; }
        public abstract float CellW { get; }
        public abstract float CellH { get; }

        public abstract int GetValue(int bx, int by);
        public abstract void SetValue(int bx, int by, int value);
        /// <summary>True when the value blocks movement.</summary>
        public abstract bool IsBlockValue(int value);

        /// <summary>Cells outside the grid are blocked.</summary>
        public bool TestBlock(int bx, int by)
        {
            if (bx < 0 || by < 0 || bx >= XCount || by >= YCount) return true;
            return IsBlockValue(GetValue(bx, by));
        }
    }
}
