/*
 * Drives the lounge scene: it picks the background from the lounge rank, shows the therapist
 * sprite and holds the boxer and therapy chosen on the therapy screen. Therapy runs in order:
 * CheckTherapy validates the therapist and SelectedBoxer, and CheckUnlockedTreatment sets
 * SelectedTherapy when the rank allows. DoTreatment then applies the effects, refreshes the
 * TherapyLayout stats and saves outside story mode. The therapy layout is the second entry of the
 * inherited layouts array.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Key = UnityEngine.InputSystem.Key;
using UnityEngine.UI;

namespace wcbm
{
	public class LoungeSceneController : SceneController
	{
		public TherapyLayout therapyLayout { get { return (layouts[1] as TherapyLayout); } }

		[SerializeField] LoungeTherapySO[] loungeTherapy;
		[SerializeField] Sprite restDaySprite;
		[SerializeField] Sprite fightDaySprite;
		[SerializeField] Sprite skillTrainingSprite;
		[SerializeField] Sprite[] loungeBackgrounds;
		[SerializeField] FacilityImprovementUI facilityImprovement;
		[SerializeField] FacilitySO loungeUpgrades;
		[SerializeField] Image staffImage;
		[SerializeField] Image background;

		/// <summary>
		/// When false, GoToPreviousLayout only calls the current layout's Back and does not change
		/// layout.
		/// </summary>
		public bool CanBackPreviousLayout { get; set; } = true;

		public LoungeTherapySO[] LoungeTherapy { get { return loungeTherapy; } }
		public Sprite RestDaySprite { get { return restDaySprite; } }
		public Sprite FightDaySprite { get { return fightDaySprite; } }
		public Sprite SkillTrainingSprite { get { return skillTrainingSprite; } }
		public Boxer SelectedBoxer { get; set; }
		public LoungeTherapySO SelectedTherapy { get; set; }

		protected override void Start()
		{
			canDisableLayouts = false;
			base.Start();
			UpdateFacilityBackground();

			if (!GameData.GetTutorialCompleted(nameof(TutorialType.Lounge)))
			{
                App.TutorialManager.ShowTutorial(TutorialType.Lounge);
			}

			App.AudioManager.PlayLoop("Room ambience loop", 1f, 0f);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetStaffSprite(staffImage, GameData.GetTherapist());
		}

		public override void GoToPreviousLayout()
		{
			// Back runs first, so it can clear CanBackPreviousLayout before the check below.
			CurrentLayout.Back();

			if (CanBackPreviousLayout)
			{
				base.GoToPreviousLayout();
			}
		}

		public void OpenFacilityImprovement()
		{
			// A WorldClass lounge is treated as fully upgraded, so the upgrade stops with an alert
			// that returns focus to the current layout.
			if (GameData.GetLounge().rank == BoxerTier.WorldClass)
			{
				App.AlertManager.ShowAlert("Facility Improvement", "The facility you are trying to upgrade is already at MAX.", "OK", () =>
				{
					CurrentLayout.HighlightSelectable();
				});
				return;
			}

            facilityImprovement.gameObject.SetActive(true);
			facilityImprovement.Setup(GameData.GetLounge(), loungeUpgrades, false);
		}

		/// <summary>
		/// This method change the Lounge background according to the Lounge rank.
		/// </summary>
		public void UpdateFacilityBackground()
		{
			//Story mode doesn't have ranking so workaround
			if (GameData.GetGameMode() == GameMode.StoryMode)
			{
				// The Teddy_Roosevelt story scenario uses the fourth background whatever the rank,
				// so loungeBackgrounds needs four entries there.
				if (GameData.GetCurrentStoryScenario().Equals(StoryScenario.Teddy_Roosevelt))
				{
					background.sprite = loungeBackgrounds[3];
					return;
				}
			}

			// Ranks map in pairs: Novice and Amateur to index 0, Bronze and Silver to 1, Gold and
			// WorldClass to 2. Any other rank leaves the sprite unchanged.
			if (GameData.GetLounge().rank == BoxerTier.Novice || GameData.GetLounge().rank == BoxerTier.Amateur)
			{
				background.sprite = loungeBackgrounds[0];
			}
			else if((GameData.GetLounge().rank == BoxerTier.Bronze || GameData.GetLounge().rank == BoxerTier.Silver))
            {
                background.sprite = loungeBackgrounds[1];
            }
			else if (GameData.GetLounge().rank == BoxerTier.Gold || GameData.GetLounge().rank == BoxerTier.WorldClass)
            {
                background.sprite = loungeBackgrounds[2];
            }
		}

		public void OpenTherapyScreen()
		{
			ChangeLayout(therapyLayout);
		}

		/// <summary>
		/// This method checks if therapist exists and is working, and if the selected boxer can take a therapy.
		/// </summary>
		public bool CheckTherapy()
		{
			Therapist therapist = GameData.GetTherapist();
			if (therapist == null || therapist.isHired == false)
			{
				// The escaped \\n survives localization as text and is turned into a real line
				// break afterwards.
				string baseMessage = "You don't have a therapist.\\nPlease, hire one and try again!";
				baseMessage = LocalizationManager.RealtimeTextLocalization(baseMessage);
				baseMessage = baseMessage.Replace("\\n", "\n");
				App.AlertManager.ShowAlert("Therapy", baseMessage, "Continue");
				return false;
			}

			if (!therapist.isWorking)
			{
				// The placeholder is part of the text to localize and is replaced with the
				// therapist's full name after translation.
				string baseMessage = "{therapist.GetFullName()} isn't working today!";
				baseMessage = LocalizationManager.RealtimeTextLocalization(baseMessage);
				baseMessage = baseMessage.Replace("{therapist.GetFullName()}", therapist.GetFullName());

				App.AlertManager.ShowAlert("Therapy", baseMessage, "Continue");
				return false;
			}

			// SelectedBoxer must be set before this check. Therapy is limited to once per day, and
			// a boxer with stress of 0 or less is refused.
			if (SelectedBoxer.HasDoneTherapy())
			{
				App.AlertManager.ShowAlert("Therapy", "Boxers can only stay at the Lounge to relieve stress once per day!", "Continue");
				return false;
			}

			if (SelectedBoxer.GetStress() <= 0)
			{
				string baseMessage = "{SelectedBoxer.GetFullName()} is already relaxed!";
				baseMessage = LocalizationManager.RealtimeTextLocalization(baseMessage);
				baseMessage = baseMessage.Replace("{SelectedBoxer.GetFullName()}", SelectedBoxer.GetFullName());

				App.AlertManager.ShowAlert("Therapy", baseMessage, "Continue");
				return false;
			}

			return true;
		}

		/// <summary>
		/// This method checks if the Treatment is unlocked.
		/// </summary>
		public bool CheckUnlockedTreatment(int i)
		{
			// Compares enum order: a lounge below the therapy's unlockTier gets an alert naming
			// that tier. WorldClass is written as "World Class" and other tiers as their enum
			// names.
			if (GameData.GetLounge().rank < loungeTherapy[i].unlockTier)
			{
				string baseMessage = "Unlocked at {loungeTherapy[i].unlockTier} Rank.";
				baseMessage = LocalizationManager.RealtimeTextLocalization(baseMessage);

				if (loungeTherapy[i].unlockTier == BoxerTier.WorldClass)
                {
					baseMessage = baseMessage.Replace("{loungeTherapy[i].unlockTier}", "World Class");
                } else
                {
                    baseMessage = baseMessage.Replace("{loungeTherapy[i].unlockTier}", $"{loungeTherapy[i].unlockTier}");
                }
				App.AlertManager.ShowAlert("Therapy", baseMessage, "Continue");

				return false;
			}
			else
			{
				// Only an unlocked treatment becomes SelectedTherapy for DoTreatment.
				SelectedTherapy = loungeTherapy[i];
				return true;
			}
		}

		/// <summary>
		/// This method is called when you received the prompt to choose which treatment to pay for.
		/// After choice boxer's stat is updated and the Save Game is called only outside Story Mode.
		/// </summary>
		public void DoTreatment()
		{
			// Expects SelectedBoxer and SelectedTherapy already set by the checks above.
			Therapist.ApplyTherapyEffects(SelectedBoxer, SelectedTherapy);
			therapyLayout.UpdateCurrentBoxerStats();
			if (GameData.GetGameMode() != GameMode.StoryMode)
			{
				GameData.Save();
			}
		}
	}
}
