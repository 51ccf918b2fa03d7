/*
 * Boxer list layout for the gym scene, typed to the gym controller, that sets the list title on
 * start.
 */
namespace wcbm
{
    public class GymBoxerListLayout : BoxerListLayout
    {
        public GymSceneController Controller => controller as GymSceneController;

        protected override void Start()
        {
            base.Start();
            boxerListUI.SetTitle(LocalizationManager.RealtimeTextLocalization("BOXER LIST"));
        }
    }
}
