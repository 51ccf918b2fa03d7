/*
 * Holds the game's saved data types: the boxer appearance slots, calendar events and fights, the
 * facilities, the staff and their effects on a boxer, and a fixed-length calendar date. Doctor and
 * Therapist effects read the game mode, the hired staff member and the facility's pointGain from
 * GameData, then change the boxer's energy, stress or next-fight modifier. Secretary must set its
 * pronoun fields before GetDialogue fills the placeholders in a localized line. LocalDate keeps
 * only a day count and derives every calendar component from it, so comparisons, equality and
 * arithmetic all reduce to integer operations on that count.
 */
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;

namespace wcbm
{
    /** \brief 
     *  Game values and info
     */

    #region DataRelated

    public class TrainingDays
    {
        /// <summary>
        /// The attribute this counter belongs to; it is set once here, and Reset keeps it.
        /// </summary>
        public BoxerAttributes attribute;
        /// <summary>
        /// Both counters start at zero and Reset sets them back to zero; nothing in this class
        /// increments them.
        /// </summary>
        public int days;
        public int timesReduced;

        public TrainingDays(BoxerAttributes attribute)
        {
            this.attribute = attribute;
            days = 0;
            timesReduced = 0;
        }

        /// <summary>
        /// Clears the counters but keeps the attribute, so the same instance can be reused for a
        /// new training period.
        /// </summary>
        public void Reset()
        {
            days = 0;
            timesReduced = 0;
        }
    }

    [Serializable]
    public class BoxerCustomization
    {
        public BoxerCustomizationPart body;
        public BoxerCustomizationPart head;
        public BoxerCustomizationPart ears;
        public BoxerCustomizationPart nose;
        public BoxerCustomizationPart mouth;
        public BoxerCustomizationPart eyes;
        public BoxerCustomizationPart hair;
        public BoxerCustomizationPart eyebrows;
        public BoxerCustomizationPart facialHair;
        public BoxerCustomizationPart sportsbra;
        public BoxerCustomizationPart faceMark;
        public BoxerCustomizationPart tattooFace;
        public BoxerCustomizationPart earrings;
        public BoxerCustomizationPart scarTorso;
        public BoxerCustomizationPart scarRightArm;
        public BoxerCustomizationPart scarLeftArm;
        public BoxerCustomizationPart tattooTorso;
        public BoxerCustomizationPart tattooArm;
        public BoxerCustomizationPart bandagesArm;
        public BoxerCustomizationPart bandagesLeg;
        public BoxerCustomizationPart boots;
        public BoxerCustomizationPart coat;
        public BoxerCustomizationPart gloves;
        public BoxerCustomizationPart necklace;
        public BoxerCustomizationPart trunks;
        public BoxerCustomizationPart tattooLegs;

        public BoxerCustomizationPart coatDesign;
        public BoxerCustomizationPart glovesSecondary;
        public BoxerCustomizationPart trunksSecondary;
        public BoxerCustomizationPart trunksTertiary;
        public BoxerCustomizationPart bootsDesign;
        /// <summary>
        /// Holds the same objects as the named fields below, so it can be iterated over in place of
        /// them. Assigning a new instance to a named field later leaves this array pointing at the
        /// old object.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public BoxerCustomizationPart[] parts;

