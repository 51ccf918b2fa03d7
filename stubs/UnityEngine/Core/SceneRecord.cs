// Part of the engine stand-in: the state of one scene (its name and root objects).
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class SceneRecord
    {
        internal SceneRecord(string name)
        {
            this.name = name;
        }

        internal readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool loaded;
        internal bool unloaded;

        internal bool IsLive => loaded && !unloaded;
    }
}
