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

        public static bool operator ==(Scene a, Scene b) => a.record == b.record;
        public static bool operator !=(Scene a, Scene b) => a.record != b.record;
        public override bool Equals(object obj) => obj is Scene s && s.record == record;
        public override int GetHashCode() => record?.handle ?? 0;
    }
}