        public BoxerCustomization()
        {
            // Each assignment inside the initializer sets the named field and also yields that
            // same object as the array element, so array order follows the order written here.
            // Face parts and scars take their colour from Body through colorDependency. The
            // design, secondary and tertiary slots name their base clothing item through
            // partDependency.
            parts = new BoxerCustomizationPart[]
            {
                body = new (BoxerPart.Body),
                head = new (BoxerPart.Head)
                {
                    colorDependency = BoxerPart.Body
                },
                ears = new (BoxerPart.Ears)
                {
                    colorDependency = BoxerPart.Body
                },
                nose = new (BoxerPart.Nose)
                {
                    colorDependency = BoxerPart.Body
                },
                mouth = new (BoxerPart.Mouth)
                {
                    colorDependency = BoxerPart.Body
                },
                eyes = new (BoxerPart.Eyes),
                hair = new (BoxerPart.Hair),
                eyebrows = new (BoxerPart.Eyebrows),
                facialHair = new (BoxerPart.FacialHair),
                sportsbra = new (BoxerPart.Sportsbra),
                faceMark = new (BoxerPart.FaceMark)
                {
                    colorDependency = BoxerPart.Body
                },
                tattooFace = new (BoxerPart.TattooFace),
                earrings = new (BoxerPart.Earrings),
                scarTorso = new (BoxerPart.ScarTorso)
                {
                    colorDependency = BoxerPart.Body
                },
                scarRightArm = new (BoxerPart.ScarRightArm)
                {
                    colorDependency = BoxerPart.Body
                },
                scarLeftArm = new (BoxerPart.ScarLeftArm)
                {
                    colorDependency = BoxerPart.Body
                },
                tattooTorso = new (BoxerPart.TattooTorso),
                tattooArm = new (BoxerPart.TattooArm),
                bandagesArm = new (BoxerPart.BandagesArm),
                bandagesLeg = new (BoxerPart.BandagesLeg),
                boots = new (BoxerPart.Boots),
                coat = new (BoxerPart.Coat),
                gloves = new (BoxerPart.Gloves),
                necklace = new (BoxerPart.Necklace),
                trunks = new (BoxerPart.Trunks),
                tattooLegs = new (BoxerPart.TattooLegs),
                coatDesign = new (BoxerPart.CoatDesign) { partDependency = BoxerPart.Coat},
                glovesSecondary = new (BoxerPart.GlovesSecondary) { partDependency = BoxerPart.Gloves},
                trunksSecondary = new (BoxerPart.TrunksSecondary) { partDependency = BoxerPart.Trunks},
                trunksTertiary = new (BoxerPart.TrunksTertiary) { partDependency = BoxerPart.Trunks},
                bootsDesign = new (BoxerPart.BootsDesign) { partDependency = BoxerPart.Boots}
            };
        }
    }

    [Serializable]
    public class BoxerCustomizationPart
    {
        /// <summary>
        /// Identifies which slot this entry describes; the constructor sets it and nothing here
        /// changes it afterwards.
        /// </summary>
        public BoxerPart boxerPart;
        /// <summary>
        /// Both indexes start at 0 because the constructor doesn't set them.
        /// </summary>
        public int partIndex;
        public int colorIndex;

        /// <summary>
        /// For parts whose initializer does not set them, these keep default(BoxerPart).
        /// </summary>
        public BoxerPart partDependency;
        public BoxerPart colorDependency;
        public bool isStoryModeCustomized;

        public BoxerCustomizationPart(BoxerPart part)
        {
            boxerPart = part;
        }
    }

    [Serializable]
    public class CalendarEvent : IComparable<CalendarEvent>
    {
        public LocalDate date;
        public CalendarEventType calendarEvent;
        public Fight fight;

        /// <summary>
        /// Leaves date and fight null. CompareTo would throw on an event whose date is still null.
        /// </summary>
        public CalendarEvent() { }

        public CalendarEvent(LocalDate date, CalendarEventType calendarEvent)
        {
            this.date = date;
            this.calendarEvent = calendarEvent;
        }

        /// <summary>
        /// Marked for Newtonsoft.Json to use when reading saved events. fight stays null for events
        /// that carry no fight.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public CalendarEvent(LocalDate date, CalendarEventType calendarEvent, Fight fight)
        {
            this.date = date;
            this.calendarEvent = calendarEvent;
            this.fight = fight;
        }

        /// <summary>
        /// Returns a negative, zero or positive value by elapsed days. A null other, or a null date
        /// on either side, throws NullReferenceException.
        /// </summary>
        public int CompareTo(CalendarEvent other)
        {
            return date.CompareTo(other.date);
        }
    }
    
    [Serializable]
    public class Fight
    {
        public FightType fightType;
        public int scheduledBoxerId;
        public bool isAdvertised;
        public int reputationGain;
        public bool isStoryMode;
        public int customArena;
        public string customName;

