/*
 * Shows the post-match screen for the player's boxer: name, tournament name, stress bar, a
 * win/lose/draw stamp, a portrait, and the options that match the result. A win uses
 * _postMatchOptionsWin, while a loss and a draw share _postMatchOptionsLose. ShowPostMatch blocks
 * pausing and may open a first-time tutorial. While that tutorial is open, OnSelectOption does
 * nothing. Otherwise OnSelectOption applies the chosen option's stress and spoiled changes. It
 * then exits the fight and unblocks pause, or, for certain story actions, exits and finishes the
 * story scene.
 */
using System;
using NoxLibrary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class PostMatchLayout : LayoutController
    {
        public FightSceneController Controller
        {
            get { return controller as FightSceneController; }
        }

        //Upper panel
        [SerializeField] private TMP_Text  _boxerName;
        [SerializeField] private TMP_Text  _matchType;
        [SerializeField] private GameObject _winStamp;
        [SerializeField] private GameObject _loseStamp;
        [SerializeField] private GameObject _drawStamp;
        [SerializeField] private BoxerPortrait _maleBoxerPortrait;
        [SerializeField] private BoxerPortrait _femaleBoxerPortrait;
        
        //Lower panel
        [SerializeField] private GameObject[]      choices;
        [SerializeField] private PostMatchOptions[] _postMatchOptionsWin;
        [SerializeField] private PostMatchOptions[] _postMatchOptionsLose;
        [SerializeField] private Image _stressBar;
        
        private PostMatchOptions[] _curPostMatchOptions;
        /// <summary>
        /// Holds 0 or 1, because ChangeOptionIndex clamps it. For example, 5 becomes 1.
        /// </summary>
        private int optionIndex = 0;

        
        public void SelectOption()
        {
            OnSelectOption(optionIndex);
        }
        
        public void ChangeOptionIndex(int num)
        {
            optionIndex = Mathf.Clamp(num, 0, 1);
        }

        public void ShowPostMatch(Boxer boxer)
        {
            PauseGame.BlockPause(true);
            
            _boxerName.text = boxer.GetFullName();
            _matchType.text = LocalizationManager.RealtimeTextLocalization(StoryManager.GetTournamentName(Controller.GetFightTypeName()));
            // Scales stress by 100 to get the bar fill. For example, stress 45 gives 0.45.
            _stressBar.fillAmount = boxer.GetStress()/100f;
            // All three stamps are hidden first, so only the one chosen below is shown.
            _winStamp.SetActive(false);
            _loseStamp.SetActive(false);
            _drawStamp.SetActive(false);
            // A result outside these three cases leaves every stamp hidden and keeps the previous
            // option set.
            switch (Controller.GetFightResult)
            {
                case FightResult.Winner:
                    _winStamp.SetActive(true);
                    _curPostMatchOptions = _postMatchOptionsWin;
                    break;
                case FightResult.Loser:
                    _loseStamp.SetActive(true);
                    _curPostMatchOptions = _postMatchOptionsLose;
                    break;
                case FightResult.Draw:
                    _drawStamp.SetActive(true);
                    _curPostMatchOptions = _postMatchOptionsLose;
                    break;
            }

            if (boxer.GetIsFemale())
            {
                _femaleBoxerPortrait.gameObject.SetActive(true);
                _femaleBoxerPortrait.UpdatePortrait(boxer);
            }
            else
            {
                _maleBoxerPortrait.gameObject.SetActive(true);
                _maleBoxerPortrait.UpdatePortrait(boxer);
            }

            // Writes each option's localized description into its own text component.
            for (int i = 0; i < _curPostMatchOptions.Length; i++)
            {
                _curPostMatchOptions[i].textComponent.text = LocalizationManager.RealtimeTextLocalization(_curPostMatchOptions[i].description);
            }

            // choices[0] is stored as the selection before any tutorial opens.
            App.InputManager.StoreSelection(choices[0]);
            
            if (!GameData.GetTutorialCompleted(TutorialType.PostMatch.ToString()))
            {
                // The current selection is stored before the tutorial is shown.
                App.InputManager.StoreCurrentSelection();
                App.TutorialManager.ShowTutorial(TutorialType.PostMatch);
            }
        }
        
        public void OnSelectOption(int index)
        { 
            if (App.TutorialManager.IsOpen)
                return;
            // Applies the chosen option's stress change. Each option then changes the spoiled
            // amount by +1 if it spoils, or −1 if not.
            Controller.BoxerPlayer.AddStress(_curPostMatchOptions[index].stressAmount);
            if (_curPostMatchOptions[index].isSpoiling)
                Controller.BoxerPlayer.AddSpoiledAmount(1);
            else
                Controller.BoxerPlayer.AddSpoiledAmount(-1);
            // For these story actions, a lost unwinnable last tournament match, a fight event or a
            // win-by-KO action, the story scene is finished after exiting. This path returns
            // without calling PauseGame.BlockPause(false).
            if (StoryManager.IsActive())
                if ((StoryManager.GetActionIdentifier_TournamentUnwinnableLastMatch() && Controller.GetFightResult == FightResult.Loser) || StoryManager.GetActionIdentifier_FightEvent() || StoryManager.GetActionIdentifier_WinByKO())
                {
                    Controller.OnExitFight();     
                    StoryManager.FinishScene();
                    return;
                }
            
            PauseGame.BlockPause(false);
            Controller.OnExitFight();
        }
        
        /// <summary>
        /// Overridden with an empty body, so horizontal navigation does nothing on this screen.
        /// </summary>
        protected override void ChangeSelectionHorizontally(int dir)
        {
         
        }
    }

    /// <summary>
    /// Serializable so that its fields can be edited as array elements in the inspector. Each
    /// element pairs a text component with its localization key, its stress change and whether it
    /// spoils the boxer.
    /// </summary>
    [System.Serializable]
    public class PostMatchOptions
    {
        public TMP_Text textComponent;
        public string   description;
        public int      stressAmount;
        public bool     isSpoiling;
    }
}
