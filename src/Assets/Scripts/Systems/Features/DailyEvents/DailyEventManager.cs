/*
 * Defines the game's catalogue of random daily events as static fields. Each event pairs display
 * text with one or more choices, and each choice names an action delegate that applies effects and
 * returns the outcome text to show. Effects include energy, stress, cash, trinkets and saved
 * flags, and the outcome text has its placeholders filled. The dailyEvents array collects the
 * events. TryGetDailyEvent rolls the daily chance, filters the array by the best boxer's
 * reputation, picks one event at random and records it as played, while the name-based lookup and
 * ForceDailyEvent skip the roll. OnDailyReset passes elapsed days to every listed event and then
 * saves the game outside story mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace wcbm;

public static partial class DailyEventManager
{
    /// <summary>
    /// Compared against Random.value in TryGetDailyEvent, which offers an event only when the roll
    /// is at or below this value, so about one day in twenty.
    /// </summary>
    public const float dailyEventChance = 0.05f;

    #region Daily Events

    // =======================
    // [D] A Hefty New Challenger Approaches
    // =======================
    public static readonly DailyEvent AHeftyNewChallengerApproaches = new(75,
                                                                          nameof(AHeftyNewChallengerApproaches),
                                                                          "A New Challenger Approaches",
                                                                          "An up-and-coming boxer has challenged you! Their mayo-based diet "
                                                                       + "has led to some . . . interesting body composition. Should you "
                                                                       + "win, sponsors will be more than happy to compensate you for your effort.",
                                                                          new DailyEventChoice("OK",
                                                                                               Action_AHeftyNewChallengerApproaches));

    // =======================
    // [D] A Sealed Package
    // =======================
    public static readonly DailyEvent ASealedPackage = new(30,
                                                            nameof(ASealedPackage),
                                                            "A Sealed Package",
                                                            "An unmarked package has arrived! But is it from friend or foe?",
                                                            new DailyEventChoice("Open the package",
                                                                                 Action_ASealedPackage,
                                                                                 "It's from a long-time fan of your work! "
                                                                               + "Everyone is excited to read the fanmail, "
                                                                               + "and their Stress is reduced by [stress], "
                                                                               + "and their Energy is increased by [energy]!",
                                                                                 "Oh man, it's hate mail from some troll. "
                                                                               + "Your boxers are rattled by his rants "
                                                                               + "and complaints, increasing their Stress by "
                                                                               + "[stress] and reducing their Energy by [energy]."),
                                                            new DailyEventChoice("Throw that thing away!",
                                                                                 Action_Null,
                                                                                 "You throw out the package without a second thought "
                                                                               + "and go about your business."));

    /// <summary>
    /// Resolves the "Open the package" choice. It decides between fan mail and hate mail, applies
    /// one energy change and one stress change to every owned boxer, and returns outcome text 0 for
    /// fan mail or text 1 for hate mail. The choice must supply both texts, in that order.
    /// </summary>
    private static string Action_ASealedPackage(string[] possibleOutcomesTexts)
    {
        // Both amounts are assigned in either branch and then read by the boxer loop and the text
        // replacement below, so each branch must set both.
        int energyAdded;
        int stressAdded;
        // If we are getting fan mail
        var isFanMail = GameData.GetEventData(nameof(ASealedPackage)) == null || Random.value < 0.6f;
        // On the first opening no event data exists yet, so isFanMail is forced true. Later
        // openings are fan mail only when Random.value is below 0.6, about 60% of the time.
        if (isFanMail)
        {
            // Writing the event data here ends the guaranteed fan-mail first opening. Only this
            // branch writes it, and the first opening always lands here.
            GameData.SetEventData(nameof(ASealedPackage), true);
            // Unity's integer Random.Range excludes the upper bound, so the energy gain is 17 to
            // 22.
            energyAdded = Random.Range(17, 23);
            stressAdded = Random.Range(-3, -6);
        }
        else
        {
            energyAdded = Random.Range(-8, -13);
            // The upper bound is excluded, so the hate-mail stress gain is 4, 5 or 6.
            stressAdded = Random.Range(4, 7);
        }

        // Each boxer gets the same amounts, which were rolled once above rather than once per
        // boxer.
        GameData.GetOwnedBoxers()
                .ForEach(boxer =>
                 {
                     boxer.AddEnergy(energyAdded);
                     boxer.AddStress(stressAdded);
                 });

        // The text shows Math.Abs of each amount because the wording ("reduced", "increased")
        // already gives the direction. For example, energyAdded of 19 fills "[energy]" with "19".
        return (isFanMail ? possibleOutcomesTexts[0] : possibleOutcomesTexts[1])
              .Replace("[energy]", Math.Abs(energyAdded).ToString())
              .Replace("[stress]", Math.Abs(stressAdded).ToString());
    }

    // =======================
    // Excellent Weather Events
    // =======================
    public static readonly DailyEvent ExcellentWeatherConditions =
        new(5,
             nameof(ExcellentWeatherConditions),
             "Excellent Weather Conditions",
             "What a beautiful day for some training! For the next 24 hours, all stat changes from training are doubled.",
             new DailyEventChoice("Time for some fun in the sun . . . or at least the gym.",
                                  Action_ExcellentWeatherConditions,
                                  "Get to the gym and train your heart out!"));

    /// <summary>
    /// Stores true as this event's saved data and returns the first outcome text. It changes no
    /// stats; the stored flag is its only effect.
    /// </summary>
    private static string Action_ExcellentWeatherConditions(string[] possibleOutcomesTexts)
    {
        ExcellentWeatherConditions.SetSavedData(true);
        return possibleOutcomesTexts.FirstOrDefault();
    }

    /// <summary>
    /// The choice uses the static Action on the DailyEvent_SkillTrainingDiscount subclass, not an
    /// action method declared in this class.
    /// </summary>
    public static readonly DailyEvent_SkillTrainingDiscount SkillTrainingDiscount = new(45,
                                                                                         nameof(SkillTrainingDiscount),
                                                                                         "Skill Training Discount",
                                                                                         "Someone from a local gym dropped off a flyer advertising discounted training sessions!",
                                                                                         new DailyEventChoice("Time for some fun in the sun . . . or at least the gym.",
                                                                                                              DailyEvent_SkillTrainingDiscount.Action,
                                                                                                              "For the next week, the cost for the first Skill Training for each boxer will be reduced by 50%."));

    /// <summary>
    /// Accepting runs Action_Sponsorship. Declining runs Action_Null, which changes no game state.
    /// </summary>
    public static readonly DailyEvent Sponsorship =
        new(25,
             nameof(Sponsorship),
             "Sponsorship",
             "A reputable name brand wants YOU and your fighters to represent them! "
           + "You'll receive an influx of cash, but your boxers will be under increased scrutiny (resulting in elevated stress).",
             new DailyEventChoice("Yeah baby! Sign me up!",
                                  Action_Sponsorship,
                                  "You received [cash]! But watch out, your boxers' stress just went up by 7."),
             new DailyEventChoice("No thanks.",
                                  Action_Null));

    /// <summary>
    /// Pays a cash bonus, raises every owned boxer's stress by 7, and returns the first outcome
    /// text with "[cash]" filled in.
    /// </summary>
    private static string Action_Sponsorship(string[] possibleOutcomesTexts)
    {
        // The payout is 15% of current cash, truncated to an int, with a floor of 500. Cash of
        // 10,000 gives 1,500; cash of 2,000 gives 300, which is raised to 500.
        var moneyToAdd = Math.Max(500, (int)(GameData.GetCash() * 0.15f));
        App.GameManager.CreditMoney(moneyToAdd);
        // The flat 7 must match the 7 written into the outcome text, so changing one means
        // changing the other.
        GameData.GetOwnedBoxers()
                .ForEach(boxer => { boxer.AddStress(7); });
        // The "{0:n0}" format adds group separators and no decimals, so 1500 becomes "$1,500"
        // under a culture that groups digits with commas.
        return possibleOutcomesTexts[0].Replace("[cash]", "$" + string.Format("{0:n0}", moneyToAdd));
    }

    /// <summary>
    /// Both choices use static methods of DailyEvent_SchedulingConflict. Nothing in this file
    /// replaces the "[staff]" placeholder in their texts.
    /// </summary>
    public static readonly DailyEvent_SchedulingConflict SchedulingConflict =
        new(5,
             nameof(SchedulingConflict),
             "Scheduling Conflict",
             "Your staff members are having a disagreement about the schedule. Help them figure it out, but be careful! You could end up upsetting one of them.",
             new DailyEventChoice("Compensate the Staff Member double for the day. ($200)",
                                  DailyEvent_SchedulingConflict.Action_Pay,
                                  "Cash helps soothe some bruised egos and everyone gets back to work. [staff] effect is doubled."),
             new DailyEventChoice("Make the Staff Member take the day off, and lose the bonuses they provide.",
                                  DailyEvent_SchedulingConflict.Action_Rest,
                                  "You send [staff] home, and lose their effects for the day."));

    public static readonly DailyEvent LateNight =
        new(15,
             nameof(LateNight),
             "Late Night...",
             "Uh-oh. Looks like your fighters partied too hardy last night. They'll have decreased energy, and some unmentionable regrets.",
             new DailyEventChoice("Too bad they couldn't have knocked some sense into each other instead.",
                                  Action_LateNight,
                                  "Energy reduced by 17."));

    /// <summary>
    /// Every owned boxer loses a flat 17 energy, the same figure the outcome text shows.
    /// </summary>
    private static string Action_LateNight(string[] possibleOutcomesTexts)
    {
        GameData.GetOwnedBoxers()
                .ForEach(boxer => { boxer.AddEnergy(-17f); });
        // FirstOrDefault returns null when the choice supplies no outcome texts.
        return possibleOutcomesTexts.FirstOrDefault();
    }

    public static readonly DailyEvent LocalPartnership =
        new(60,
             nameof(LocalPartnership),
             "Local Partnership",
             "A local business has sent over some swag as a show of good will between the two of you.",
             new DailyEventChoice("It's good to have friends in the neighborhood, isn't it?",
                                  Action_LocalPartnership,
                                  "You received [trinket]!"));

    /// <summary>
    /// Adds one generated trinket to the player's collection. If the office scene is currently
    /// open, it also asks the office controller to re-check trinkets.
    /// </summary>
    private static string Action_LocalPartnership(string[] possibleOutcomesTexts)
    {
        // The rarity comes from the "HighestGeneratedTrinketRarity" event data, defaulting to
        // Refined when nothing is stored, and Math.Max then raises it to at least enum value 1.
        // The stored object is cast straight to TrinketRarity, so it must hold that enum type or
        // the cast throws.
        GameData.AddTrinket(Trinket.Generate((TrinketRarity)Math.Max(1, (int)(TrinketRarity)(GameData.GetEventData("HighestGeneratedTrinketRarity") ?? TrinketRarity.Refined))));

        // The refresh runs only when CurrentScene equals "Office" exactly.
        if (App.GameManager.CurrentScene == "Office")
        {
            var officeController = GameObject.Find("Office Controller");
            // GameObject.Find returns null when no active object has that name. That case and a
            // missing OfficeSceneController are both skipped without error.
            if (officeController != null && officeController.TryGetComponent(out OfficeSceneController officeSceneController))
                officeSceneController.CheckTrinkets(false);
        }

        return null;
    }

    public static readonly DailyEvent CommunityRecognition =
        new(90,
             nameof(CommunityRecognition),
             "Community Recognition",
             "Leaders in the local community have publicly recognized the beneficial effect your gym has had on the neighborhood. "
           + "You and your team beam with pride, and no one's stress will increase from training for the rest of the day!",
             new DailyEventChoice("Soak up that local pride!",
                                  Action_CommunityRecognition,
                                  "Stress will not increase when training today."));

    /// <summary>
    /// Like the other flag events, this stores true as the event's saved data and returns the first
    /// outcome text. The training stress rule is not applied here.
    /// </summary>
    private static string Action_CommunityRecognition(string[] possibleOutcomesTexts)
    {
        CommunityRecognition.SetSavedData(true);
        return possibleOutcomesTexts.FirstOrDefault();
    }

    /// <summary>
    /// The choice runs DailyEvent_DownAndOut.Action on the subclass. Choosing which staff member is
    /// affected happens there, not in this class.
    /// </summary>
    public static readonly DailyEvent_DownAndOut DownAndOut =
        new(5,
             nameof(DownAndOut),
             "Down and Out",
             "One of your staff members is sick. They will not be available for two days, and you will lose their bonuses.",
             new DailyEventChoice("Better send them a get well card.",
                                  DailyEvent_DownAndOut.Action,
                                  "[staff] is out for the next two days."));

    /// <summary>
    /// Accepting stores a flag through Action_MyCarpenterUncle. Declining runs Action_Null and
    /// returns its single outcome text.
    /// </summary>
    public static readonly DailyEvent MyCarpenterUncle =
        new(5,
             nameof(MyCarpenterUncle),
             "My Carpenter Uncle",
             "Your carpenter uncle is in town for the day, and offers to improve one of your facilities for a discount.",
             new DailyEventChoice("Take advantage of that family discount! (50%)",
                                  Action_MyCarpenterUncle,
                                  "You take your uncle up on his offer! The next time you do a "
                                + "Facility Upgrade today, the cost will be reduced by 50%."),
             new DailyEventChoice("Tell your uncle to take a hike.",
                                  Action_Null,
                                  "Your uncle leaves, a bit disappointed. But you didn't have to spend any money!"));

    /// <summary>
    /// Only records the offer as taken. No facility cost is computed or discounted in this method.
    /// </summary>
    private static string Action_MyCarpenterUncle(string[] possibleOutcomesTexts)
    {
        MyCarpenterUncle.SetSavedData(true);
        return possibleOutcomesTexts.FirstOrDefault();
    }

    // =======================
    // Training-Related Events
    // =======================
    public static readonly DailyEvent InTheZone =
        new(5,
             nameof(InTheZone),
             "In the Zone",
             "Your boxer's mental state today makes him feel like he can do just about anything in the world. "
           + "Stress levels will increase slower today.",
             new DailyEventChoice("Leverage that positive attitude with some good training!",
                                  Action_InTheZone,
                                  "Stress gain decreased by 50% for today."));

    /// <summary>
    /// Sets the InTheZone saved flag and returns the first outcome text. No stress change happens
    /// at this point.
    /// </summary>
    private static string Action_InTheZone(string[] possibleOutcomesTexts)
    {
        InTheZone.SetSavedData(true);
        return possibleOutcomesTexts.FirstOrDefault();
    }

    public static readonly DailyEvent AGoodNightsSleep =
        new(5,
             nameof(AGoodNightsSleep),
             "A Good Night's Sleep",
             "A good night's sleep makes for a great day of training! Energy will decrease slower today.",
             new DailyEventChoice("Sleep! You remember that, right? Don't you . . . ?",
                                  Action_AGoodNightsSleep,
                                  "Energy loss decreased by 50% for today."));

    /// <summary>
    /// Sets the AGoodNightsSleep saved flag and returns the first outcome text. No energy change
    /// happens at this point.
    /// </summary>
    private static string Action_AGoodNightsSleep(string[] possibleOutcomesTexts)
    {
        AGoodNightsSleep.SetSavedData(true);
        return possibleOutcomesTexts.FirstOrDefault();
    }

    /// <summary>
    /// The choice label is an empty string, so this event offers one unlabeled choice.
    /// </summary>
    public static readonly DailyEvent AnOldFlame =
        new(25,
             nameof(AnOldFlame),
             "An Old Flame",
             "Your boxer bumped into an old flame on his way to today's activities. He decides to pump out all "
           + "his frustrations onto his passion.",
             new DailyEventChoice("",
                                  Action_AnOldFlame,
                                  "The positives are amplified, but the negatives will creep on your broken-hearted boxer."));

    /// <summary>
    /// Sets the AnOldFlame saved flag and returns the first outcome text.
    /// </summary>
    private static string Action_AnOldFlame(string[] possibleOutcomesTexts)
    {
        AnOldFlame.SetSavedData(true);
        return possibleOutcomesTexts.FirstOrDefault();
    }

    /// <summary>
    /// This event's choice is wired to DailyEvent_AnEerieFeeling.Action, not to the
    /// Action_AnEerieFeeling method declared below.
    /// </summary>
    public static readonly DailyEvent_AnEerieFeeling AnEerieFeeling =
        new(50,
             nameof(AnEerieFeeling),
             "An Eerie Feeling",
             "A chilling wind passes by inside the office. You have no idea how it blew into the building, "
           + "but there is an odd and creeping feeling to the wind.",
             new DailyEventChoice("",
                                  DailyEvent_AnEerieFeeling.Action,
                                  "Trinket effects are 25% more effective for your next match!"));

    /// <summary>
    /// Sets the AnEerieFeeling saved flag and returns the first outcome text. It is a separate
    /// method from the subclass action that the event's choice uses.
    /// </summary>
    private static string Action_AnEerieFeeling(string[] possibleOutcomesTexts)
    {
        AnEerieFeeling.SetSavedData(true);
        return possibleOutcomesTexts.FirstOrDefault();
    }

    public static readonly DailyEvent_ImitationAccessory ImitationAccessory =
        new(50,
             nameof(ImitationAccessory),
             "Imitation Accessory",
             "One of your boxers' trinkets seems to be a cheap knockoff!",
             new DailyEventChoice("",
                                  DailyEvent_ImitationAccessory.Action,
                                  "As it turns out, the imitation provides no effect whatsoever. You throw it in the trash."));

    /// <summary>
    /// Negotiating runs DailyEvent_LoanSharks.Action, and snitching runs
    /// DailyEvent_LoanSharks.Reject. Both are static methods on the subclass.
    /// </summary>
    public static readonly DailyEvent_LoanSharks LoanSharks =
        new(50,
             nameof(LoanSharks),
             "Loan Sharks",
             "Unbeknownst to you, your boxer applied for a loan. Loan sharks are knocking at your door demanding to \"talk\" to him.",
             new DailyEventChoice("Negotiate",
                                  DailyEvent_LoanSharks.Action,
                                  "You come to a compromise with the sharks. They get a portion of the boxer's earnings for his next win."),
             new DailyEventChoice("Snitch out your boxer",
                                  DailyEvent_LoanSharks.Reject,
                                  "You rat out your boxer. His energy is reduced to zero."));

    public static readonly DailyEvent WinnersTicket = new(15,
                                                           nameof(WinnersTicket),
                                                           "Winner's Ticket",
                                                           "You pass by a lottery booth and decide to try your luck with a scratch card.",
                                                           new DailyEventChoice("",
                                                                                Action_WinnersTicket,
                                                                                "You got a winning card!"));

    private static string Action_WinnersTicket(string[] possibleOutcomesTexts)
    {
        // With int bounds the upper limit is excluded, so the prize is 100 to 500 inclusive.
        App.GameManager.CreditMoney(Random.Range(100, 501));
        return possibleOutcomesTexts.FirstOrDefault();
    }

    public static readonly DailyEvent CaffeineOverdose =
        new(5,
             nameof(CaffeineOverdose),
             "Caffeine Overdose",
             "Your boxer doesn't normally drink coffee, but he went for the cup with the strongest kick in town today.",
             new DailyEventChoice("",
                                  Action_CaffeineOverdose,
                                  "Your boxer feels like he's brimming with energy!"));

    private static string Action_CaffeineOverdose(string[] possibleOutcomesTexts)
    {
        // Adds a flat 100 energy to every owned boxer.
        GameData.GetOwnedBoxers()
                .ForEach(boxer => { boxer.AddEnergy(100f); });
        return possibleOutcomesTexts.FirstOrDefault();
    }

    // =======================
    // These events allow us to gain money somehow
    // =======================
    public static readonly DailyEvent TimeIsGold =
        new(30,
             nameof(TimeIsGold),
             "Time is Gold",
             "You're struck with an idea that might help in increasing your efficiency.",
             new DailyEventChoice("",
                                  Action_TimeIsGold,
                                  "You are able to cut payroll expenses and save some money."));

    private static string Action_TimeIsGold(string[] possibleOutcomesTexts)
    {
        // Credits a fixed 200, whatever the current payroll is.
        App.GameManager.CreditMoney(200);
        return possibleOutcomesTexts.FirstOrDefault();
    }

    public static readonly DailyEvent CharmAndCharisma =
        new(30,
             nameof(CharmAndCharisma),
             "Charm and Charisma",
             "Seems like the president of an advertising firm fancies you and your venture.",
             new DailyEventChoice("",
                                  Action_CharmAndCharisma,
                                  "You were able to smooth talk your way into a discount on advertisements."));

    /// <summary>
    /// Sets the CharmAndCharisma saved flag and returns the first outcome text. No advertising cost
    /// is changed here.
    /// </summary>
    private static string Action_CharmAndCharisma(string[] possibleOutcomesTexts)
    {
        CharmAndCharisma.SetSavedData(true);
        return possibleOutcomesTexts.FirstOrDefault();
    }

    // =======================
    // This event is about stress and reputation
    // =======================
    public static readonly DailyEvent_JuiceRumor JuiceRumor = new(50,
                                                                   nameof(JuiceRumor),
                                                                   "Juice Rumor",
                                                                   "There are some nasty, \"juicy\" rumors floating around about your fighters.",
                                                                   new DailyEventChoice("",
                                                                                        DailyEvent_JuiceRumor.Action,
                                                                                        "Thankfully, the rumors are "
                                                                                      + "unfounded. You decide to make "
                                                                                      + "a statement and let it all pass."));

    /// <summary>
    /// The single choice runs DailyEvent_DabblingInPhilanthropy.Action. Any reputation change
    /// happens there.
    /// </summary>
    public static readonly DailyEvent_DabblingInPhilanthropy DabblingInPhilanthropy =
        new(55,
             nameof(DabblingInPhilanthropy),
             "Dabbling in Philanthropy",
             "You decide to make some donations to a local charity under the name of your boxer.",
             new DailyEventChoice("",
                                  DailyEvent_DabblingInPhilanthropy.Action,
                                  "Philanthropy is always a good thing. Your reputation increases!"));

    // =======================
    // This is to give boxers a boost in the next match.
    // =======================
    public static readonly DailyEvent_StyleExperimentation StyleExperimentation =
        new(60,
             nameof(StyleExperimentation),
             "Style Experimentation",
             "You pep talk your boxer into trying something different for the next match to catch the opponent by surprise.",
             new DailyEventChoice("",
                                  DailyEvent_StyleExperimentation.Action,
                                  "Your boxer's style evolved, for better or worse!"),
             null,
             "For this event you need to have at least on scheduled fight.");

    /// <summary>
    /// "Buy one for $50" runs DailyEvent_TrinketJane.Action, and "Ignore" runs Action_Null.
    /// Action_TrinketJane below is a separate method.
    /// </summary>
    public static readonly DailyEvent_TrinketJane TrinketJane =
        new(60,
             nameof(TrinketJane),
             "Trinket Jane",
             "You come across a hawker that sells a whole selection of trinkets from across the world.",
             new DailyEventChoice("Buy one for $50",
                                  DailyEvent_TrinketJane.Action,
                                  "You bought a trinket called [trinket]!"),
             new DailyEventChoice("Ignore",
                                  Action_Null,
                                  "You decide that true trinkets should be won from matches."));

    /// <summary>
    /// Generates a trinket, adds it to the player's collection, and returns the first outcome text
    /// with "[trinket]" replaced by the trinket's display name.
    /// </summary>
    private static string Action_TrinketJane(string[] possibleOutcomesTexts)
    {
        // Random.Range(0, 100) yields 0 to 99, and only the five values 0 to 4 are below 5. That
        // gives a 5% chance of Masterwork, with Common otherwise.
        var trinket = Random.Range(0, 100) < 5
                          ? Trinket.GenerateFromRarity(TrinketRarity.Masterwork)
                          : Trinket.GenerateFromRarity(TrinketRarity.Common);
        GameData.AddTrinket(trinket);

        // Prefers the name supplied by TrinketTextSO and discards its other outputs. When no text
        // entry is found, it falls back to trinket.Name.
        if (TrinketTextSO.TryGetText(trinket, out var trinketName, out _, out _, out _))
            return possibleOutcomesTexts[0].Replace("[trinket]", trinketName);

        return possibleOutcomesTexts[0].Replace("[trinket]", trinket.Name);
    }

    public static readonly DailyEvent_SurprisePackage SurprisePackage =
        new(10,
             nameof(SurprisePackage),
             "Surprise Package",
             "An unmarked package has arrived at the office. You hear mewing inside. Will you open it?",
             new DailyEventChoice("Heck, yeah!",
                                  DailyEvent_SurprisePackage.Action_Accept,
                                  "Unsurprisingly, it is full of kittens. "
                                + "These furballs reduce stress for your fighters, "
                                + "but you'll have to cough up some dough to take care of them."),
             new DailyEventChoice("No way!",
                                  DailyEvent_SurprisePackage.Action_Deny,
                                  "Without another word, you put the mystery box out back. No "
                                + "one knows what will happen to it, but everybody sure is stressed about it."));

    /// <summary>
    /// The single choice runs DailyEvent_ApocalypticWeather.Action. Its outcome text says all
    /// fighters miss their next training session.
    /// </summary>
    public static readonly DailyEvent_ApocalypticWeather ApocalypticWeather = new(20,
                                                                                   nameof(
                                                                                       ApocalypticWeather),
                                                                                   "Apocalyptic Weather",
                                                                                   "Is that lightning? And snow? At the same time? "
                                                                                 + "The weather outside is quite frightful, and it's "
                                                                                 + "giving your boxers the creeps.",
                                                                                   new DailyEventChoice("Call them and see how they're doing.",
                                                                                                        DailyEvent_ApocalypticWeather.Action,
                                                                                                        "It might not be the End of Days, but it is certainly "
                                                                                                      + "enough to keep your boxers out for the day. All your "
                                                                                                      + "fighters will miss their next training session."));

    /// <summary>
    /// The two trailing constructor arguments are null and a sentence that states this event's
    /// requirement: a hired Trainer and more than $3200.
    /// </summary>
    public static readonly DailyEvent_SkillTrainingPriceHike SkillTrainingPriceHike =
        new(30,
             nameof(SkillTrainingPriceHike),
             "Skill Training Price Hike",
             "The local organized coach and trainer crime family, the Mafia Masseurs, have gathered for a meeting. The result? Price fixing.",
             new DailyEventChoice("What's the damage?",
                                  DailyEvent_SkillTrainingPriceHike.Action,
                                  "The monthly price for all you Trainers increases by 5%. Bummer."),
             null,
             "For this event you need to have a Trainer hired, and have more than $3200.");

    /// <summary>
    /// Accepting runs DailyEvent_WeirdSponsorship.Action. Rejecting runs Action_Null and shows its
    /// own outcome text.
    /// </summary>
    public static readonly DailyEvent_WeirdSponsorship WeirdSponsorship =
        new(25,
             nameof(WeirdSponsorship),
             "Weird Sponsorship",
             "A local business wants to sponsor your fighters! The bad news? It's from a luxury towel company called The Soft Guys.",
             new DailyEventChoice("Accepted! My boxers would love to be the Soft Guys!",
                                  DailyEvent_WeirdSponsorship.Action,
                                  "Sweet! You got some major cred, but your boxers aren't too happy about it."),
             new DailyEventChoice("Rejected! We're all hard as nails here.",
                                  Action_Null,
                                  "Keep on rolling, there'll be other sponsorships."));

    /// <summary>
    /// Both choices are static methods on DailyEvent_CallOfTheSpotlight: Action_Accept keeps the
    /// fighter, and Action_Deny lets them leave.
    /// </summary>
    public static readonly DailyEvent_CallOfTheSpotlight CallOfTheSpotlight =
        new(40,
             nameof(CallOfTheSpotlight),
             "Call of the Spotlight",
             "One of your fighters is considering hanging up the gloves to pursue a career in the music biz!",
             new DailyEventChoice("Convince them that their garage band is all looks, no hooks.",
                                  DailyEvent_CallOfTheSpotlight.Action_Accept,
                                  "Your fighter is upset at first, but gradually realizes the truth in your sage advice."),
             new DailyEventChoice("Wish them well and move on.",
                                  DailyEvent_CallOfTheSpotlight.Action_Deny,
                                  "With a hearty hug and shove out the door, you send the boxer on their way to musical greatness . . . or obscurity."));

    /// <summary>
    /// This array must be declared after every event field. Static field initializers within one
    /// file run in textual order, so if it came earlier its elements would still be null. Only the
    /// 30 events listed here are reset daily, offered by the random roll, or found by name.
    /// </summary>
    private static readonly DailyEvent[] dailyEvents = new[]
    {
        AHeftyNewChallengerApproaches,
        ASealedPackage,
        ExcellentWeatherConditions,
        SkillTrainingDiscount,
        Sponsorship,
        SchedulingConflict,
        LateNight,
        LocalPartnership,
        CommunityRecognition,
        DownAndOut,
        MyCarpenterUncle,
        InTheZone,
        AGoodNightsSleep,
        AnOldFlame,
        AnEerieFeeling,
        ImitationAccessory,
        LoanSharks,
        WinnersTicket,
        CaffeineOverdose,
        TimeIsGold,
        CharmAndCharisma,
        JuiceRumor,
        DabblingInPhilanthropy,
        StyleExperimentation,
        TrinketJane,
        SurprisePackage,
        ApocalypticWeather,
        SkillTrainingPriceHike,
        WeirdSponsorship,
        CallOfTheSpotlight
    };

    #endregion


    /// <summary>
    /// ToList copies the array into a new list. Adding or removing items in the result leaves
    /// dailyEvents unchanged, but the event objects themselves are shared.
    /// </summary>
    public static List<DailyEvent> DailyList()
    {
        return dailyEvents.ToList();
    }

    /// <summary>
    /// Returns the highest reputation among owned boxers. Enumerable.Max throws
    /// InvalidOperationException on an empty sequence, so at least one boxer must be owned.
    /// </summary>
    private static float GetReputation()
    {
        return GameData.GetOwnedBoxers().Max(boxer => boxer.GetReputation());
    }

    public static void OnDailyReset(int elapsedDays)
    {
        // Passes the same elapsedDays value to each listed event, in array order.
        dailyEvents.ForEach(dailyEvent => { dailyEvent.OnDailyReset(elapsedDays); });

        // The game is saved after the reset in every mode except StoryMode.
        if (GameData.GetGameMode() != GameMode.StoryMode)
        {
            GameData.Save();
        }
    }

    /// <summary>
    /// The chance is rolled first, so reputation and requirements are only evaluated when the roll
    /// hits. A Random.value of 0.03 continues; 0.2 returns false straight away.
    /// </summary>
    public static bool TryGetDailyEvent(out DailyEvent dailyEvent)
    {
        // 5% chance to get a daily event
        if (UnityEngine.Random.value > dailyEventChance)
        {
            // A missed roll leaves dailyEvent null and records nothing as played.
            dailyEvent = null;
            return false;
        }

        // Check for requirements
        var rep = (int)GetReputation();
        // Reputation is truncated toward zero before the check, so 47.9 is tested as 47. The Where
        // is lazy and is enumerated again by Count and by RandomSubset, so RequirementsMet runs on
        // both passes.
        var matchedDailyEvents = dailyEvents.Where(de => de.RequirementsMet(rep));
        // MoreLinq's RandomSubset(1) draws one of the matching events at random. When nothing
        // matches, the result is null.
        dailyEvent = matchedDailyEvents.Count() > 0 ? matchedDailyEvents.RandomSubset(1).FirstOrDefault() : null;

        // Only an event that was actually chosen is recorded through AddEventPlayed.
        if(dailyEvent.NotNull())
            GameData.AddEventPlayed(dailyEvent.Name);

        // Returns false both after a missed roll and when no event meets its requirements. In both
        // cases dailyEvent is null.
        return dailyEvent != null;
    }

    /// <summary>
    /// Looks an event up by name, skipping the random roll but still requiring RequirementsMet with
    /// the second argument true.
    /// </summary>
    public static bool TryGetDailyEvent(string name, out DailyEvent dailyEvent)
    {
        var rep = (int)GetReputation();
        // Names are compared with ==, an exact, case-sensitive match, and the first match in array
        // order wins.
        dailyEvent = dailyEvents.ToList().FirstOrDefault(a => a.Name == name);

        // An unknown name returns false and records nothing.
        if (dailyEvent == null)
            return false;

        // This log evaluates requirements with a reputation of 999, not the real one. It can
        // therefore report true while the check below fails.
        Debug.Log($"{dailyEvent.Name}, requirements are {dailyEvent.RequirementsMet(999, true)}");
        // Check for requirements
        if (!dailyEvent.RequirementsMet(rep, true))
            return false;

        // Reached only after the requirement check passes, so a rejected event is never recorded
        // as played.
        if(dailyEvent.NotNull())
            GameData.AddEventPlayed(dailyEvent.Name);

        return dailyEvent != null;
    }

    /// <summary>
    /// Hands out the shared array itself, not a copy. Assigning into it changes the catalogue for
    /// every other method here.
    /// </summary>
    public static void GetDailyEvents(out DailyEvent[] dailyEventsList)
    {
        dailyEventsList = dailyEvents;
    }

    /// <summary>
    /// Skips both the roll and the requirement check. A name that matches is still recorded as
    /// played.
    /// </summary>
    public static bool ForceDailyEvent(string name, out DailyEvent dailyEvent)
    {
        dailyEvent = dailyEvents.ToList().FirstOrDefault(a => a.Name == name);

        if(dailyEvent.NotNull())
            GameData.AddEventPlayed(dailyEvent.Name);

        return dailyEvent != null;
    }

    /// <summary>
    /// Changes no game state and returns the first outcome text, or null when the array is empty.
    /// </summary>
    private static string Action_Null(string[] possibleOutcomesTexts)
    {
        // Did nothing
        return possibleOutcomesTexts.FirstOrDefault();
    }

    /// <summary>
    /// Shuffles each owned boxer's values for attributes 0 to 7 among those same attributes, so
    /// every boxer keeps the same set of numbers. For example, stats 10, 20, … 80 come back in a
    /// new order across the eight attributes.
    /// </summary>
    private static string Action_UnexpectedPolymorph(string[] possibleOutcomesTexts)
    {
        var attributes = new List<float>();
        foreach (var boxer in GameData.GetOwnedBoxers())
        {
            // The list is reused across boxers. Clearing it keeps indexes 0 to 7 tied to the
            // current boxer; without it, later boxers would be given values from earlier ones.
            attributes.Clear();

            // Casting 0 to 7 to BoxerAttributes assumes the enum has underlying values 0 to 7, and
            // this loop and the write-back loop must use the same count.
            for (var i = 0; i < 8; i++)
            {
                attributes.Add(boxer.GetStatValueByBoxerAttributes((BoxerAttributes)i));
            }

            // Utils.Shuffle is called on the list itself and its result is not kept. The loop
            // below reads the list after this call.
            Utils.Shuffle(attributes);

            for (var i = 0; i < 8; i++)
            {
                // Index i of the shuffled list is written to attribute i, which completes the
                // permutation for this boxer.
                boxer.SetStatValueByBoxerAttributes((BoxerAttributes)i, attributes[i]);
            }
        }

        return possibleOutcomesTexts.FirstOrDefault();
    }
}
