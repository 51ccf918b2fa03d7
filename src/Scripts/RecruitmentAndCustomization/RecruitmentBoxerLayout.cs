/*
 * Drives the boxer recruitment screen: left and right ask the controller to step through
 * candidates, ShowBoxer fills one panel with the current boxer and a second with the previous one,
 * Submit hires while the hire button is interactable, and SecondaryAction hands the boxer to the
 * name component matching its sex before opening customization.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace wcbm
{
    public class RecruitmentBoxerLayout : LayoutController
    {
        [SerializeField]
        BoxerCandidate[] boxerCandidates;
        [SerializeField]
        CustomizationBoxerName _boxerName = null;
        [SerializeField]
        CustomizationBoxerName _boxerFemaleName = null;
        [SerializeField]
        Button hireButton = null;
        [SerializeField]
        Button customizeButton = null;
        [SerializeField]
        Button backButton = null;
        public RecruitmentSceneController Controller => controller as RecruitmentSceneController;

        protected override void OnEnable()
        {
            hireButton.interactable = true;
            // Back is allowed only when the player already owns a boxer; a null list counts as
            // none.
            backButton.interactable = GameData.GetOwnedBoxers()?.Any() ?? false;
            
            // These story checks run after the ownership check, so they override it.
            if(StoryManager.GetActionIdentifier("Recruit_Axel"))
            {
                backButton.interactable = false;
                customizeButton.interactable = false;
            }
            if(StoryManager.GetActionIdentifier("Recruit_Boxer"))
            {
                backButton.interactable = false;
            }
            base.OnEnable();
        }

        #region navigation
        public override void ChangeSelection(Direction dir)
        {
            switch (dir)
            {
                case Direction.Left:
                    ChangeBoxer(-1);
                    break;
                case Direction.Right:
                    ChangeBoxer(1);
                    break;
            }
        }

        public void ChangeBoxer(int num)
        {
            Controller.OnChangeBoxer(num);
            // Customization is blocked while the controller reports the current boxer as
            // unlockable.
            customizeButton.interactable = !Controller.IsBoxerUnlockable;
        }
        #endregion

        public override void Submit()
        {
            if (hireButton.interactable)
            {
                Debug.Log($"Hired Boxers Count: {GameData.GetOwnedBoxers().Count}");
                // Same tutorial flag as the customization confirm: set once a boxer is already
                // owned.
                if (GameData.GetOwnedBoxers().Count>0 && !GameData.GetTutorialCompleted("Another Recruitment Finished"))
                {
                    GameData.SetTutorialCompleted("Another Recruitment Finished");
                }
                Controller.OnBoxerHireConfirm();
            }
        }

        public override void SecondaryAction()
        {
            // Honours the button's state, so input can't open customization while the button is
            // disabled.
            if(!customizeButton.interactable)
            return;

            Boxer currentBoxer = Controller.CurrentBoxer;
            if(currentBoxer.GetIsFemale())
            {
                _boxerFemaleName.SetBoxer(currentBoxer);
            }else
            {
                _boxerName.SetBoxer(currentBoxer);
            }

            Controller.OpenCustomization();
        }

        public void ShowBoxer()
        {
            boxerCandidates[0].ShowBoxerInfo(Controller.CurrentBoxer);
            boxerCandidates[1].ShowBoxerInfo(Controller.PreviousBoxer);

            // When both slots would show the same boxer the second is hidden; nothing here shows
            // it again.
            if(Controller.CurrentBoxer == Controller.PreviousBoxer)
            {
                boxerCandidates[1].gameObject.SetActive(false);
            }
        }
    }
}
