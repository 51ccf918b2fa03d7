/*
 * Models a trinket that raises up to two boxer attributes by a fraction of their current value,
 * and saves its rarity, text, icon index, equip state and use count to JSON. The static generators
 * roll a main attribute and value from the rarity's range and look up name, description and icon.
 * For two-attribute rarities they then roll a distinct secondary and swap the two so the larger
 * value is main. GetStatBonus turns those fractions into a bonus, and UseTrinket and ShouldDestroy
 * count uses against the game's maximum.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace wcbm
{
	[System.Serializable]
	public class Trinket
	{
		[JsonProperty] private TrinketRarity m_rarity = TrinketRarity.Common;
		[JsonProperty] private BoxerAttributes m_mainAttribute = BoxerAttributes.None;
		/// <summary>
		/// Attribute values are fractions applied to the current stat, not flat points; None with
		/// value 0 marks an empty slot.
		/// </summary>
		[JsonProperty] private float m_mainAttributeValue = 0;

		[JsonProperty] private BoxerAttributes m_secondaryAttribute = BoxerAttributes.None;
		[JsonProperty] private float m_secondaryAttributeValue = 0;
		[JsonProperty] private string m_name;
		[JsonProperty] private string m_description;
		[JsonProperty] private int m_iconIndex = 0;
		[JsonProperty] private LocalDate m_equippedDate;
		[JsonProperty] private bool m_cameFromEvent;
		[JsonProperty] private int m_uses = 0;
		/// <summary>
		/// -1 means not equipped; EquipTrinket and UnequipTrinket always set this together with
		/// m_equippedDate.
		/// </summary>
		[JsonProperty] private int m_equippedBoxerId = -1;

		public bool wasPresented = false;

		public TrinketRarity Rarity 
		{
			get => m_rarity;
			protected set => m_rarity = value;
		}

		public BoxerAttributes MainAttribute
		{
			get => m_mainAttribute;
			protected set => m_mainAttribute = value;
		}
		
		public float MainAttributeValue
		{
			get => m_mainAttributeValue;
			protected set => m_mainAttributeValue = value;
		}
		public BoxerAttributes SecondaryAttribute
		{
			get => m_secondaryAttribute;
			protected set => m_secondaryAttribute = value;
		}
		
		public float SecondaryAttributeValue
		{
			get => m_secondaryAttributeValue;
			protected set => m_secondaryAttributeValue = value;
		}

		public string Name
		{
			get => m_name;
			protected set => m_name = value;
		}

		public string Description
		{
			get => m_description;
			protected set => m_description = value;
		}

		/// <summary>
		/// Excluded from JSON; only Index is saved, so a deserialized trinket has no Icon set.
		/// </summary>
		[JsonIgnore] public Sprite Icon { get; protected set; }

		public int Index
		{
			get => m_iconIndex;
			protected set => m_iconIndex = value;
		}

		public int EquippedBoxerId
		{
			get => m_equippedBoxerId;
			protected set => m_equippedBoxerId = value;
		}

		public LocalDate EquippedDate
		{
			get => m_equippedDate;
			set => m_equippedDate = value;
		}

		public bool CameFromEvent
		{
			get => m_cameFromEvent;
			set => m_cameFromEvent = value;
		}

		public int TimesUsed
		{
			get => m_uses;
			set => m_uses = value;
		}

		protected Trinket() { }

		/// <summary>
		/// Returns the current value times the matching attribute's fraction, rounded to two
		/// decimals, or 0 if neither attribute matches; e.g. current 40 on a main value of 0.2
		/// gives 40 × 0.2 × 100 = 800, divided by 100 = 8.
		/// </summary>
		public float GetStatBonus(BoxerAttributes statType, float currentStatValue)
		{
			// While AnEerieFeeling event data exists, each matching fraction gains 0.25, so the
			// example above becomes 40 × 0.45 = 18.
			if (GameData.GetEventData("AnEerieFeeling") != null)
			{
				return
					Mathf.Round(
						statType == MainAttribute
							? currentStatValue * (MainAttributeValue + 0.25f) * 100
							: statType == SecondaryAttribute
								? currentStatValue * (SecondaryAttributeValue + 0.25f) * 100
								: 00
						) / 100;
			}

			return
				Mathf.Round(
					statType == MainAttribute
						? currentStatValue * MainAttributeValue * 100
						: statType == SecondaryAttribute
							? currentStatValue * SecondaryAttributeValue * 100
							: 00
				) / 100;
		}
		
		/// <summary>
		/// The integer Random.Range excludes its upper bound, so the +1 lets maxRarity itself be
		/// drawn; the result is null when no text is found.
		/// </summary>
		public static Trinket Generate(TrinketRarity maxRarity = TrinketRarity.Masterwork) => GenerateFromRarity((TrinketRarity) Random.Range(0, (int) maxRarity + 1));
		
		/// <summary>
		/// Follows the same steps as GenerateFromRarity, but the text lookup uses the given name;
		/// returns null when nothing matches.
		/// </summary>
		public static Trinket DevPanel_GenerateTrinket(string trinketName, TrinketRarity rarity)
		{
			Debug.Log("Trinket: Generating " + trinketName + " with Rarity " + rarity);
			
			var range = GetAttributeRange(rarity);

			// Attribute draws run from 1 to the enum member count minus one, so the value 0 is
			// never drawn.
			var trinket = new Trinket
			{
				Rarity = rarity,
				MainAttribute = (BoxerAttributes) Random.Range(1, System.Enum.GetValues(typeof(BoxerAttributes)).Length),
				MainAttributeValue = Random.Range(range.Min, range.Max),
			};

			if (TrinketTextSO.DevPanel_TryGetText(trinket.Rarity, trinket.MainAttribute, trinketName, out var trinketText, out var trinketIcon, out var iconIndex))
			{
				trinket.Name = trinketName;
				trinket.Description = trinketText;
				trinket.Icon = trinketIcon;
				trinket.Index = iconIndex;
			}
			else return null;
			
			if (GetNumberOfAttributes(rarity) > 1)
			{
				do
				{
					trinket.SecondaryAttribute = (BoxerAttributes) Random.Range(1, System.Enum.GetValues(typeof(BoxerAttributes)).Length);
				} while (trinket.MainAttribute == trinket.SecondaryAttribute);

				trinket.SecondaryAttributeValue = Random.Range(range.Min, range.Max);
			}
			
			// If the secondary attribute is bigger than the main, swap them
			if (trinket.SecondaryAttributeValue > trinket.MainAttributeValue)
			{
				(trinket.MainAttribute, trinket.SecondaryAttribute) = (trinket.SecondaryAttribute, trinket.MainAttribute);
				(trinket.MainAttributeValue, trinket.SecondaryAttributeValue) = (trinket.SecondaryAttributeValue, trinket.MainAttributeValue);
			}

			var maxRarity = GameData.GetEventData("HighestGeneratedTrinketRarity");
			if (maxRarity != null && rarity > (TrinketRarity) maxRarity)
				GameData.SetEventData("HighestGeneratedTrinketRarity", rarity);

			return trinket;
		}

		/// <summary>
		/// After the regular roll, marks the origin and overwrites a Common trinket's main value
		/// with a flat 0.1; the secondary stays as rolled.
		/// </summary>
		public static Trinket GenerateFromRarity(TrinketRarity rarity, bool cameFromEvent)
		{
			var trinket = GenerateFromRarity(rarity);
			trinket.CameFromEvent = cameFromEvent;
			if (trinket.Rarity == TrinketRarity.Common)
			{
				trinket.MainAttributeValue = 0.1f;
			}
			return trinket;
		}
		
		public static Trinket GenerateFromRarity(TrinketRarity rarity)
		{
			var range = GetAttributeRange(rarity);

			var trinket = new Trinket
			{
				Rarity = rarity,
				MainAttribute = (BoxerAttributes) Random.Range(1, System.Enum.GetValues(typeof(BoxerAttributes)).Length),
				MainAttributeValue = Random.Range(range.Min, range.Max),
				CameFromEvent = false
			};

			// The lookup runs before any secondary attribute is rolled, so it sees only rarity and
			// main attribute.
			if (TrinketTextSO.TryGetText(trinket, out var trinketName, out var trinketText, out var trinketIcon, out var iconIndex))
			{
				trinket.Name = trinketName;
				trinket.Description = trinketText;
				trinket.Icon = trinketIcon;
				trinket.Index = iconIndex;
			}
			else return null;
			
			// Single-attribute rarities keep a secondary value of 0, below every range minimum, so
			// the swap below never fires for them.
			if (GetNumberOfAttributes(rarity) > 1)
			{
				// Rerolls until the secondary differs from the main attribute.
				do
				{
					trinket.SecondaryAttribute = (BoxerAttributes) Random.Range(1, System.Enum.GetValues(typeof(BoxerAttributes)).Length);
				} while (trinket.MainAttribute == trinket.SecondaryAttribute);

				trinket.SecondaryAttributeValue = Random.Range(range.Min, range.Max);
			}
			
			// If the secondary attribute is bigger than the main, swap them
			if (trinket.SecondaryAttributeValue > trinket.MainAttributeValue)
			{
				(trinket.MainAttribute, trinket.SecondaryAttribute) = (trinket.SecondaryAttribute, trinket.MainAttribute);
				(trinket.MainAttributeValue, trinket.SecondaryAttributeValue) = (trinket.SecondaryAttributeValue, trinket.MainAttributeValue);
			}

			// The record is raised only when the key already holds a value and this rarity is
			// higher; it is never created here.
			var maxRarity = GameData.GetEventData("HighestGeneratedTrinketRarity");
			if (maxRarity != null && rarity > (TrinketRarity) maxRarity)
				GameData.SetEventData("HighestGeneratedTrinketRarity", rarity);

			return trinket;
		}

		/// <summary>
		/// Odd rarity values give two attributes: value 1 gives 1 + (1 &amp; 1) = 2, value 2 gives
		/// 1 + 0 = 1.
		/// </summary>
		public static int GetNumberOfAttributes(TrinketRarity rarity) => 1 + ((int) rarity & 1);

		public static FloatRange GetAttributeRange(TrinketRarity rarity) =>
			rarity switch
			{
				TrinketRarity.Common => new FloatRange(0.125f, 0.25f),
				TrinketRarity.Refined => new FloatRange(0.125f, 0.25f),
				TrinketRarity.Superior => new FloatRange(0.5f, 0.75f),
				TrinketRarity.Masterwork => new FloatRange(0.375f, 0.5f),
				_ => throw new System.ArgumentOutOfRangeException(nameof(rarity)),
			};

		public void EquipTrinket(int boxerId, LocalDate equippedDate)
		{
			m_equippedBoxerId = boxerId;
			m_equippedDate = equippedDate;
		}

		public void UnequipTrinket()
		{
			m_equippedBoxerId = -1;
			m_equippedDate = null;
		}

		public void UseTrinket()
		{
			TimesUsed += 1;
			Debug.Log($"[Trinket] Name: {Name}, TimesUsed: {TimesUsed}/{App.GameManager.TRINKET_MAX_USES}");
		}

		/// <summary>
		/// Returns true once TimesUsed reaches TRINKET_MAX_USES, unequipping first only if the text
		/// lookup still succeeds; below the limit nothing changes.
		/// </summary>
		public bool ShouldDestroy()
		{
			if (TimesUsed >= App.GameManager.TRINKET_MAX_USES)
			{
				if (TrinketTextSO.TryGetText(this, out _, out _, out _, out _))
				{
					UnequipTrinket();
				}

				return true;
			}

			return false;
		}
	}
}
