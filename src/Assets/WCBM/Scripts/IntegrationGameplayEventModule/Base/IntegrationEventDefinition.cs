using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace IntegrationGameplayEventModule {
	/// <summary>
	/// Base class for configurable events. 
	/// Inherit from it for custom events and override TriggerEvent.
	/// </summary>
	public class IntegrationEventDefinition : MonoBehaviour{

		#region String Configurable vars to register for an event. Will be used to register incoming API callbacks into the custom event.
		/// <summary>
		/// Add/Configure your Unique SKU here.
		/// This will trigger any related actions in the game for that specific item and you can pass custom event values for more actions.
		///
		/// For Muxy - Make sure to set up your event rewards in the rewards manager tab with the unique SKU (Stock Keeping Unit).
		/// </summary>
		public string muxySku;
	
		/// <summary>
		/// ONLY FOR TWITCH LIB CALLBACK - IF using TwitchLibAPI IRC Connection.
		/// Add/Configure your Twitch Event name here.
		/// This will trigger any related actions in the game for that specific action
		/// 
		/// For Twitch - Make sure Twitch Channel Event Name is set to exactly Event Names set here. Otherwise the Events won't activate/
		/// </summary>
		public string twitchEventName;
	
		/// <summary>
		/// For events triggered by a Chat command.
		/// Make sure chatCommand is set to the command you want to listen for.
		/// </summary>
		public string chatCommand;
		#endregion

		/// <summary>
		/// Virtual function to be implemented by different integration event definitions.
		///
		/// This function is called whenever a triggering action from Muxy or Twitch are called for
		/// the provided string commands/SKUs for each event definition.
		/// </summary>
		/// <param name="customData">If the implementation extends the TwitchEventData then the data will be passed through as custom event data</param>
		public virtual void TriggerEvent(object customData) {
			
		}
	}
}
