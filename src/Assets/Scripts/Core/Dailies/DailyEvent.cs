namespace wcbm
{
    /// <summary>
    /// A daily event with a reputation threshold, one required choice and an optional second one.
    /// Identifier is the key for all of its saved data in GameData.
    /// </summary>
    public class DailyEvent
    {
        public readonly int Reputation;
        public readonly string Identifier;

        public readonly string Name;

        public readonly string Description;

        public readonly DailyEventChoice ChoiceA;

        public readonly DailyEventChoice? ChoiceB;

        public readonly string Requirements;

        public DailyEvent(int reputation, string identifier, string name, string description, DailyEventChoice choiceA,
            DailyEventChoice? choiceB = null, string requirements = "")
        {
            Reputation = reputation;
            Identifier = identifier;
            Name = name;
            // Only Description is localized at construction. Name and Requirements are stored
            // exactly as given.
            Description = LocalizationManager.RealtimeTextLocalization(description);
            ChoiceA = choiceA;
            ChoiceB = choiceB;
            Requirements = requirements;
        }

        /// <summary>
        /// Resets this daily event's saved data when a day has passed
        /// </summary>
        /// <param name="elapsedDays">The amount of days that have passed since the last daily event execution</param>
        public virtual void OnDailyReset(int elapsedDays)
        {
            // elapsedDays is not used here, so any number of elapsed days clears the saved data.
            ResetSavedData();
        }

        /// <summary>
        /// Returns whether or not this daily event's requirements are met by the given reputation
        /// </summary>
        public virtual bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            // A threshold equal to the reputation passes. For example, Reputation 10 passes at
            // 10.0 and fails at 9.5 unless forcePlay is set.
            if (reputation >= Reputation)
                return true;
            if (forcePlay)
                return true;
            return false;
        }

        /// <summary>
        /// Used to check whether this daily event is still active.
        /// Override this method to add various checks
        /// </summary>
        public virtual bool IsActive()
        {
            // The event counts as active only while saved data exists under Identifier.
            // IsNotActive repeats the check, so overriding one does not change the other.
            return GameData.GetEventData(Identifier) != null;
        }

        public virtual bool IsNotActive()
        {
            return GameData.GetEventData(Identifier) == null;
        }

        /// <summary>
        /// Returns the event's saved data.
        /// Always Cast before you use the returned data
        /// </summary>
        public virtual object GetEventData()
        {
            return GameData.GetEventData(Identifier);
        }

        public virtual T GetEventData<T>()
        {
            return GameData.GetEventData<T>(Identifier);
        }

        /// <summary>
        /// Sets the data of this daily event
        /// </summary>
        public virtual void SetSavedData(object data)
        {
            GameData.SetEventData(Identifier, data);
        }

        public virtual void ResetSavedData()
        {
            GameData.ResetEventData(Identifier);
        }
    }

    /// <summary>
    /// For default(DailyEventChoice), OnSelected and OnSelectedText are null.
    /// </summary>
    public readonly struct DailyEventChoice
    {
        /// <summary>
        /// The text of the choice
        /// </summary>
        public readonly string Text;

        /// <summary>
        /// list of strings that may exist if onSelected has random outcomes.
        /// Use this when localizing the daily event results to have access to all possible outcomes of a daily event
        /// </summary>
        public readonly string[] OnSelectedText;

        /// <summary>
        /// The function that determines what happens when this choice is selected
        /// </summary>
        private readonly OnSelectedFunction OnSelected;

        public DailyEventChoice(string text, OnSelectedFunction onSelected, params string[] onSelectedText)
        {
            Text = LocalizationManager.RealtimeTextLocalization(text);
            OnSelected = onSelected;
            OnSelectedText = onSelectedText;
            // Localization writes into the array in place. If the caller passes an explicit array,
            // that caller's array is changed too. With no texts, params gives an empty array and
            // the loop is skipped.
            for (int i = 0; i < OnSelectedText.Length; i++)
            {
                OnSelectedText[i] = LocalizationManager.RealtimeTextLocalization(OnSelectedText[i]);
            }
        }

        /// <summary>
        /// Returns null when no function was given.
        /// </summary>
        public string InvokeOnSelected() => OnSelected?.Invoke(OnSelectedText);

        public delegate string OnSelectedFunction(string[] possibleOutcomesTexts);
    }
}
