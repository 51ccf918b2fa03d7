using System.Collections.Generic;
using UnityEngine;
using IntegrationGameplayEventModule.ExampleEventDefinitions;
using wcbm;

namespace IntegrationGameplayEventModule
{
    /// <summary>
    /// Routes Muxy rewards, Muxy poll results, Twitch redeems and chat commands to the matching
    /// IntegrationEventDefinition.
    /// </summary>
    public class EventMediator : MonoBehaviour
    {
        /// <summary>
        /// List of all event definitions added to the game
        /// For both Twitch and Muxy.
        /// </summary>
        public List<IntegrationEventDefinition> eventDefinitions;

        /// <summary>
        /// Making this a singleton so it can be called from anywhere
        /// </summary>
        public static EventMediator instance { get; private set; }

        /// <summary>
        /// Survives scene loads. A duplicate destroys its whole GameObject, so nothing else should
        /// share that object.
        /// </summary>
        private void Awake() {
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(gameObject);
                Debug.Log("Initialized Event Mediator");
            } else {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Receives a Muxy API callback and searches for any event definitions with a matching SKU configured in Muxy.
        /// If a match is found, the event gets triggered.
        /// </summary>
        /// <param name="muxyData">Incoming callback data from Muxy Gamelink</param>
        public void ReceiveMuxyEventData(SampleMuxyApiData muxyData) {
            Debug.Log("Received Muxy Reward: " + muxyData.sku);
            //Validates if there is any matching SKU for the event definition assets
            //in the current scene.
            IntegrationEventDefinition eventDefinition = eventDefinitions.Find(
                def => def.muxySku.Equals(muxyData.sku));
            // Find uses the first definition whose muxySku matches. Every definition needs a
            // non-null muxySku, or Equals throws.
            if (eventDefinition != null) {
                object customData = null;
                // These events need to know who redeemed them
                if (muxyData.sku == "sponsor-match" || muxyData.sku == "issue-challenge") {
                    customData = new TwitchEventData{userName = muxyData.redeemerUsername, userId = muxyData.redeemerID};
                }
                eventDefinition.TriggerEvent(customData);
                EventsUI.instance.UpdateEventsLog(eventDefinition.name, "MUXY");
                EventsUI.instance.UpdateEventDetails(eventDefinition.name, eventDefinition.muxySku, "MUXY");
            }
        }

        /// <summary>
        /// Receives a Muxy poll callback and searches for any event definitions with a matching SKU configured in Muxy.
        /// If a match is found, the event gets triggered.
        /// </summary>
        /// <param name="muxyData">Incoming callback data from Muxy Gamelink</param>
        /// <param name="choice">Index of the winning poll choice</param>
        public void ReceiveMuxyPollData(SampleMuxyApiData muxyData,int choice)
        {
            Debug.Log("Received Muxy Reward: " + muxyData.sku);
            //Validates if there is any matching SKU for the event definition assets
            //in the current scene.
            IntegrationEventDefinition eventDefinition = eventDefinitions.Find(
                def => def.muxySku.Equals(muxyData.sku)
            );
            if (eventDefinition != null) { 
                object customData = null;
                // Poll events receive the winning choice
                if (muxyData.sku == "vote-tactic" || muxyData.sku == "random-event") {
                    customData = new TwitchEventData{choiceIndex = choice};
                }
                eventDefinition.TriggerEvent(customData);
                EventsUI.instance.UpdateEventsLog(eventDefinition.name, "MUXY");
                EventsUI.instance.UpdateEventDetails(eventDefinition.name, eventDefinition.muxySku, "MUXY");
            }

        }

        /// <summary>
        /// Receives a Twitch redeem callback and searches for any event definitions with a matching name configured in Twitch.
        /// If a match is found, the event gets triggered.
        /// </summary>
        /// <param name="twitchApiData">Event name obtained from Twitch Subscription callback</param>
        public void ReceiveTwitchLibEventData(SampleTwitchLibApiData twitchApiData, int rand) {
            Debug.Log("Received Twitch CP Reward: " + twitchApiData.twitchEventName);
            // Only this redeem name is handled, and other names are just logged. It books an
            // exhibition fight for the first owned boxer with no fight today.
            if (twitchApiData.twitchEventName == "Play As Opponent") {
                try {
                    LocalDate currentDate = GameData.GetCurrentDate();
                    foreach(Boxer boxer in GameData.GetOwnedBoxers()) {
                        if(!boxer.IsScheduledForFight(currentDate)) {
                            Debug.Log("Fight Booked via Twitch");
                            // The date adds rand to the day number only and keeps the month and
                            // year unchanged.
                            GameData.AddCalendarEvent(new CalendarEvent(new LocalDate(currentDate.Day + rand, currentDate.Month, currentDate.Year), CalendarEventType.FightEvent, new Fight(FightType.Exhibition, boxer.GetId(), false)));
                            // The schedule is recorded against today, not against the booked fight
                            // date.
                            boxer.AddScheduleForFight(currentDate);

                            //Re-assign workout if player has done them before and returns a valid workout (not null)
                            int trainingDayIndex = rand;
                            // rand also indexes the 7-day training schedule. At 7 or more the loop
                            // ends before workouts change or the game saves.
                            if (trainingDayIndex >= 7) break;
                            var workouts = boxer.GetScheduledTrainings();
                            if(workouts != null) {
                                workouts[trainingDayIndex].workout = WorkoutType.FightDay;
                            }
                            boxer.SetTrainingsSchedule(workouts);

                            //Saves time in career mode by saving when a fight has been scheduled, only save
                            //if in career mode so player doesn't potentially cheese SM by booking fights and resetting til the fight.
                            if (GameData.GetGameMode() == GameMode.StoryMode) break;
                            GameData.Save();
                            break;
                        } else {
                            Debug.Log("Is Booked");
                        }
                    }
                } catch (System.Exception e) {
                    Debug.Log(e.Message);
                }
            }
        }

        /// <summary>
        /// Receives a chat command and searches for any event definitions with a matching chat command.
        /// If a match is found, the event gets triggered without custom data.
        /// </summary>
        /// <param name="chatCommand">Command that triggered the event</param>
        /// <param name="username">Username that triggered the event</param>
        public void ReceiveChatCommandData(string chatCommand, string username) {
            // The command must match exactly, and every definition needs a non-null chatCommand.
            // The username is not passed to TriggerEvent.
            IntegrationEventDefinition eventDefinition = eventDefinitions.Find(
                def => def.chatCommand.Equals(chatCommand)
            );
            if (eventDefinition != null) {
                TwitchEventData twitchEventData = null;
                eventDefinition.TriggerEvent(twitchEventData);
            }
        }
    }
}