        /// <summary>
        /// A call with just these two arguments binds to this constructor rather than the next one,
        /// because C# prefers the overload with no omitted optional parameters. Both overloads give
        /// the same result for such a call.
        /// </summary>
        public Fight(FightType fightType, int scheduledBoxerId)
        {
            this.fightType = fightType;
            this.scheduledBoxerId = scheduledBoxerId;
        }
        public Fight(FightType fightType, int scheduledBoxerId, bool isStoryMode = false)
        {
            this.fightType = fightType;
            this.scheduledBoxerId = scheduledBoxerId;
            this.isStoryMode = isStoryMode;
        }

        public Fight(FightType fightType, int scheduledBoxerId, bool isAdvertised, int reputationGain, int customArena, string customName, bool isStoryMode = false)
        {
            this.fightType = fightType;
            this.scheduledBoxerId = scheduledBoxerId;
            this.isAdvertised = isAdvertised;
            this.reputationGain = reputationGain;
            this.isStoryMode = isStoryMode;
            this.customArena = customArena;
            this.customName = customName;
        }

        /// <summary>
        /// Marked for Newtonsoft.Json. customArena and customName are not parameters here, so this
        /// constructor leaves them at 0 and null.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public Fight(FightType fightType, int scheduledBoxerId, bool isAdvertised, int reputationGain, bool isStoryMode = false)
        {
            this.fightType = fightType;
            this.scheduledBoxerId = scheduledBoxerId;
            this.isAdvertised = isAdvertised;
            this.reputationGain = reputationGain;
            this.isStoryMode = isStoryMode;
        }
    }

    /// <summary>
    /// Pairs a date with a fight type and is not marked Serializable, unlike the classes around it.
    /// </summary>
    public class FightSchedule
    {
        public LocalDate date;
        public FightType fightType;

        public FightSchedule(LocalDate date, FightType fightType)
        {
            this.date = date;
            this.fightType = fightType;
        }
    }



    #endregion

    #region Facilities

    [Serializable]
    public class Facilities
    {
        public BoxerTier rank;
        /// <summary>
        /// Used as a multiplier: Doctor.ApplyRecoveryEffects scales energy by the clinic's value
        /// and Therapist.ApplyTherapyEffects scales stress relief by the lounge's value.
        /// </summary>
        public float pointGain;

        public Facilities(BoxerTier tierValue, float pointValue)
        {
            rank = tierValue;
            pointGain = pointValue;
        }
    }

    [Serializable]
    public class Clinic : Facilities
    {
        public Clinic(BoxerTier tierValue = BoxerTier.Amateur, float pointValue = 1.0f) : base(tierValue, pointValue) { }
    }

    [Serializable]
    public class Gym : Facilities
    {
        /// <summary>
        /// The gym starts at 1.4 by default, while the clinic and lounge defaults are 1.0.
        /// </summary>
        public Gym(BoxerTier tierValue = BoxerTier.Amateur, float pointValue = 1.4f) : base(tierValue, pointValue) { }
    }

    [Serializable]
    public class Lounge : Facilities
    {
        public Lounge(BoxerTier tierValue = BoxerTier.Amateur, float pointValue = 1.0f) : base (tierValue, pointValue) { }
    }

    #endregion

    #region Staff

    [Serializable]
    public class Doctor : Staff
    {
        public override string GetFullName()
        {
            // Returns an empty string rather than null when no name is set.
            return name ?? "";
        }

        /// <summary>
        /// Matches on the exact name string. One doctor weakens recovery to 0.8 and two raise it,
        /// each by more when paidDouble is set. Any other name, including null, gives the neutral
        /// 1.0.
        /// </summary>
        public float GetEnergyRecoveryMultiplier()
        {
            switch (name)
            {
                case "Dr. Gray":
                    return 0.8f;
                case "Dr. Morgan":
                    {
                        if (!paidDouble)
                            return 1.1f;
                        else
                            return 1.2f;
                    }
                case "Dr. Sanchez":
                    {
                        if (!paidDouble)
                            return 1.15f;
                        else
                            return 1.3f;
                    }
                default: return 1.0f;
            }
        }

