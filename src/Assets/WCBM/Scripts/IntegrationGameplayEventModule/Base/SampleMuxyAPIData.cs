namespace IntegrationGameplayEventModule {
	/// <summary>
	/// Class that encapsulates callback data from the Muxy Gamelink Scripts.
	/// </summary>
	public class SampleMuxyApiData {
		/// <summary>
		/// sku selects the event definition; the redeemer fields are only forwarded for some SKUs.
		/// </summary>
		public string sku;
		public string redeemerUsername;
		public string redeemerID;
	}
}
