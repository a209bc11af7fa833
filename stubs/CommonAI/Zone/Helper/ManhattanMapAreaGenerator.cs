// Stand-in for the maker's CommonAI.Zone.Helper.ManhattanMapAreaGenerator: finds the connected cells of
// an area on a ZoneInfo grid (read live, so painted terrain is seen).
using System.Collections;
using System.Collections.Generic;

namespace CommonAI.Zone.Helper
{
    public class ManhattanMapAreaGenerator
    {
        private readonly ZoneInfo data;

        public ManhattanMapAreaGenerator(ZoneInfo data)
        {
            this.data = data;
        }

        /// <summary>True when the world point lies on the grid; value is that cell's terrain value.</summary>
        public bool TryGetValue(float x, float y, out int value)
        {
            int bx, by;
            if (ToBlock(x, y, out bx, out by))
            {
                value = data.TerrainMatrix[bx, by];
                return true;
            }
            value = 0;
            return false;
        }

        private bool ToBlock(float x, float y, out int bx, out int by)
        {
            bx = (int)System.Math.Floor(x / data.GridCellW);
            by = (int)System.Math.Floor(y / data.GridCellH);
            return bx >= 0 && by >= 0 && bx < data.XCount && by < data.YCount;
        }

        /// <summary>
        /// The cells with the same value as the cell at (x, y), joined to it through their four
        /// neighbours, whose centres lie within the rectangle of the given half extents around the
        /// point (the cell at the point always belongs). Null when the point is off the grid.
        /// </summary>
        public ContinuousMapNode GetContinuousMapNode(float x, float y, float halfW, float halfH)
        {
            int bx, by;
            if (!ToBlock(x, y, out bx, out by)) return null;
            int value = data.TerrainMatrix[bx, by];
            float cw = data.GridCellW, ch = data.GridCellH;
            ContinuousMapNode ret = new ContinuousMapNode();
            Queue<Block> open = new Queue<Block>();
            open.Enqueue(ret.Add(bx, by));
            while (open.Count > 0)
            {
                Block b = open.Dequeue();
                for (int i = 0; i < 4; i++)
                {
                    int nx = b.BX + (i == 0 ? 1 : i == 1 ? -1 : 0);
                    int ny = b.BY + (i == 2 ? 1 : i == 3 ? -1 : 0);
                    if (nx < 0 || ny < 0 || nx >= data.XCount || ny >= data.YCount) continue;
                    if (ret.GetIndex(nx, ny) != null || data.TerrainMatrix[nx, ny] != value) continue;
                    float cx = (nx + 0.5f) * cw, cy = (ny + 0.5f) * ch;
                    if (cx < x - halfW || cx > x + halfW || cy < y - halfH || cy > y + halfH) continue;
                    open.Enqueue(ret.Add(nx, ny));
                }
            }
            return ret;
        }

        public class Block
        {
            public readonly int BX, BY;
            public Block(int bx, int by) { BX = bx; BY = by; }
        }

        public class ContinuousMapNode : IEnumerable<Block>
        {
            private readonly Dictionary<long, Block> blocks = new Dictionary<long, Block>();
            private readonly List<Block> list = new List<Block>();

            internal Block Add(int bx, int by)
            {
                Block b = new Block(bx, by);
                blocks.Add(Key(bx, by), b);
                list.Add(b);
                return b;
            }

            /// <summary>The cell at (bx, by) when it belongs to the area, otherwise null.</summary>
            public Block GetIndex(int bx, int by)
            {
                Block b;
                return blocks.TryGetValue(Key(bx, by), out b) ? b : null;
            }

            private static long Key(int bx, int by) { return ((long)bx << 32) | (uint)by; }

            public IEnumerator<Block> GetEnumerator() { return list.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
        }
    }
}