        /// <summary>
        /// In story mode only the clinic's pointGain scales the energy, and there are no doctor
        /// side effects. Otherwise, with energyRestore 10, a 1.2 doctor multiplier and pointGain
        /// 1.0, the boxer gains 12 energy. With no doctor, the multiplier falls back to 1.0 and the
        /// switch matches no case. Both paths end by marking the boxer as treated.
        /// </summary>
        public static void ApplyRecoveryEffects(Boxer boxer, ClinicTreatmentSO treatment)
        {
            // In story mode, apply the treatment effects without an additional benefit
            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                boxer.AddEnergy(treatment.energyRestore * GameData.GetClinic().pointGain);
                boxer.SetTreatment(true);

                return;
            }

            Doctor doctor = GameData.GetDoctor();
            boxer.AddEnergy(treatment.energyRestore * (doctor?.GetEnergyRecoveryMultiplier() ?? 1.0f) * GameData.GetClinic().pointGain);

            // These side effects run after the energy gain: one doctor adds stress and another
            // lowers the next-fight stat modifier by 0.05.
            switch (doctor?.name)
            {
                case "Dr. Morgan":
                    boxer.AddStress(1.0f);
                    break;
                case "Dr. Sanchez":
                    boxer.AddStatModifierOnNextFight(-0.05f);
                    break;
            }

