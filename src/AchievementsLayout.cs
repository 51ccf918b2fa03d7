/*
 * Layout that exposes its base class's scene controller through a read-only Controller property.
 */
namespace wcbm
{
    using static SceneController;
    using static SceneName;

    public class AchievementsLayout : LayoutController
    {
        public SceneController Controller
        {
            get => controller;
        }
    }
}
