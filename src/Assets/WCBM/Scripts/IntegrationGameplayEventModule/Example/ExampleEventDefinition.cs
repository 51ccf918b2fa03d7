using UnityEngine;

namespace IntegrationGameplayEventModule.ExampleEventDefinitions {
	/// <summary>
	/// Ignores customData and only logs its SKU and exampleConfigBool.
	/// </summary>
	public class ExampleEventDefinition : IntegrationEventDefinition {

		public bool exampleConfigBool;
		
		/// <summary>
		/// Logs the SKU and the configured flag whenever the event is triggered
		/// by a Muxy or Twitch callback.
		/// </summary>
		public override void TriggerEvent(object customData) {
			Debug.Log("Inside triggered event of SKU " + muxySku +  " with bool " + exampleConfigBool);
		}
	}
}