            boxer.SetTreatment(true);
        }
    }

    /// <summary>
    /// Mirrors Staff's hiring fields but does not derive from it, so it has no paidDouble flag.
    /// </summary>
    [Serializable]
    public class Manager
    {
        public bool isHired;
        /// <summary>
        /// Defaults to true, so a newly hired manager counts as working until this flag is cleared.
        /// </summary>
        public bool isWorking = true;
        public string name;
        public LocalDate hiredDate;

        [Newtonsoft.Json.JsonIgnore] public bool IsHiredAndWorking
        { get { return isHired && isWorking; } }

        public virtual string GetFullName()
        {
            return name;
        }
    }

    [Serializable]
    public class Secretary : Staff
    {
        /// <summary>
        /// SetBoxerPronouns fills these, and RevealStats calls it before GetDialogue. They carry
        /// state between those two calls and keep the values from the last boxer used.
        /// </summary>
        private string boxerPronounE;
        private string boxerPronounIm;
        private string boxerPronounIs;

        public override string GetFullName()
        {
            return "Secretary " + name;
        }

        /// <summary>
        /// Returns an empty string when no secretary is set or the name matches neither case. One
        /// secretary describes the boxer's lowest stat in the weak wording, and the other describes
        /// the highest stat in the strong wording.
        /// </summary>
        public static string RevealStats(Boxer boxer)
        {
            Secretary secretary = GameData.GetSecretary();
            secretary?.SetBoxerPronouns(boxer);

            switch (secretary?.name)
            {
                case "Beatrice Price":
                    return secretary.GetDialogue(boxer.GetLowestStatType(), false);
                case "Milton Perry":
                    return secretary.GetDialogue(boxer.GetHighestStatType(), true);
            }

            return "";
        }

        /// <summary>
        /// Note: Do not add <b> tags to these, as they will change sizes (which is fine, but make sure they all match)
        /// </summary>
        public string GetDialogue(BoxerAttributes boxerAttributes, bool revealStrongStat)
        {
            // Picks an English template for the stat and wording, then substitutes the pronoun
            // placeholders. A stat outside the listed cases yields an empty string.
            string secretaryDialogue = "";
            switch (boxerAttributes)
            {
                case BoxerAttributes.Strength:
                    secretaryDialogue = revealStrongStat ? "Wow, have you seen the guns on your next fighter? And those lats! Oh, sorry." : "Your next opponent is a pushover, a real weakling. You shouldn't have a problem overpowering {boxerPronounIm}.";
                    break;
                case BoxerAttributes.Speed:
                    secretaryDialogue = revealStrongStat ? "Watch out for your next opponent's Speed--{boxerPronounE}'s like lightning!" : "The next guy you're up against is so slow, I thought {boxerPronounE} was my wifi. Get it? I'll be here all week.";
                    break;
                case BoxerAttributes.Accuracy:
                    secretaryDialogue = revealStrongStat ? "I've read up on your next opponent. {CapFirstLetter(boxerPronounE)}'s a total sniper, you won't be able to dodge a thing. Hope you got a steel jaw." : "Your upcoming fight? They used to call the guy \"spray-and-pray.\" All swings, no hits.";
                    break;
                case BoxerAttributes.Endurance:
                    secretaryDialogue = revealStrongStat ? "Watch out for your opponent. Marathons aren't a problem for this dude and {boxerPronounIs} fabled Endurance!" : "Our upcoming opponent is more fragile than my ego. {CapFirstLetter(boxerPronounE)} won't last long!";
                    break;
                case BoxerAttributes.Blocking:
                    secretaryDialogue = revealStrongStat ? "That dude we're scheduled to fight is so adept at blocking, they say {boxerPronounE} can catch a lie before you even think of it . . . whatever that means." : "I think your next opponent was a punching bag in a past life. {CapFirstLetter(boxerPronounE)} can't block anything!";
                    break;
                case BoxerAttributes.Footwork:
                    secretaryDialogue = revealStrongStat ? "If you manage to overcome your next fighter, {boxerPronounE} could always make a go of it as a dancer--dude's got mad footwork!" : "I've noticed that the next opponent doesn't seem too flexible and {boxerPronounE}'s slow on {boxerPronounIs} feet. Take advantage of that!";
                    break;
                case BoxerAttributes.Technique:
                    secretaryDialogue = revealStrongStat ? "Your next fighter is an absolute fencer, {boxerPronounIs} technique is impeccable. Good luck, scrub." : "The upcoming fighter's technique is sloppier than my last sandwich.";
                    break;
                default:
                    secretaryDialogue = "";
                    break;
            }

            // Each of these six passes localizes the current text and then swaps one placeholder.
            // The capitalized forms go through CapFirstLetter, so the pronoun must already be
            // non-empty. For a female boxer with strong Speed, where localization leaves the text
            // unchanged, "{boxerPronounE}'s like lightning!" becomes "she's like lightning!".
            secretaryDialogue = LocalizationManager.RealtimeTextLocalization(secretaryDialogue).Replace("{CapFirstLetter(boxerPronounE)}", CapFirstLetter(boxerPronounE));
            secretaryDialogue = LocalizationManager.RealtimeTextLocalization(secretaryDialogue).Replace("{CapFirstLetter(boxerPronounIm)}", CapFirstLetter(boxerPronounIm));
            secretaryDialogue = LocalizationManager.RealtimeTextLocalization(secretaryDialogue).Replace("{CapFirstLetter(boxerPronounIs)}", CapFirstLetter(boxerPronounIs));

            secretaryDialogue = LocalizationManager.RealtimeTextLocalization(secretaryDialogue).Replace("{boxerPronounE}", boxerPronounE);
            secretaryDialogue = LocalizationManager.RealtimeTextLocalization(secretaryDialogue).Replace("{boxerPronounIm}", boxerPronounIm);
            secretaryDialogue = LocalizationManager.RealtimeTextLocalization(secretaryDialogue).Replace("{boxerPronounIs}", boxerPronounIs);
            return secretaryDialogue;
        }

        private void SetBoxerPronouns(Boxer boxer)
        {
            // The female forms of the objective and possessive are the same word, "her".
            boxerPronounE = boxer.GetIsFemale() ? "she" : "he";
            boxerPronounIm = boxer.GetIsFemale() ? "her" : "him";
            boxerPronounIs = boxer.GetIsFemale() ? "her" : "his";
        }

        /// <summary>
        /// Uppercases the first character and trims the result, so "she" becomes "She". s must be
        /// non-empty because s[0] is indexed.
        /// </summary>
        private string CapFirstLetter(string s)
        {
            return (char.ToUpper(s[0]) + s.Substring(1)).Trim();
        }
    }

    /// <summary>
    /// The base for Doctor, Secretary and Therapist. paidDouble is read by the Doctor and Therapist
    /// multipliers to pick their higher values.
    /// </summary>
    [Serializable]
    public class Staff
    {
        public bool isHired;
        public bool isWorking = true;
        public bool paidDouble;
        public string name;
        public LocalDate hiredDate;

        [Newtonsoft.Json.JsonIgnore] public bool IsHiredAndWorking
        { get { return isHired && isWorking;} }

        public virtual string GetFullName()
        {
            return name;
        }
    }

    [Serializable]
    public class Therapist : Staff
    {
        public override string GetFullName()
        {
            return "Therapist " + name;
        }

        /// <summary>
        /// Follows the same pattern as the doctor multiplier: one therapist gives 0.8, two give
        /// raised values that go higher with paidDouble, and any other name, including null, gives
        /// 1.0.
        /// </summary>
        public float GetStressReductionMultiplier()
        {
            switch (name)
            {
                case "Samuel Davis":
                    return 0.8f;
                case "Ricky Wright":
                    {
                        if (!paidDouble)
                            return 1.1f;
                        else
                            return 1.2f;
                    }
                case "Vicki Miller":
                    {
                        if (!paidDouble)
                            return 1.15f;
                        else
                            return 1.3f;
                    }
                default: return 1.0f;
            }
        }

        /// <summary>
        /// Stress is lowered by adding a negative amount. With stressReduce 5, a 1.3 multiplier and
        /// lounge pointGain 1.0, AddStress receives -6.5. Story mode uses only pointGain and skips
        /// the side effects. Both paths mark the boxer as having had therapy.
        /// </summary>
        public static void ApplyTherapyEffects(Boxer boxer, LoungeTherapySO therapy)
        {
            // In story mode, apply the treatment effects without an additional benefit
            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                boxer.AddStress(-therapy.stressReduce * GameData.GetLounge().pointGain);
                boxer.SetTherapy(true);

                return;
            }

            Therapist therapist = GameData.GetTherapist();
            boxer.AddStress(-therapy.stressReduce * (therapist?.GetStressReductionMultiplier() ?? 1.0f) * GameData.GetLounge().pointGain);

            // Runs after the stress change: one therapist takes 2 energy and another lowers the
            // next-fight stat modifier by 0.05.
            switch (therapist?.name)
            {
                case "Ricky Wright":
                    boxer.AddEnergy(-2.0f);
                    break;
                case "Vicki Miller":
                    boxer.AddStatModifierOnNextFight(-0.05f);
                    break;
            }

            boxer.SetTherapy(true);
        }
    }
    #endregion

    /// <summary>
    /// Plain data for a learned-skill message; nothing in this class fills or reads it.
    /// </summary>
    [Serializable]
    public class LearnedSkillNotification
    {
        public string firstName;
        public string lastName;
        public string skillName;
        public string skillDescription;
    }

    /// <summary>
    /// A simplified calendar with 7-day weeks, 4-week months and 12-month years, so every month has
    /// 28 days and every year has 336 days. All components are 1-based, and day 1 of month 1 of
    /// year 1 is elapsedDays 0.
    /// </summary>
    [Serializable]
    public class LocalDate : IEquatable<LocalDate>, IComparable<LocalDate>
    {
        /// <summary>
        /// Each getter derives from elapsedDays. For 400: Year 400/336+1=2, DayOfYear 400%336+1=65,
        /// Month 64/28+1=3, Day 64%28+1=9, Week ceil(9/7)=2, DayOfWeek 8%7+1=2. Each setter
        /// rebuilds the count from the current other components without range checks, so setting
        /// Day to 30 in month 3 lands on day 2 of month 4.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public int Year
        { get => elapsedDays / DAYS_PER_YEAR + 1; set => SetElapsedDays(Day, Month, value); }
        [Newtonsoft.Json.JsonIgnore] public int Month
        { get => (DayOfYear - 1) / DAYS_PER_MONTH + 1; set => SetElapsedDays(Day, value, Year); }
        [Newtonsoft.Json.JsonIgnore] public int Day
        { get => (DayOfYear - 1) % DAYS_PER_MONTH + 1; set => SetElapsedDays(value, Month, Year); }
        /// <summary>
        /// The Week setter keeps the current DayOfWeek: setting Week to 4 when DayOfWeek is 2 gives
        /// Day (4-1)*7+2=23.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public int Week
        { get => Mathf.CeilToInt(Day/(float)DAYS_PER_WEEK); set => SetElapsedDays((value - 1)*DAYS_PER_WEEK + DayOfWeek, Month, Year); }
        [Newtonsoft.Json.JsonIgnore] public int DayOfWeek
        { get => (Day - 1) % DAYS_PER_WEEK + 1; set => SetElapsedDays((Week - 1)*DAYS_PER_WEEK + value, Month, Year); }
        [Newtonsoft.Json.JsonIgnore] public int DayOfYear
        { get => elapsedDays % (DAYS_PER_YEAR) + 1; }
        [Newtonsoft.Json.JsonIgnore] public int GetElapsedDays
        { get => elapsedDays; }

        /// <summary>
        /// The only stored and serialized state; every other member is derived from it or computes
        /// from it.
        /// </summary>
        public int elapsedDays;

        [Newtonsoft.Json.JsonIgnore] protected const int DAYS_PER_WEEK = 7;
        [Newtonsoft.Json.JsonIgnore] protected const int WEEKS_PER_MONTH = 4;
        [Newtonsoft.Json.JsonIgnore] protected const int MONTHS_PER_YEAR = 12;

        [Newtonsoft.Json.JsonIgnore] protected const int DAYS_PER_MONTH = DAYS_PER_WEEK * WEEKS_PER_MONTH;
        [Newtonsoft.Json.JsonIgnore] protected const int DAYS_PER_YEAR = DAYS_PER_MONTH * MONTHS_PER_YEAR;

        protected void SetElapsedDays(int day, int month, int year)
        {
            elapsedDays = GetTotalDays(day, month, year);
        }

        /// <summary>
        /// Converts 1-based components to a 0-based day count: day 9, month 3, year 2 gives
        /// ((1*12+2)*28)+8=400, the inverse of the getters above.
        /// </summary>
        protected int GetTotalDays(int day, int month, int year)
        {
            return ((year - 1) * MONTHS_PER_YEAR + (month - 1)) * DAYS_PER_MONTH + (day - 1);
        }

        public LocalDate() { }

        /// <summary>
        /// Used by GetDeepCopy and the + and - operators to wrap a raw day count.
        /// </summary>
        protected LocalDate(int elapsedDays)
        {
            this.elapsedDays = elapsedDays;
        }

        public LocalDate(int day, int month, int year)
        {
            SetElapsedDays(day, month, year);
        }

        /// <summary>
        /// Returns a separate instance, so ++ and -- on the copy leave the original untouched.
        /// </summary>
        public LocalDate GetDeepCopy()
        {
            return new LocalDate(elapsedDays);
        }

        /// <summary>
        /// Value equality on elapsedDays. A null argument or a non-LocalDate argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as LocalDate);
        }

        public bool Equals(LocalDate other)
        {
            return !(other is null) &&
                   elapsedDays == other.elapsedDays;
        }

        /// <summary>
        /// Hashes only elapsedDays, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 2120145852 + elapsedDays.GetHashCode();
        }

        /// <summary>
        /// Throws NullReferenceException when other is null.
        /// </summary>
        public int CompareTo(LocalDate other)
        {
            return elapsedDays.CompareTo(other.elapsedDays);
        }

        /// <summary>
        /// Positive when other is later. From elapsedDays 10 to 17 returns 7.
        /// </summary>
        public int DaysUntil(LocalDate other)
        {
            return other.elapsedDays - elapsedDays;
        }

        /// <summary>
        /// Day never exceeds 28 and Month never exceeds 12 when elapsedDays is non-negative, so
        /// those fit DateTime. Year must stay within DateTime's range, and weekdays will not match
        /// DayOfWeek.
        /// </summary>
        public DateTime ToDateTime()
        {
            return new DateTime(Year, Month, Day);
        }

        /// <summary>
        /// Uses lifted nullable comparison: two nulls are equal, and a single null is unequal to
        /// any date.
        /// </summary>
        public static bool operator ==(LocalDate left, LocalDate right)
        {
            return left?.elapsedDays == right?.elapsedDays;
        }

        public static bool operator !=(LocalDate left, LocalDate right)
        {
            return !(left == right);
        }

        /// <summary>
        /// If either side is null, the lifted comparison gives false for all four ordering
        /// operators. So a null date is neither before nor after any date.
        /// </summary>
        public static bool operator >(LocalDate a, LocalDate b)
        {
            return a?.elapsedDays > b?.elapsedDays;
        }

        public static bool operator <(LocalDate a, LocalDate b)
        {
            return a?.elapsedDays < b?.elapsedDays;
        }

        public static bool operator >=(LocalDate a, LocalDate b)
        {
            return a?.elapsedDays >= b?.elapsedDays;
        }

        public static bool operator <=(LocalDate a, LocalDate b)
        {
            return a?.elapsedDays <= b?.elapsedDays;
        }

        /// <summary>
        /// Builds a new date and leaves a unchanged. A null a counts as elapsedDays 0.
        /// </summary>
        public static LocalDate operator + (LocalDate a, int i)
        {
            return new LocalDate((a?.elapsedDays ?? 0) + i);
        }

        public static LocalDate operator -(LocalDate a, int i)
        {
            return new LocalDate((a?.elapsedDays ?? 0) - i);
        }

        /// <summary>
        /// Mutates a in place and returns the same instance. Every reference to that object sees
        /// the change, and the value captured by a postfix d++ is the already incremented object.
        /// </summary>
        public static LocalDate operator ++(LocalDate a)
        {
            if (a != null) a.elapsedDays += 1;
            return a;
        }

        public static LocalDate operator --(LocalDate a)
        {
            if (a != null) a.elapsedDays -= 1;
            return a;
        }
    }

    [Serializable]
    public class MatchResults
    {
        public string opponentName;
        public FightType fightType;
        public FightResult fightResult;

        public MatchResults(string opponentName, FightType fightType, FightResult fightResult)
        {
            this.opponentName = opponentName;
            this.fightType = fightType;
            this.fightResult = fightResult;
        }
    }

    [Serializable]
    public class Skill
    {
        public SkillPrefix prefix;
        public SkillSuffix suffix;
        public string description;
        /// <summary>
        /// Localizes the enum names of the prefix and suffix separately and joins them with a
        /// space.
        /// </summary>
        public string GetSkillName()
        {
            StringBuilder boxerSkillText = new StringBuilder();

            boxerSkillText
                .Append(LocalizationManager.RealtimeTextLocalization(prefix.ToString()))
                .Append(" ")
                .Append(LocalizationManager.RealtimeTextLocalization(suffix.ToString()));

            return boxerSkillText.ToString();
        }

        /// <summary>
        /// Looks up the first training entry for each part by matching its prefix or suffix. First
        /// throws InvalidOperationException when no entry matches, so each of this skill's values
        /// needs one.
        /// </summary>
        public string GetDescription()
        {
            StringBuilder boxerSkillText = new StringBuilder();

            boxerSkillText
                .Append(LocalizationManager.RealtimeTextLocalization((App.BoxersManager.SkillPrefixTrainings.First(x => x.prefix == prefix).description)))
                .Append(" ")
                .Append(LocalizationManager.RealtimeTextLocalization((App.BoxersManager.SkillSuffixTrainings.First(x => x.suffix == suffix).description)));

            return boxerSkillText.ToString();
        }
    }
}
