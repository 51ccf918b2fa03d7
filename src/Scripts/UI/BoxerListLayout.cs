/*
 * Passes this layout's activation and directional input on to its BoxerListUI, which owns the
 * boxer list and the info pages.
 */
using UnityEngine;

namespace wcbm
{
    public class BoxerListLayout : LayoutController
    {
        [SerializeField] protected BoxerListUI boxerListUI;
        
        public override void OnActivated()
        {
            base.OnActivated();
            // The UI gets the controller before its own activation, because that activation
            // schedules the first highlight through it.
            boxerListUI.Setup(Controller);
            boxerListUI.OnActivated();
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            boxerListUI.ChangeSelectionVertically(dir);
        }

        protected override void ChangeSelectionHorizontally(int dir)
        {
            boxerListUI.ChangeSelectionHorizontally(dir);
        }
    }
}
