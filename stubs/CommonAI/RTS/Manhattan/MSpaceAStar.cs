// Stand-in for the maker's space division of AstarManhattan: the map is cut into squares of SpaceDivSize
// cells, each with one anchor cell (the open cell nearest its centre), and each anchor is linked by a
// stored way to the anchors of its four neighbouring squares (A* inside the two squares). A long search
// runs A* over these links and joins the stored ways.
using System;
using System.Collections.Generic;

namespace CommonAI.RTS.Manhattan
{
    public partial class AstarManhattan
    {
        public class MSpaceAStar
        {
            private readonly AstarManhattan owner;
            private readonly int size, sxcount, sycount;
            private readonly MSpaceNode[,] nodes;

            internal MSpaceAStar(AstarManhattan owner, int size)
            {
                this.owner = owner;
                this.size = size;
                sxcount = (owner.map.XCount + size - 1) / size;
                sycount = (owner.map.YCount + size - 1) / size;
                nodes = new MSpaceNode[sxcount, sycount];
                for (int sx = 0; sx < sxcount; sx++)
                    for (int sy = 0; sy < sycount; sy++) nodes[sx, sy] = new MSpaceNode(sx, sy);
                Refresh(0, 0, owner.map.XCount, owner.map.YCount);
            }

            public MSpaceNode GetNode(int sx, int sy)
            {
                return (sx >= 0 && sy >= 0 && sx < sxcount && sy < sycount) ? nodes[sx, sy] : null;
            }

            /// <summary>After the cells [x0, x1) x [y0, y1) changed: new anchors there, new links around them.</summary>
            internal void Refresh(int x0, int y0, int x1, int y1)
            {
                int sx0 = x0 / size, sy0 = y0 / size, sx1 = (x1 - 1) / size, sy1 = (y1 - 1) / size;
                for (int sx = sx0; sx <= sx1; sx++)
                    for (int sy = sy0; sy <= sy1; sy++) nodes[sx, sy].AnchorNode = FindAnchor(sx, sy);
                for (int sx = Math.Max(0, sx0 - 1); sx <= Math.Min(sxcount - 1, sx1 + 1); sx++)
                {
                    for (int sy = Math.Max(0, sy0 - 1); sy <= Math.Min(sycount - 1, sy1 + 1); sy++)
                    {
                        MSpaceNode n = nodes[sx, sy];
                        n.ClearLinks();
                        Link(n, GetNode(sx + 1, sy));
                        Link(n, GetNode(sx - 1, sy));
                        Link(n, GetNode(sx, sy + 1));
                        Link(n, GetNode(sx, sy - 1));
                    }
                }
            }

            private MMapNode FindAnchor(int sx, int sy)
            {
                MMapNode best = null;
                float cx = (sx * size + Math.Min(owner.map.XCount, (sx + 1) * size)) / 2f;
                float cy = (sy * size + Math.Min(owner.map.YCount, (sy + 1) * size)) / 2f;
                float best_d = float.MaxValue;
                for (int bx = sx * size; bx < Math.Min(owner.map.XCount, (sx + 1) * size); bx++)
                {
                    for (int by = sy * size; by < Math.Min(owner.map.YCount, (sy + 1) * size); by++)
                    {
                        if (owner.IsBlocked(bx, by)) continue;
                        float d = (bx + 0.5f - cx) * (bx + 0.5f - cx) + (by + 0.5f - cy) * (by + 0.5f - cy);
                        if (d < best_d)
                        {
                            best_d = d;
                            best = owner.mmap.GetNode(bx, by);
                        }
                    }
                }
                return best;
            }

            private void Link(MSpaceNode a, MSpaceNode b)
            {
                if (b == null || a.AnchorNode == null || b.AnchorNode == null) return;
                int x0 = Math.Min(a.SX, b.SX) * size, y0 = Math.Min(a.SY, b.SY) * size;
                int x1 = Math.Min(owner.map.XCount, (Math.Max(a.SX, b.SX) + 1) * size);
                int y1 = Math.Min(owner.map.YCount, (Math.Max(a.SY, b.SY) + 1) * size);
                List<int> cells = owner.Search(a.AnchorNode.BX, a.AnchorNode.BY, b.AnchorNode.BX, b.AnchorNode.BY, x0, y0, x1, y1);
                if (cells == null) return;
                int xc = owner.map.XCount, cost = 0;
                MWayPoint head = null, tail = null;
                for (int i = 1; i < cells.Count; i++)
                {
                    cost += StepCost(cells[i - 1], cells[i], xc);
                    MMapNode n = owner.mmap.GetNode(cells[i] % xc, cells[i] / xc);
                    MWayPoint wp = new MWayPoint(n.BX, n.BY, n.PosX, n.PosY);
                    if (tail == null) head = wp; else tail.Next = wp;
                    tail = wp;
                }
                a.links.Add(b, new KeyValuePair<MWayPoint, int>(head, cost));
            }

