/*
 * Lists the owned boxers' fights in the current and next calendar month so one trinket, chosen in
 * a TrinketsSelectionLayout, can be equipped to or removed from a specific fight. Setup stores the
 * controller and trinket, then BuildUI creates one TrinketEquipUIItem row per fight. Arrow keys
 * and pointer hover move selectedEventIndex through ChangeSelection, which redraws the boxer panel
 * and the Equip/Unequip label. Submitting a row opens a confirm prompt through the controller.
 * Confirming changes the trinket, destroys and rebuilds the rows, and tells the controller to
 * refresh. Escape plays the exit animation and hands control back to the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NoxLibrary;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm;

public class TrinketEquipUI : MonoBehaviour
{
	private TrinketsSelectionLayout controller;

	[Header("BOXER INFO RELATED")]
	[SerializeField]
	private BoxerPortrait maleBoxerPortrait;

	[SerializeField]
	private BoxerPortrait femaleBoxerPortrait;

	[SerializeField]
	private TMP_Text boxerName;

	[SerializeField]
	private TMP_Text recordWin;

	[SerializeField]
	private TMP_Text recordLose;

	[SerializeField]
	private TMP_Text recordDraw;

	[SerializeField]
	private TMP_Text countOfKO;

	[Header("BOXER INFO STATS RELATED")]
	[SerializeField]
	private Image strengthBar;

	[SerializeField]
	private Image projectedStrengthBar;

	[SerializeField]
	private Image accuracyBar;

	[SerializeField]
	private Image projectedAccuracyBar;

	[SerializeField]
	private Image blockingBar;

	[SerializeField]
	private Image projectedBlockingBar;

	[SerializeField]
	private Image speedBar;

	[SerializeField]
	private Image projectedSpeedBar;

	[SerializeField]
	private Image enduranceBar;

	[SerializeField]
	private Image projectedEnduranceBar;

	[SerializeField]
	private Image techniqueBar;

	[SerializeField]
	private Image projectedTechniqueBar;

	[SerializeField]
	private Image footworkBar;

	[SerializeField]
	private Image projectedFootworkBar;

	[SerializeField]
	private Image reputationBar;

	[SerializeField]
	private Image projectedReputationBar;

	[Header("VISUALS RELATED")]
	[SerializeField]
	private Scrollbar slider;

	[SerializeField]
	private Transform content;

	[Header("UI RELATED")]
	[SerializeField]
	private TMP_Text enterButtonLabelText;

	[Space(20f)]
	[SerializeField]
	private TrinketEquipUIItem itemPrefab;

	[SerializeField]
	private List<TournamentSO> namedTournamentList;

	private Animator animator;

	private List<TrinketEquipUIItem> eventsList;

	private TrinketPanelItem trinketItem;

	private Trinket currentTrinket;

	/// <summary>
	/// Index into eventsList of the highlighted row. DestroyUI resets it to 0.
	/// </summary>
	private int selectedEventIndex;

	/// <summary>
	/// Running counter handed to each row during BuildUI, so each row can report its own position
	/// when clicked or hovered.
	/// </summary>
	private int indexAssign;

	/// <summary>
	/// Cached eventsList.Count, used as the upper clamp bound in ChangeSelection.
	/// </summary>
	private int eventsCount;

	private bool isThereFightEvents;

	/// <summary>
	/// True while the equip/unequip confirm prompt is up. It makes ChangeSelection do nothing, and
	/// makes Escape clear only this flag instead of leaving the panel.
	/// </summary>
	private bool isEquipMessageOpen;

	private void Awake()
	{
		animator = GetComponent<Animator>();
	}

	private void OnEnable()
	{
		if (App.InputManager != null)
		{
			App.InputManager.OnInput += InputHandler;
		}
		// The exit path sets "Enabled" back to false, and WaitForExitAnim then waits for that
		// animation to finish.
		animator.SetBool("Enabled", value: true);
		animator.Play("IntroAnim");
	}

	private void OnDisable()
	{
		if (App.InputManager != null)
		{
			App.InputManager.OnInput -= InputHandler;
		}
		// Rows are destroyed on disable, so the next Setup starts from an empty content transform.
		DestroyUI();
	}

	/// <summary>
	/// Needed before every rebuild: BuildUI assigns a fresh eventsList, so rows not destroyed here
	/// would stay under content with no reference to them.
	/// </summary>
	private void DestroyUI()
	{
		foreach (TrinketEquipUIItem events in eventsList)
		{
			UnityEngine.Object.Destroy(events.gameObject);
		}
		selectedEventIndex = 0;
		eventsList.Clear();
	}

	/// <summary>
	/// Up moves toward the top of the list (-1) and Down moves toward the bottom (+1). Enter is not
	/// handled here; submission comes from row clicks or SubmitCurrentSelection.
	/// </summary>
	private void InputHandler(Key key)
	{
		switch (key)
		{
		case Key.UpArrow:
			ChangeSelection(-1);
			break;
		case Key.DownArrow:
			ChangeSelection(1);
			break;
		case Key.Escape:
			GoBackToTrinketSelection();
			break;
		}
	}

	private void GoBackToTrinketSelection()
	{
		// While the prompt flag is set, the first Escape only clears it and the panel stays open.
		// A later Escape runs the exit.
		if (isEquipMessageOpen)
		{
			isEquipMessageOpen = false;
			return;
		}
		animator.SetBool("Enabled", value: false);
		StartCoroutine(WaitForExitAnim());
	}

	private IEnumerator<WaitUntil> WaitForExitAnim()
	{
		// Waits until layer 0's current state reaches 95% of its normalized time, i.e. near the
		// end of the exit animation, before deactivating the panel.
		yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f);
		base.gameObject.SetActive(value: false);
		controller.isOnEquipTrinketUI = false;
		// The controller regains input ownership and re-highlights its item only after the panel
		// is hidden.
		controller.HighlightRefreshedItem();
	}

	/// <summary>
	/// Must run before any selection change, because UpdateBoxerInfo reads currentTrinket and
	/// controller.
	/// </summary>
	public void Setup(TrinketPanelItem trinketItem, TrinketsSelectionLayout controller)
	{
		this.controller = controller;
		this.trinketItem = trinketItem;
		currentTrinket = trinketItem.Trinket;
		BuildUI(trinketItem, controller);
	}

	private void BuildUI(TrinketPanelItem trinketItem, TrinketsSelectionLayout controller)
	{
		LocalDate currentDate = GameData.GetCurrentDate();
		// Next month wraps the year. Month 12 gives 12 % 12 + 1 = 1 and Year + 1; month 5 gives 6
		// and the same year.
		int nextMonth = currentDate.Month % 12 + 1;
		int nextYear = ((currentDate.Month == 12) ? (currentDate.Year + 1) : currentDate.Year);
		// Keeps only FightEvent entries that have a fight object and fall in the current or the
		// next month.
		CalendarEvent[] upcomingFights = (from cal in GameData.GetCalendar()
			where ((cal.date.Year == currentDate.Year && cal.date.Month == currentDate.Month) || (cal.date.Year == nextYear && cal.date.Month == nextMonth)) && cal.calendarEvent == CalendarEventType.FightEvent && cal.fight != null
			select cal).ToArray();
		Boxer[] boxers = GameData.GetOwnedBoxers().ToArray();
		Trinket[] ownedTrinkets = GameData.GetOwnedTrinkets().ToArray();
		isThereFightEvents = upcomingFights != null;
		// The scrollbar is shown only when there are 10 or more fights.
		slider.gameObject.SetActive(upcomingFights.Length >= 10);
		if (!isThereFightEvents)
		{
			App.AlertManager.ShowAlert("Fights", "There are no scheduled fights!", "Continue", delegate
			{
				App.InputManager.StoreSelection(trinketItem.gameObject);
			}, null, isInstant: true);
			base.gameObject.SetActive(value: false);
			controller.isOnEquipTrinketUI = false;
			return;
		}
		eventsList = new List<TrinketEquipUIItem>();
		indexAssign = 0;
		foreach (CalendarEvent cal in upcomingFights)
		{
			TrinketEquipUIItem item = UnityEngine.Object.Instantiate(itemPrefab, content);
			// Defaults to 0 when no owned boxer's id matches scheduledBoxerId, so such a row shows
			// the first owned boxer.
			int boxerIndex = 0;
			for (int j = 0; j < boxers.Length; j++)
			{
				if (boxers != null && boxers[j].GetId() == cal.fight.scheduledBoxerId)
				{
					boxerIndex = j;
					break;
				}
			}
			boxers[boxerIndex].GetFullName();
			LocalDate dateOfFight = new LocalDate(cal.date.Day, cal.date.Month, cal.date.Year);
			string fightType = "";
			switch (cal.fight.fightType)
			{
			case FightType.None:
				fightType = "None";
				break;
			case FightType.Championship:
				fightType = "Championship";
				break;
			case FightType.Exhibition:
				fightType = "Exhibition";
				break;
			case FightType.ChallengerTournament:
				fightType = "Qualifier Tournament";
				break;
			case FightType.ChampionFight:
				fightType = "Champion Fight";
				break;
			case FightType.Qualifier:
				fightType = "Qualifier";
				break;
			case FightType.WeeklyTournament:
				fightType = "Weekly Tournament";
				break;
			case FightType.LocalMatch:
				fightType = "Local Match-Up";
				break;
			case FightType.NamedTournament:
				// Named tournaments take their label from the tournament occurring on that date,
				// not from a fixed string.
				fightType = GetNamedTournamentInfo(dateOfFight);
				break;
			}
			// The English label is chosen first and then localized. A fight type not listed in the
			// switch stays an empty string.
			fightType = LocalizationManager.RealtimeTextLocalization(fightType);
			Trinket trinket = null;
			if (ownedTrinkets != null)
			{
				// The row's trinket is the first owned trinket equipped to this boxer on exactly
				// the fight's day, month and year, or null if there is none.
				trinket = ownedTrinkets.Where((Trinket t) => t.EquippedBoxerId == boxers[boxerIndex].GetId() && t.EquippedDate.Day == cal.date.Day && t.EquippedDate.Month == cal.date.Month && t.EquippedDate.Year == cal.date.Year).FirstOrDefault();
			}
			// indexAssign++ passes the current value and then increments, so rows get 0, 1, 2 and
			// so on. Click calls SubmitSelection; hover calls SetSelection.
			item.Setup(boxers[boxerIndex], dateOfFight, fightType, trinket, indexAssign++, SubmitSelection, SetSelection);
			eventsList.Add(item);
		}
		eventsCount = eventsList.Count;
		if (eventsCount > 0)
		{
			// The first highlight goes through the scene scheduler with zero delay rather than
			// being set here directly.
			App.GameManager.CurrentSceneController.Scheduler(delegate
			{
				ChangeSelection(0);
			}, 0f);
		}
		else
		{
			// An empty list shows an alert whose confirm button runs the normal exit.
			App.AlertManager.ShowAlert("Fight Event", "No scheduled fight events", "Okay", GoBackToTrinketSelection, null);
		}
	}

	/// <summary>
	/// Moves relative to the current row and clamps to the list. With 5 rows at index 4, dir +1
	/// gives Clamp(5, 0, 4) = 4. The label says "Unequip" when the row holds any trinket, even one
	/// other than currentTrinket.
	/// </summary>
	public void ChangeSelection(int dir)
	{
		if (!isEquipMessageOpen)
		{
			selectedEventIndex = Mathf.Clamp(selectedEventIndex + dir, 0, eventsCount - 1);
			UpdateBoxerInfo(eventsList[selectedEventIndex].Boxer);
			App.InputManager.StoreSelection(eventsList[selectedEventIndex].gameObject);
			enterButtonLabelText.text = ((eventsList[selectedEventIndex].Trinket != null) ? "Unequip" : "Equip");
		}
	}

	/// <summary>
	/// Turns the relative ChangeSelection into an absolute jump by starting from 0. For example,
	/// index 3 gives Clamp(0 + 3) = 3.
	/// </summary>
	public void SetSelection(int index)
	{
		selectedEventIndex = 0;
		ChangeSelection(index);
	}

	/// <summary>
	/// Plain bars show the boxer's stats plus the bonus of the row's own equipped trinket, if any.
	/// Projected bars show the stats with currentTrinket's bonus instead. Each stat is scaled
	/// between Boxer.MIN_STAT and MAX_STAT. Reputation uses a 1–100 range and gets no bonus.
	/// </summary>
	private void UpdateBoxerInfo(Boxer boxer)
	{
		if (boxer.GetIsFemale())
		{
			maleBoxerPortrait.gameObject.SetActive(value: false);
			femaleBoxerPortrait.gameObject.SetActive(value: true);
			femaleBoxerPortrait.UpdatePortrait(boxer);
		}
		else
		{
			maleBoxerPortrait.gameObject.SetActive(value: true);
			femaleBoxerPortrait.gameObject.SetActive(value: false);
			maleBoxerPortrait.UpdatePortrait(boxer);
		}
		boxerName.text = boxer.GetFullName();
		recordWin.text = boxer.GetWins().ToString();
		recordLose.text = boxer.GetLosses().ToString();
		recordDraw.text = boxer.GetDraws().ToString();
		countOfKO.text = boxer.GetKOs().ToString();
		if (eventsList[selectedEventIndex].Trinket == null)
		{
			strengthBar.fillAmount = Mathn.ToRelative(boxer.GetStrength(), Boxer.MIN_STAT, Boxer.MAX_STAT);
			accuracyBar.fillAmount = Mathn.ToRelative(boxer.GetAccuracy(), Boxer.MIN_STAT, Boxer.MAX_STAT);
			blockingBar.fillAmount = Mathn.ToRelative(boxer.GetBlocking(), Boxer.MIN_STAT, Boxer.MAX_STAT);
			speedBar.fillAmount = Mathn.ToRelative(boxer.GetSpeed(), Boxer.MIN_STAT, Boxer.MAX_STAT);
			enduranceBar.fillAmount = Mathn.ToRelative(boxer.GetEndurance(), Boxer.MIN_STAT, Boxer.MAX_STAT);
			techniqueBar.fillAmount = Mathn.ToRelative(boxer.GetTechnique(), Boxer.MIN_STAT, Boxer.MAX_STAT);
			footworkBar.fillAmount = Mathn.ToRelative(boxer.GetFootwork(), Boxer.MIN_STAT, Boxer.MAX_STAT);
			reputationBar.fillAmount = Mathn.ToRelative(boxer.GetReputation(), 1f, 100f);
		}
		else
		{
			Trinket trinket = eventsList[selectedEventIndex].Trinket;
			strengthBar.fillAmount = Mathn.ToRelative(boxer.GetStrength() + trinket.GetStatBonus(BoxerAttributes.Strength, boxer.GetStrength()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			accuracyBar.fillAmount = Mathn.ToRelative(boxer.GetAccuracy() + trinket.GetStatBonus(BoxerAttributes.Accuracy, boxer.GetAccuracy()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			blockingBar.fillAmount = Mathn.ToRelative(boxer.GetBlocking() + trinket.GetStatBonus(BoxerAttributes.Blocking, boxer.GetBlocking()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			speedBar.fillAmount = Mathn.ToRelative(boxer.GetSpeed() + trinket.GetStatBonus(BoxerAttributes.Speed, boxer.GetSpeed()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			enduranceBar.fillAmount = Mathn.ToRelative(boxer.GetEndurance() + trinket.GetStatBonus(BoxerAttributes.Endurance, boxer.GetEndurance()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			techniqueBar.fillAmount = Mathn.ToRelative(boxer.GetTechnique() + trinket.GetStatBonus(BoxerAttributes.Technique, boxer.GetTechnique()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			footworkBar.fillAmount = Mathn.ToRelative(boxer.GetFootwork() + trinket.GetStatBonus(BoxerAttributes.Footwork, boxer.GetFootwork()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			reputationBar.fillAmount = Mathn.ToRelative(boxer.GetReputation(), 1f, 100f);
		}
		// The check compares only the boxer id, not the fight date. So when currentTrinket is on
		// this boxer for any fight, the projected bars simply copy the plain bars.
		if (currentTrinket.EquippedBoxerId == boxer.GetId())
		{
			projectedStrengthBar.fillAmount = strengthBar.fillAmount;
			projectedAccuracyBar.fillAmount = accuracyBar.fillAmount;
			projectedBlockingBar.fillAmount = blockingBar.fillAmount;
			projectedSpeedBar.fillAmount = speedBar.fillAmount;
			projectedEnduranceBar.fillAmount = enduranceBar.fillAmount;
			projectedTechniqueBar.fillAmount = techniqueBar.fillAmount;
			projectedFootworkBar.fillAmount = footworkBar.fillAmount;
			projectedReputationBar.fillAmount = reputationBar.fillAmount;
		}
		else
		{
			projectedStrengthBar.fillAmount = Mathn.ToRelative(boxer.GetStrength() + currentTrinket.GetStatBonus(BoxerAttributes.Strength, boxer.GetStrength()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			projectedAccuracyBar.fillAmount = Mathn.ToRelative(boxer.GetAccuracy() + currentTrinket.GetStatBonus(BoxerAttributes.Accuracy, boxer.GetAccuracy()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			projectedBlockingBar.fillAmount = Mathn.ToRelative(boxer.GetBlocking() + currentTrinket.GetStatBonus(BoxerAttributes.Blocking, boxer.GetBlocking()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			projectedSpeedBar.fillAmount = Mathn.ToRelative(boxer.GetSpeed() + currentTrinket.GetStatBonus(BoxerAttributes.Speed, boxer.GetSpeed()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			projectedEnduranceBar.fillAmount = Mathn.ToRelative(boxer.GetEndurance() + currentTrinket.GetStatBonus(BoxerAttributes.Endurance, boxer.GetEndurance()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			projectedTechniqueBar.fillAmount = Mathn.ToRelative(boxer.GetTechnique() + currentTrinket.GetStatBonus(BoxerAttributes.Technique, boxer.GetTechnique()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			projectedFootworkBar.fillAmount = Mathn.ToRelative(boxer.GetFootwork() + currentTrinket.GetStatBonus(BoxerAttributes.Footwork, boxer.GetFootwork()), Boxer.MIN_STAT, Boxer.MAX_STAT);
			projectedReputationBar.fillAmount = reputationBar.fillAmount;
		}
	}

	/// <summary>
	/// A row already holding currentTrinket prompts an unequip. Any other row, empty or holding a
	/// different trinket, prompts an equip.
	/// </summary>
	public void SubmitSelection(int index)
	{
		if (eventsList[index].Trinket == currentTrinket)
		{
			ShowConfirmMessage(currentTrinket, equip: false, delegate
			{
				UnequipTrinket(index);
			}, eventsList[index].Boxer);
		}
		else
		{
			ShowConfirmMessage(currentTrinket, equip: true, delegate
			{
				EquipTrinket(index);
			}, eventsList[index].Boxer);
		}
	}

	public void SubmitCurrentSelection()
	{
		SubmitSelection(selectedEventIndex);
	}

	/// <summary>
	/// Whatever trinket the row holds is removed first, so the boxer's fight ends up with only
	/// currentTrinket, equipped for that boxer and the row's date.
	/// </summary>
	public void EquipTrinket(int index)
	{
		if (eventsList[index].Trinket != null)
		{
			eventsList[index].Trinket.UnequipTrinket();
		}
		currentTrinket.EquipTrinket(eventsList[index].Boxer.GetId(), eventsList[index].Date);
		DestroyUI();
		// A rebuild is needed because each row's trinket was captured when BuildUI ran and is now
		// stale.
		BuildUI(trinketItem, controller);
		controller.UpdateTrinkets();
		isEquipMessageOpen = false;
		// Reselection is deferred. Because DestroyUI reset the index to 0, ChangeSelection(index)
		// lands back on the same row.
		controller.Controller.Scheduler(delegate
		{
			ChangeSelection(index);
		}, 0f);
	}

	/// <summary>
	/// Reached from SubmitSelection's unequip branch, where the row's trinket is currentTrinket.
	/// </summary>
	public void UnequipTrinket(int index)
	{
		eventsList[index].Trinket.UnequipTrinket();
		DestroyUI();
		BuildUI(trinketItem, controller);
		controller.UpdateTrinkets();
		isEquipMessageOpen = false;
		controller.Controller.Scheduler(delegate
		{
			ChangeSelection(index);
		}, 0f);
	}

	private void ShowConfirmMessage(Trinket trinket, bool equip, Action onConfirm, Boxer selectedBoxer)
	{
		// The flag is set before the prompt opens so arrow input is ignored while it is shown.
		// Only the equip and unequip paths clear it.
		isEquipMessageOpen = true;
		controller.ShowTrinketPromptMessage(trinket, equip, onConfirm, selectedBoxer, delegate
		{
			// This last callback puts input focus back on the highlighted row.
			App.InputManager.StoreSelection(eventsList[selectedEventIndex].gameObject);
		});
	}

	private string GetNamedTournamentInfo(LocalDate date)
	{
		// Uses the first listed tournament that occurs on the date. If none matches, the generic
		// "Named Tournament" label is returned.
		TournamentSO tournament = namedTournamentList.FirstOrDefault((TournamentSO tourn) => tourn.OccursOnDate(date));
		if (tournament == null)
		{
			return "Named Tournament";
		}
		return tournament.GetFightInfo().fightType;
	}
}
