// Stand-in for UnityEngine.Sprite: a blank placeholder asset (no image data headless).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
