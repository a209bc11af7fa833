// Stand-in for the maker's CommonAI.Zone.ZoneInfo: a scene's cell grid. TerrainMatrix[x, y] holds 0 for
// open ground, any other value is a flag (an ARGB colour). In XML the grid is stored row by row in Terrain.
using System;
using System.Text;
using System.Xml.Serialization;

namespace CommonAI.Zone
{
    public class ZoneInfo : ICloneable
    {
        public int TemplateID;
        public int XCount;
        public int YCount;
        public int GridCellW = 32;
        public int GridCellH = 32;

        [XmlIgnore]
        public int[,] TerrainMatrix;

        public ZoneInfo() { }
        public ZoneInfo(int xcount, int ycount, int cellw, int cellh)
        {
            XCount = xcount;
            YCount = ycount;
            GridCellW = cellw;
            GridCellH = cellh;
            TerrainMatrix = new int[xcount, ycount];
        }

        [XmlIgnore]
        public float TotalWidth { get { return XCount * GridCellW; } }
        [XmlIgnore]
        public float TotalHeight { get { return YCount * GridCellH; } }

        /// <summary>
        /// XML form of the grid: one line per row y, cells separated by spaces, each a hex value.
        /// </summary>
        public string Terrain
        {
            get
            {
                if (TerrainMatrix == null) return "";
                StringBuilder sb = new StringBuilder();
                for (int y = 0; y < YCount; y++)
                {
                    sb.Append('\n');
                    for (int x = 0; x < XCount; x++)
                    {
                        if (x > 0) sb.Append(' ');
                        sb.Append(TerrainMatrix[x, y].ToString("X"));
                    }
                }
                sb.Append('\n');
                return sb.ToString();
            }
            set
            {
                TerrainMatrix = new int[XCount, YCount];
                if (string.IsNullOrEmpty(value)) return;
                string[] rows = value.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                int y = 0;
                foreach (string row in rows)
                {
                    string line = row.Trim();
                    if (line.Length == 0) continue;
                    if (y >= YCount) break;
                    string[] cells = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int x = 0; x < XCount && x < cells.Length; x++)
                    {
                        TerrainMatrix[x, y] = (int)Convert.ToUInt32(cells[x], 16);
                    }
                    y++;
                }
            }
        }

        public object Clone()
        {
            ZoneInfo ret = (ZoneInfo)MemberwiseClone();
            ret.TerrainMatrix = TerrainMatrix == null ? null : (int[,])TerrainMatrix.Clone();
            return ret;
        }
    }
}
