using CommonAI.RTS.Manhattan;
using CommonLang.Property;
using System.Drawing;

namespace GameEditorPlugin.Win32
{
    /// <summary>
    /// A terrain view backed by an AstarManhattan finder. Besides the cells it can draw the
    /// finder's block meshes (the rectangles the blocked cells are merged into) and the squares of
    /// its space division.
    /// </summary>
    public abstract class DisplayManhattanTerrain : DisplayTerrain
    {
        public abstract AstarManhattan PathFinder { get; }
        public abstract int SpaceDivSize { get; }

        [Desc("显示空间分割", "show")]
        public bool ShowSpaceDiv = false;

        [Desc("显示地形网格", "show")]
        public bool ShowTerrainMesh = false;

        private Pen pen_mesh = new Pen(Color.FromArgb(128, 255, 255, 0));

        protected override void renderTerrain(Graphics g, RectangleF rect)
        {
            // One screen pixel at any zoom.
            pen_mesh.Width = 1.0F / getCameraScale();
            base.renderTerrain(g, rect);
            if (ShowSpaceDiv)
            {
                renderSpaceDiv(g, rect);
            }
        }

        protected override void renderCell(Graphics g, int bx, int by, int flag)
        {
            base.renderCell(g, bx, by, flag);

            if (ShowTerrainMesh && PathFinder != null)
            {
                AstarManhattan.MMapNode tn = PathFinder.MMap.GetNode(bx, by);
                if (tn != null)
                {
                    renderMeshCell(g, tn);
                }
            }
        }

        /// <summary>
        /// Draws the edges of the node's mesh that pass along this cell, so every mesh is outlined
        /// once however much of it is in view.
        /// </summary>
        protected virtual void renderMeshCell(Graphics g, AstarManhattan.MMapNode tn)
        {
            AstarManhattan.MMapNode.BlockMesh mesh = tn.Mesh;
            if (mesh == null) return;
            float x = tn.BX * CellW, y = tn.BY * CellH;
            if (tn.BX == mesh.BX) g.DrawLine(pen_mesh, x, y, x, y + CellH);
            if (tn.BX == mesh.BX + mesh.W - 1) g.DrawLine(pen_mesh, x + CellW, y, x + CellW, y + CellH);
            if (tn.BY == mesh.BY) g.DrawLine(pen_mesh, x, y, x + CellW, y);
            if (tn.BY == mesh.BY + mesh.H - 1) g.DrawLine(pen_mesh, x, y + CellH, x + CellW, y + CellH);
        }

        /// <summary>The borders of the space-division squares inside rect.</summary>
        protected virtual void renderSpaceDiv(Graphics g, RectangleF rect)
        {
            if (SpaceDivSize > 0)
            {
                drawGrid(g, rect, SpaceDivSize * CellW, SpaceDivSize * CellH);
            }
        }
    }
}
