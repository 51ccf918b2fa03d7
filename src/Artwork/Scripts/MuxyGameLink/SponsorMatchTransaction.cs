using UnityEngine;

/// <summary>
/// The sponsor banner of a match bought by a viewer through Muxy: when the viewer's profile picture address
/// arrives on the datastream, the banner keeps it and shows.
/// </summary>
public class SponsorMatchTransaction : MonoBehaviour
{
    private string sponsorImageURL;

    public void receiveImageURL(string imageURL)
    {
        sponsorImageURL = imageURL;
        Debug.Log("Match sponsored by viewer: " + sponsorImageURL);
        gameObject.SetActive(true);
    }
}
