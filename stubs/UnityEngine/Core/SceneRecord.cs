// Part of the engine stand-in: the state of one scene (its name and root objects).
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class SceneRecord
    {
        private static int nextHandle = 1;

        internal SceneRecord(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly int handle = nextHandle++;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool loaded;
        internal bool unloaded;

        internal bool IsLive => loaded && !unloaded;
    }
}
