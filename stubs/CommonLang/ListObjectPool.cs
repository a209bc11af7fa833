// Stand-in for the maker's CommonLang.ListObjectPool: reusable lists handed out for a using block.
using System;
using System.Collections.Generic;

namespace CommonLang
{
    public static class ListObjectPool<T>
    {
        private static readonly Stack<AutoReleaseList> pool = new Stack<AutoReleaseList>();

        /// <summary>An empty list that goes back to the pool (cleared) when disposed.</summary>
        public static AutoReleaseList AllocAutoRelease()
        {
            lock (pool) { return pool.Count > 0 ? pool.Pop() : new AutoReleaseList(); }
        }

        public class AutoReleaseList : List<T>, IDisposable
        {
            internal AutoReleaseList() { }
            public void Dispose()
            {
                Clear();
                lock (pool) { pool.Push(this); }
            }
        }
    }
}
