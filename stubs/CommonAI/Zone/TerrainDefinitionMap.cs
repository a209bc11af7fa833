// Stand-in for the maker's CommonAI.Zone.TerrainDefinitionMap: which terrain values are walkable. Only the
// values in the set are open; every other value (0 too, unless listed) blocks.
using System.Collections.Generic;

namespace CommonAI.Zone
{
    public class TerrainDefinitionMap
    {
        public readonly HashSet<int> WalkableValues;

        public TerrainDefinitionMap(params int[] walkable)
        {
            WalkableValues = new HashSet<int>(walkable);
        }

        public bool IsWalkable(int value)
        {
            return WalkableValues.Contains(value);
        }
    }
}
