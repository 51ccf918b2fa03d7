/*
 * Fills one candidate panel from a Boxer: ShowBoxerInfo writes the name and the localized
 * description, hands the seven stats and the stance to SetBoxerStats, then updates and shows the
 * portrait that matches the boxer's gender while hiding the other. SetBoxerStats turns each stat
 * into a bar fill through SetBarWidth.
 */
using UnityEngine.Serialization;

namespace wcbm
{
	using UnityEngine;
	using TMPro;
	using UnityEngine.UI;
	/// <summary>
	/// Boxer Character that appears in the Boxer Candidate Panel.
	/// </summary>
    public class BoxerCandidate : MonoBehaviour
    {
	    private readonly float valueBarMaxWidth = 210f;
	    
		[FormerlySerializedAs("boxerPortrait")] [SerializeField] private BoxerPortrait maleBoxerPortrait, femaleBoxerPortrait;
	    [SerializeField] private TMP_Text nameText;
		[SerializeField] private TMP_Text descriptionText;
	    [SerializeField] private TMP_Text stanceName, stanceText;

	    [Header("Status Bars")]
		[SerializeField] private Image strengthBar;
	    [SerializeField] private Image speedBar;
	    [SerializeField] private Image accuracyBar;
	    [SerializeField] private Image techniqueBar;
	    [SerializeField] private Image enduranceBar;
		[SerializeField] private Image blockingBar;
	    [SerializeField] private Image footworkBar;
		
		[Header("Stance Icons")]
		[SerializeField] private Image stanceIcon;
	    public Sprite orthodoxSprite, southpawSprite;
	    [SerializeField] private Image storyModePortraits;

		/// <summary>
		/// Show the Boxer Information according to his Gender.
		/// </summary>
		/// <param name="boxer">The Candidate Boxer. </param>
	    public void ShowBoxerInfo(Boxer boxer)
	    {
		    // Name and surname are joined with a single space for the header text.
		    nameText.text = $"{boxer.GetName()} {boxer.GetSurName()}";
		    descriptionText.text = LocalizationManager.RealtimeTextLocalization(boxer.BoxerDescription);
		    
		    SetBoxerStats(boxer);

		    // Only the portrait matching the gender gets UpdatePortrait; the other one is just
		    // deactivated, so it still holds whatever boxer it last showed.
		    if (boxer.GetIsFemale())
		    {
			    femaleBoxerPortrait.UpdatePortrait(boxer);
			    femaleBoxerPortrait.gameObject.SetActive(true);
			    
			    maleBoxerPortrait.gameObject.SetActive(false);
		    }
		    else
		    {
				maleBoxerPortrait.UpdatePortrait(boxer);
				maleBoxerPortrait.gameObject.SetActive(true);
			    
				femaleBoxerPortrait.gameObject.SetActive(false);
		    }
	    }

	    private void SetBoxerStats(Boxer boxer)
	    {
	        SetBarWidth(strengthBar, boxer.GetStrength());
	        SetBarWidth(speedBar, boxer.GetSpeed());
	        SetBarWidth(accuracyBar, boxer.GetAccuracy());
	        SetBarWidth(techniqueBar, boxer.GetTechnique());
	        SetBarWidth(enduranceBar, boxer.GetEndurance());
	        SetBarWidth(blockingBar, boxer.GetBlocking());
	        SetBarWidth(footworkBar, boxer.GetFootwork());

	        // Any boxer that is not orthodox is shown as southpaw, with both the icon sprite and
	        // the localized stance label.
	        if (boxer.IsOrthodox())
	        {
		        stanceIcon.sprite = orthodoxSprite;
		        stanceName.text = EasyLocalizationManager.GetLocalizedString("Orthodox");
	        }
	        else
	        {
		        stanceIcon.sprite = southpawSprite;
		        stanceName.text = EasyLocalizationManager.GetLocalizedString("Southpaw");
	        }
	    }

	    /// <summary>
	    /// The bar fill is the stat as a fraction of Boxer.MAX_STAT, so a stat equal to half of
	    /// MAX_STAT gives a fillAmount of 0.5.
	    /// </summary>
	    private void SetBarWidth(Image img, float val) => img.fillAmount = val / Boxer.MAX_STAT;
    }
}
