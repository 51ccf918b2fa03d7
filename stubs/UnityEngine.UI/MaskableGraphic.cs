// Stand-in for UnityEngine.UI.MaskableGraphic: a Graphic that masks may clip (nothing is clipped headless).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
