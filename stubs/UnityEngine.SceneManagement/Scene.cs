// Stand-in for UnityEngine.SceneManagement.Scene: a handle on a loaded (or loading) scene and its root objects.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneRecord record;

        internal Scene(SceneRecord record)
        {
            this.record = record;
        }

        public string name => record?.name;

        public bool IsValid() => record != null && !record.unloaded;
    }
}
