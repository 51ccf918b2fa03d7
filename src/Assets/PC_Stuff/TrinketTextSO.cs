using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace wcbm
{
	[CreateAssetMenu(fileName = "Trinket Text", menuName = "ScriptableObjects/TrinketText")]
	public class TrinketTextSO : ScriptableObject
	{
		public string trinketName;
		[TextArea] public string description;
		public TrinketRarity rarity;
		public BoxerAttributes attribute;
		[SerializeField] private Sprite icon;

		public Sprite Icon => icon;

		private static TrinketTextSO[] trinketTexts = new TrinketTextSO[0];

		public static void Init()
		{
			trinketTexts = Resources.LoadAll<TrinketTextSO>("Trinkets");
		}

		public static TrinketTextSO GetTrinketText(int index)
		{
			return trinketTexts[index];
		}

		/// <summary>
		/// The localized name and description and the icon of a trinket, and its text's place in the list.
		/// A trinket that has no name yet (just generated) gets one of the texts for its rarity and main stat.
		/// </summary>
		public static bool TryGetText(Trinket trinket, out string name, out string text, out Sprite icon, out int index)
		{
			index = -1;
			if (trinket != null)
			{
				if (trinket.Name == null)
				{
					List<int> matching = Enumerable.Range(0, trinketTexts.Length)
						.Where(i => trinketTexts[i].rarity == trinket.Rarity && trinketTexts[i].attribute == trinket.MainAttribute)
						.ToList();
					if (matching.Count > 0)
					{
						index = matching[Random.Range(0, matching.Count)];
					}
				}
				else if (trinket.Index >= 0 && trinket.Index < trinketTexts.Length)
				{
					index = trinket.Index;
				}
			}

			return GetText(index, out name, out text, out icon);
		}

		/// <summary>
		/// The text of the trinket with the given name, for the developer panel's trinket maker.
		/// </summary>
		public static bool DevPanel_TryGetText(TrinketRarity trinketRarity, BoxerAttributes mainAttribute, string name, out string text, out Sprite icon, out int index)
		{
			index = System.Array.FindIndex(trinketTexts, t => string.Equals(t.trinketName, name, System.StringComparison.OrdinalIgnoreCase));
			return GetText(index, out _, out text, out icon);
		}

		private static bool GetText(int index, out string name, out string text, out Sprite icon)
		{
			if (index < 0)
			{
				name = null;
				text = null;
				icon = null;
				return false;
			}

			TrinketTextSO trinketText = trinketTexts[index];
			name = LocalizationManager.RealtimeTextLocalization(trinketText.trinketName);
			text = LocalizationManager.RealtimeTextLocalization(trinketText.description);
			icon = trinketText.Icon;
			return true;
		}
	}
}
