namespace IntegrationGameplayEventModule {
	/// <summary>
	/// Class that encapsulates Twitch callback data.
	/// </summary>
	public class SampleTwitchLibApiData {
		/// <summary>
		/// twitchEventName is compared against fixed event names in EventMediator.
		/// </summary>
		public string twitchEventName;
		public string redeemerUsername;
	}
}
