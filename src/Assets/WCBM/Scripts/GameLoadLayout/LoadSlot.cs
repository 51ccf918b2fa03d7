/*
 * One entry in the save-load list. Setup fills the entry's title and body text from a save's
 * summary values and records its slot number. Scroll events over the entry are passed on to the
 * GameLoadLayout found in Awake, so the list keeps scrolling while the pointer rests on a slot.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace wcbm
{
	public class LoadSlot : MonoBehaviour, IScrollHandler
	{
		GameLoadLayout controller;
		[SerializeField] private TMP_Text slotText;
		[SerializeField] private TMP_Text bodyText;
		[SerializeField] private TMP_Text lastSavedText;

		private Button thisButton;

		public Button Button => thisButton;

		public byte SaveSlot { get; private set; }

		void Awake()
		{
			thisButton = GetComponent<Button>();
			// Takes the first active GameLoadLayout in the scene; OnScroll depends on it.
			controller = FindObjectOfType<GameLoadLayout>();
		}

		/// <summary>
		/// Career saves are titled with the slot number. Story saves use the slot to pick a
		/// scenario title: slots 0 and 1 share one, and values past 8 leave slotText as it was.
		/// </summary>
		public void Setup(int playTime, byte slot, GameMode gameMode, int cash, int numberOfHired, DateTime saveTime)
		{
			if (gameMode == GameMode.CareerMode)
			{
				slotText.text = LocalizationManager.RealtimeTextLocalization("Data #{slot}").Replace("{slot}", slot.ToString());
			}
			else
			{
				switch (slot)
				{
					case 0:
					case 1:
						slotText.text = LocalizationManager.RealtimeTextLocalization("Sugar: The Story");
						break;
					case 2:
						slotText.text = LocalizationManager.RealtimeTextLocalization("Scrappy Entrepreneur");
						break;
					case 3:
						slotText.text = LocalizationManager.RealtimeTextLocalization("Family Feud");
						break;
					case 4:
						slotText.text = LocalizationManager.RealtimeTextLocalization("Uppercuts and Snowglobes");
						break;
					case 5:
						slotText.text = LocalizationManager.RealtimeTextLocalization("Becoming Respectively");
						break;
					case 6:
						slotText.text = LocalizationManager.RealtimeTextLocalization("The Brockton Bomber Story");
						break;
					case 7:
						slotText.text = LocalizationManager.RealtimeTextLocalization("Tiger Lilly: The Story");
						break;
					case 8:
						slotText.text = LocalizationManager.RealtimeTextLocalization("The Man in the Arena");
						break;
				}
			}

			// Hours come from TotalHours rather than Hours, so they keep counting past a day:
			// 90061 seconds prints as 25:01:01.
			TimeSpan timespan = TimeSpan.FromSeconds(playTime);

			var sb = new System.Text.StringBuilder();
			// The two Replace calls at the end act on the whole builder, filling the placeholders
			// in the cash line.
			sb.Append(LocalizationManager.RealtimeTextLocalization("Last Saved Time:"))
				.Append(" ")
				.Append(saveTime.ToLocalTime().ToString("G")).Append("\n")
				.Append(LocalizationManager.RealtimeTextLocalization("Total Playtime")).Append(" ")
				.Append(((int)timespan.TotalHours).ToString("D2")).Append(":")
				.Append(timespan.Minutes.ToString("D2")).Append(":")
				.Append(timespan.Seconds.ToString("D2")).Append("\n")
				.Append(LocalizationManager.RealtimeTextLocalization(gameMode == GameMode.StoryMode ? "STORY MODE" : "CAREER MODE")).Append("\n")
				.Append(LocalizationManager.RealtimeTextLocalization("Cash: ${cash} - Total Boxers Hired: {numberOfHired}"))
					.Replace("{cash}", cash.ToString())
					.Replace("{numberOfHired}", numberOfHired.ToString());

			bodyText.text = sb.ToString();
			SaveSlot = slot;
		}


		public void OnScroll(PointerEventData eventData)
		{
			// Wheel up (positive y) moves the slider by -0.1 and wheel down by +0.1; a zero delta
			// does nothing.
			if (eventData.scrollDelta.y > 0.0f)
			{
				controller.ScrollSlider(-0.1f);
			}
			else if (eventData.scrollDelta.y < 0.0f)
			{
				controller.ScrollSlider(0.1f);
			}
		}
	}
}
