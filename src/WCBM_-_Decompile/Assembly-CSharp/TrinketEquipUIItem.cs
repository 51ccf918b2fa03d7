/*
 * Fills one row of the trinket equip list with a boxer's name, the fight date, the fight type and
 * any equipped trinket. The row keeps its boxer, date and trinket for its owner to read. Clicks
 * and pointer hover report the row's assigned index back through callbacks supplied in Setup.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace wcbm;

public class TrinketEquipUIItem : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler
{
	[Header("INFO RELATED")]
	[SerializeField]
	private TMP_Text boxerName;

	[SerializeField]
	private TMP_Text dateOfFight;

	[SerializeField]
	private TMP_Text fightType;

	[SerializeField]
	private Image trinketIcon;

	[SerializeField]
	private TMP_Text trinketName;

	private int assignedIndex;

	private LocalDate date;

	private Boxer boxer;

	private Trinket trinket;

	private Action<int> onSelectAction;

	public Boxer Boxer => boxer;

	public Trinket Trinket => trinket;

	public LocalDate Date => date;

	public void Setup(Boxer boxer, LocalDate dateOfFight, string fightType, Trinket trinket, int assignedIndex, Action<int> onClick, Action<int> onSelectAction)
	{
		this.boxer = boxer;
		boxerName.text = boxer.GetFullName();
		date = dateOfFight;
		// Formats as a three-letter month, two-digit day and four-digit year using fixed en-US
		// names regardless of the player's culture, then upper-cases the result.
		this.dateOfFight.text = dateOfFight.ToDateTime().ToString("MMM dd, yyyy", CultureInfo.GetCultureInfo("en-US")).ToUpper();
		this.fightType.text = fightType;
		this.trinket = trinket;
		// Resets to an empty icon and "None" first, so a row with no trinket, or one with no text
		// entry, shows nothing stale.
		trinketIcon.sprite = null;
		trinketName.text = "None";
		trinketIcon.gameObject.SetActive(value: false);
		if (trinket != null && TrinketTextSO.TryGetText(trinket, out var name, out var description, out var icon, out var cost))
		{
			trinketIcon.sprite = icon;
			trinketName.text = name;
			trinketIcon.gameObject.SetActive(value: true);
		}
		this.assignedIndex = assignedIndex;
		GetComponent<Button>().onClick.AddListener(delegate
		{
			// Reads the assignedIndex field when clicked, not a value captured at Setup.
			onClick(this.assignedIndex);
		});
		this.onSelectAction = onSelectAction;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Hover reports the index too, so the owner can move its highlight to this row.
		onSelectAction(assignedIndex);
	}
}