            /// <summary>
            /// Cells from (sbx, sby) to (dbx, dby) through the anchors: to the start square's anchor,
            /// along the links, then from the end square's anchor. Null when a part is missing.
            /// </summary>
            internal List<int> FindCells(int sbx, int sby, int dbx, int dby)
            {
                MSpaceNode s = nodes[sbx / size, sby / size], d = nodes[dbx / size, dby / size];
                if (s.AnchorNode == null || d.AnchorNode == null) return null;
                List<int> head = owner.Search(sbx, sby, s.AnchorNode.BX, s.AnchorNode.BY, s.SX * size, s.SY * size, (s.SX + 1) * size, (s.SY + 1) * size);
                List<int> tail = owner.Search(d.AnchorNode.BX, d.AnchorNode.BY, dbx, dby, d.SX * size, d.SY * size, (d.SX + 1) * size, (d.SY + 1) * size);
                if (head == null || tail == null) return null;

                // A* over the squares; the cost of a link is the length of its way.
                Dictionary<MSpaceNode, int> g = new Dictionary<MSpaceNode, int>();
                Dictionary<MSpaceNode, MSpaceNode> from = new Dictionary<MSpaceNode, MSpaceNode>();
                HashSet<MSpaceNode> closed = new HashSet<MSpaceNode>();
                MinHeap heap = new MinHeap();
                g[s] = 0;
                heap.Push(AnchorHeuristic(s, d), s.SY * sxcount + s.SX);
                while (heap.Count > 0)
                {
                    int id = heap.Pop();
                    MSpaceNode cur = nodes[id % sxcount, id / sxcount];
                    if (!closed.Add(cur)) continue;
                    if (cur == d) break;
                    foreach (KeyValuePair<MSpaceNode, KeyValuePair<MWayPoint, int>> link in cur.links)
                    {
                        int ng = g[cur] + link.Value.Value, old;
                        if (closed.Contains(link.Key) || (g.TryGetValue(link.Key, out old) && old <= ng)) continue;
                        g[link.Key] = ng;
                        from[link.Key] = cur;
                        heap.Push(ng + AnchorHeuristic(link.Key, d), link.Key.SY * sxcount + link.Key.SX);
                    }
                }
                if (!closed.Contains(d)) return null;

                List<MSpaceNode> chain = new List<MSpaceNode>();
                for (MSpaceNode n = d; n != s; n = from[n]) chain.Add(n);
                chain.Add(s);
                chain.Reverse();
                List<int> ret = new List<int>(head);
                for (int i = 0; i + 1 < chain.Count; i++)
                {
                    foreach (MWayPoint wp in chain[i].GetNextLink(chain[i + 1])) ret.Add(wp.BY * owner.map.XCount + wp.BX);
                }
                for (int i = 1; i < tail.Count; i++) ret.Add(tail[i]);
                return ret;
            }

            private static int AnchorHeuristic(MSpaceNode a, MSpaceNode b)
            {
                return Heuristic(a.AnchorNode.BX, a.AnchorNode.BY, b.AnchorNode.BX, b.AnchorNode.BY);
            }

            internal void Dispose()
            {
                foreach (MSpaceNode n in nodes) n.ClearLinks();
            }

            public class MSpaceNode
            {
                public readonly int SX, SY;
                /// <summary>The square's anchor cell; null when every cell of the square is blocked.</summary>
                public MMapNode AnchorNode { get; internal set; }
                internal readonly Dictionary<MSpaceNode, KeyValuePair<MWayPoint, int>> links = new Dictionary<MSpaceNode, KeyValuePair<MWayPoint, int>>();

                internal MSpaceNode(int sx, int sy)
                {
                    SX = sx; SY = sy;
                }

                /// <summary>The neighbouring squares whose anchors this anchor reaches.</summary>
                public IEnumerable<MSpaceNode> NextsSpaceNode { get { return links.Keys; } }

                /// <summary>The way from this anchor (not included) to the next square's anchor, or null.</summary>
                public MWayPoint GetNextLink(MSpaceNode next)
                {
                    KeyValuePair<MWayPoint, int> link;
                    return links.TryGetValue(next, out link) ? link.Key : null;
                }

                internal void ClearLinks()
                {
                    foreach (KeyValuePair<MWayPoint, int> link in links.Values)
                        foreach (MWayPoint wp in link.Key) wp.Dispose();
                    links.Clear();
                }
            }
        }
    }
}
