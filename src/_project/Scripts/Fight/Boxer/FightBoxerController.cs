/*
 * Runs one boxer's side of a fight: stamina regeneration, punch timing, hit, block and dodge
 * results, knockouts, HP and stamina bars, and the AI tactic choice. SetupBoxer(Boxer,
 * FightSceneController) must run first, because most members read sceneController, boxer or
 * boxerModel. Each unpaused frame, Update calls FightUpdate while the scene reports an ongoing
 * fight and HP is above zero. FightUpdate spends stamina and calls Punch, which hands the attack
 * to the scene controller. The public Dodge, Evade, Block, TakeHit and DamagedOpponent methods
 * apply an attack's outcome to each boxer. The CurHP and CurST setters clamp their values and keep
 * the on-screen bars in step, and in story mode AddHP can hold HP at a floor and end the match
 * early.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NoxLibrary;
using TMPro;
using static NoxLibrary.Mathn;
using Image = UnityEngine.UI.Image;
using System.Linq;

namespace wcbm
{

    public class FightBoxerController : MonoBehaviour
    {

        /// <summary>
        /// Replaced by a new model in SetupBoxer, so any value set in the inspector does not
        /// survive fight setup.
        /// </summary>
        [SerializeField] private FightBoxerModel boxerModel;
        [SerializeField] private ParticleSystem hitParticles;
        [SerializeField] private ParticleSystem swabParticles;
        [SerializeField] private ParticleSystem iceParticles;
        [SerializeField] private Animator hpAnimator;
        [SerializeField] private Image hpBar;
        [SerializeField] private Image stBar;
        [SerializeField] private TMP_Text boxerName;
        [SerializeField] private DamageNumbers damageNumbers;
        [SerializeField] private ComboHitCounter comboHitCounter;
        [SerializeField] private FightBoxerAnimator boxerAnimator;
        /// <summary>
        /// Passed as the volume argument to every sound effect this class plays, except the
        /// round-end bell.
        /// </summary>
        [SerializeField] private float sfxVolumeAdjust = 1.2f;

        private FightSceneController sceneController;
        private Boxer boxer;

        /// <summary>
        /// Energy percentage read from the boxer on the first fight setup only. Later setups and
        /// ResetStamina reuse it, so stamina keeps restarting from the energy the boxer had when
        /// first set up.
        /// </summary>
        private float previousEnergyValue;
        private bool isFirstSetup = true;

        /// <summary>
        /// Public so that FightBoxerModel can set it once trainer stat modifiers have been applied.
        /// Its true value stops that model from applying those modifiers again.
        /// </summary>
        public bool appliedStaffFightEffects;

        public FightBoxerModel Model
        {
            get { return boxerModel; }
        }

        public ComboHitCounter ComboHitCounter
        {
            get { return comboHitCounter; }
        }


        public FightBoxerAnimator Animator
        {
            get { return boxerAnimator; }
        }

        public Image HpBar
        {
            get { return hpBar; }
        }
        public Image StBar
        {
            get { return stBar; }
        }

        /// <summary>
        /// The scene controller's result is seen from the player's side. For the opponent, Winner
        /// and Loser are swapped, and any other result is returned unchanged.
        /// </summary>
        public FightResult GetFightResult()
        {
            if (sceneController.PlayerController != this)
            {
                switch (sceneController.GetFightResult)
                {
                    case FightResult.Winner:
                        return FightResult.Loser;
                    case FightResult.Loser:
                        return FightResult.Winner;
                }
            }
            return sceneController.GetFightResult;
        }

        public int RoundsBoxed
        {
            get { return sceneController.CurrentRound; }
        }

        /// <summary>
        /// Changes HP by value, which is negative for damage, and returns the change that really
        /// happened after clamping and story-mode floors. With countForScoring set, the real change
        /// is also counted in HPLostDuringRound.
        /// </summary>
        public float AddHP(float value, bool countForScoring = false)
        {
            float prevHP = CurHP;


            if (StoryManager.IsActive())
            {

                // These story conditions put a floor at half of MaxHP. Example: MaxHP 100, CurHP
                // 60, value -20 gives a hypothetical 40/100 = 0.4, so HP is set to 50 and AddHP
                // returns -10.
                if(StoryManager.GetActionIdentifier_MatchHalfway() == true || StoryManager.GetActionIdentifier_MatchHalfwayKO() == true || StoryManager.GetActionIdentifier_Disqualification() == true)

                {
                    float hypotheticalHP = CurHP + value;
                    float tempHPFloat = hypotheticalHP / MaxHP;
                    // The floor is also applied when HP is already at or below half before the
                    // change. In that case even a gain that leaves the ratio at 0.5 or less resets
                    // HP to exactly half.
                    if (tempHPFloat <= 0.5f)
                    {                        
                        CurHP = MaxHP * 0.5f;

                    } else { 
                    CurHP += value;
                    }
                } else if(StoryManager.GetActionIdentifier_MatchThreeQuarters() == true)
                {
                    // The same floor rule at a quarter of MaxHP. Example: MaxHP 200, CurHP 60,
                    // value -20 gives 40/200 = 0.2, so HP becomes 50.
                    float hypotheticalHP = CurHP + value;
                    float tempHPFloat = hypotheticalHP / MaxHP;
                    if (tempHPFloat <= 0.25f)
                    {                        
                        CurHP = MaxHP * 0.25f;

                    } else { 
                    CurHP += value;
                    }
                }
                else
                {
                    CurHP += value;
                }

                // Both checks read hpBar.fillAmount, which the CurHP setter has just updated. They
                // must therefore run after the HP change.
                StoryModeDisqualification();
                StoryModeMatchHalfway();

            }
            else
            {
                CurHP += value;
            }

            // Differs from value whenever clamping or a floor applied. Example: CurHP 5 and value
            // -20 clamp to 0, so the result is -5.
            var actualValue = CurHP - prevHP;
            if (countForScoring)
                HPLostDuringRound -= actualValue;
            return actualValue;
        }

        /// <summary>
        /// Reset to zero in BeginFight. TakeHit adds to it through AddHP.
        /// </summary>
        public float HPLostDuringRound { get; protected set; }

        protected float _curHP;
        public float CurHP
        {
            get { return _curHP; }
            protected set
            {
                // Stores HP clamped to [0, MaxHP]. The bar fill is 0 only at zero HP; otherwise it
                // is at least 0.02, so a nearly empty bar stays visible. Example: 1 of 100 HP
                // shows 0.02, not 0.01.
                hpBar.fillAmount = (_curHP = Clamp(value, 0, MaxHP)) <= 0 ? 0 : AtLeast(_curHP / MaxHP, 0.02f);
            }
        }

        protected float _curST;
        public float CurST
        {
            get { return _curST; }
            set
            {

                // The bar uses the same clamp and the same 0.02 minimum fill as HP.
                stBar.fillAmount = (_curST = Clamp(value, 0, MaxST)) <= 0 ? 0 : AtLeast(_curST / MaxST, 0.02f);
                // Tiredness has hysteresis. With StaminaLoss 10, a fresh boxer becomes tired below
                // 10 stamina, and a tired one recovers only at 20 or above. This stops it
                // flickering between states while stamina regenerates.
                IsTired = (IsTired && CurST < boxerModel.StaminaLoss * 2) ||
                          (!IsTired && CurST < boxerModel.StaminaLoss);
                if (IsTired)
                    GotTired = true;
            }
        }
        public float MaxHP
        {
            get { return boxerModel.Hp; }
        }
        public float MaxST
        {
            get { return boxerModel.Stamina; }
        }

        public float BlockBreaking
        {
            get { return boxerModel.BlockBreaking; }
        }
        public float BlockResisting
        {
            get { return boxerModel.BlockResist; }
        }

        public int PunchesThrown { get; private set; }
        public int PunchesSuccess { get; private set; }
        public int PunchesSuccessInRound { get; private set; }
        public int EvadedInMatch { get; private set; }
        public int EvadedInRound { get; private set; }

        public int CritsInMatch { get; private set; }
        public int BlocksInMatch { get; private set; }



        public float HighestDamage { get; private set; }
        public float DamageTaken { get; private set; }
        public float DamageDealt { get; private set; }
        public bool TookCritLastRound { get; private set; }

        public float TimeToNextPunch { get; private set; }

        public BoxerAnim CurrentAnim
        {
            get { return boxerAnimator.CurrentAnim; }
        }

        public bool IsIdle
        {
            // Tired counts as idle, so a tired boxer can still punch, block and dodge if it has
            // the stamina.
            get { return CurrentAnim == BoxerAnim.Idle || CurrentAnim == BoxerAnim.Tired; }
        }

        public bool GotTired { get; private set; }
        public bool IsTired { get; private set; }

        public bool HasSTForPunch
        {
            // The full punch cost. FightUpdate charges only 0.75 of it for a jab, but still
            // requires the full amount before any punch.
            get { return CurST >= boxerModel.StaminaLoss; }
        }

        public Boxer Boxer
        {
            get { return boxer; }
        }

        public FightTactic CurrentTactic { get; set; }

        private TacticsStrategy tacticsStrategy;

        private bool isOpponent;

        private FightBoxerSkill boxerSkillController;
        public FightBoxerSkill BoxerSkillController
        {
            get { return boxerSkillController; }
        }

        public FightBoxerController OpposingBoxer
        {
            get
            {
                // Resolves through the scene controller on every call, so it follows whichever
                // controller the scene holds in the other slot.
                return !isOpponent ? sceneController.OpponentController : sceneController.PlayerController;
            }
        }

        private bool isPauseState = false;
        public bool PauseState
        {
            get { return isPauseState; }
            set { isPauseState = value; }
        }

        /// <summary>
        /// Prepares this boxer for a fight. isOpponent must be known before the model is built,
        /// because the model skips trainer and trinket bonuses for the opponent.
        /// </summary>
        public void SetupBoxer(Boxer boxer, FightSceneController controller)
        {
            this.boxer = boxer;
            sceneController = controller;
            isOpponent = this == controller.OpponentController;

            // The model's constructor reads this.Boxer, so the boxer field has to be assigned
            // before this line.
            boxerModel = new FightBoxerModel(this, controller.BoxerSettings, isOpponent);
            CurHP = boxerModel.Hp;

            if (isFirstSetup)
            {
                previousEnergyValue = boxer.GetEnergy();
                isFirstSetup = false;
            }

            // Stamina starts as the energy percentage of the maximum. Example: MaxST 200 and
            // energy 60 give 120.
            CurST = MaxST * previousEnergyValue / 100;

            GotTired = false;

            ResetMatchStats();

            sceneController.LogFight(this, $"HP: {CurHP}, STA: {CurST}");

            boxerName.text = boxer.GetFullName();
            boxerAnimator.SetupSpritesheets(boxer);
            boxerAnimator.Play(BoxerAnim.Idle, true);

            boxerSkillController = GetComponent<FightBoxerSkill>();

            // Both handlers put the boxer back into Idle or Tired after any animation other than
            // KO, so the KO pose stays in place.
            boxerAnimator.OnAnimationFinished += BoxerAnimator_OnAnimationFinished;

            boxerAnimator.OnNoAnimationsRunning += BoxerAnimator_OnNoAnimationsRunning;

        }

        private void BoxerAnimator_OnNoAnimationsRunning()
        {
            //make sure boxer are always idle
            if (CurrentAnim != BoxerAnim.KO)
            {
                boxerAnimator.Play(IsTired ? BoxerAnim.Tired : BoxerAnim.Idle, true);
            }
        }
        /// <summary>
        /// A lighter setup for showing a boxer without a fight scene. It builds no model, stats or
        /// animation hooks. A customization part index of 2 on either arm marks the boxer as
        /// orthodox before the sprites load.
        /// </summary>
        public void SetupBoxer(Boxer boxer)
        {
            if (boxer.GetBoxerCustomization().tattooArm.partIndex == 2 ||
                boxer.GetBoxerCustomization().bandagesArm.partIndex == 2)
            {
                boxer.SetOrthodox(true);
            }
            boxerAnimator.SetupSpritesheets(boxer);
            boxerAnimator.SetIdle();
        }

        private void BoxerAnimator_OnAnimationFinished()
        {
            if (CurrentAnim != BoxerAnim.KO)
            {
                boxerAnimator.Play(IsTired ? BoxerAnim.Tired : BoxerAnim.Idle, true);
            }
        }

        /// <summary>
        /// Clears the whole-match counters and the combo display. PunchesSuccessInRound is left for
        /// ResetPunchesEvadeRounds.
        /// </summary>
        private void ResetMatchStats()
        {
            PunchesThrown = 0;
            PunchesSuccess = 0;
            EvadedInMatch = 0;
            EvadedInRound = 0;
            HighestDamage = 0;
            DamageTaken = 0;
            DamageDealt = 0;
            CritsInMatch = 0;
            BlocksInMatch = 0;
            comboHitCounter.Reset();
        }

        /// <summary>
        /// Picks the item the AI uses between rounds, checking in priority order: HP boost below
        /// 40% HP, stamina boost below 40% stamina, instant HP regen below 80% HP, instant stamina
        /// regen below 80% stamina, then instant HP regen at any missing HP. Example: 30/100 HP
        /// with the HP boost allowed gives the HP boost. If no check passes, instant stamina regen
        /// is returned even when canUseItem would reject it.
        /// </summary>
        public int ChooseBonusItem(Func<int, bool> canUseItem)
        {
            var ID = EndOfRoundUI.ITEM_INSTANT_ST_REGEN;
            if (CurHP < MaxHP * 0.4f && canUseItem(EndOfRoundUI.ITEM_HP_BOOST))
                ID = EndOfRoundUI.ITEM_HP_BOOST;
            else if (CurST < MaxST * 0.4f && canUseItem(EndOfRoundUI.ITEM_ST_BOOST))
                ID = EndOfRoundUI.ITEM_ST_BOOST;
            else if (CurHP < MaxHP * 0.8f && canUseItem(EndOfRoundUI.ITEM_INSTANT_HP_REGEN))
                ID = EndOfRoundUI.ITEM_INSTANT_HP_REGEN;
            else if (CurST < MaxST * 0.8f && canUseItem(EndOfRoundUI.ITEM_INSTANT_ST_REGEN))
                ID = EndOfRoundUI.ITEM_INSTANT_ST_REGEN;
            else if (CurHP < MaxHP * 1f && canUseItem(EndOfRoundUI.ITEM_INSTANT_HP_REGEN))
                ID = EndOfRoundUI.ITEM_INSTANT_HP_REGEN;

            return ID;
        }

        /// <summary>
        /// Called at the start of a round. Sets the first punch delay and clears the per-round HP
        /// loss and crit flag.
        /// </summary>
        public void BeginFight()
        {
            TimeToNextPunch = sceneController.GetPunchInterval(this);
            HPLostDuringRound = 0;
            TookCritLastRound = false;
        }


        private void Update()
        {

            if (isPauseState == false)
            {

                if (sceneController && sceneController.IsFightOngoing)
                {
                    if (CurHP > 0)
                    {
                        FightUpdate();
                    }
                }

                {
                    // Switches between the Idle and Tired loops whenever IsTired changes. This
                    // runs even when no fight is ongoing.
                    if (CurrentAnim == BoxerAnim.Idle && IsTired)
                    {
                        boxerAnimator.Play(BoxerAnim.Tired, true);
                    }
                    else if (CurrentAnim == BoxerAnim.Tired)
                    {
                        if (!IsTired)
                            boxerAnimator.Play(BoxerAnim.Idle, true);
                    }
                }
            }
        }


        /// <summary>
        /// One frame of combat for this boxer: stamina regeneration scaled by frame time, then an
        /// attempt to punch.
        /// </summary>
        private void FightUpdate()
        {
            CurST = Clamp(CurST + (boxerModel.StaminaRecovery * Time.deltaTime), 0, MaxST);

            // A punch needs all of the following: the timer has expired, the boxer can pay for a
            // punch, both boxers are idle, and either this timer is further past zero than the
            // opponent's or the opponent cannot punch. When both timers have run out, the one
            // waiting longer attacks first, so the two boxers never swing in the same frame.
            if ((TimeToNextPunch -= Time.deltaTime) <= 0 && HasSTForPunch && IsIdle && OpposingBoxer.IsIdle &&
                (TimeToNextPunch < OpposingBoxer.TimeToNextPunch || !OpposingBoxer.HasSTForPunch))
            {
                // 70% of punches are jabs, which cost 0.75 of StaminaLoss instead of the full
                // amount.
                var isJab = UnityEngine.Random.value < .7f;
                CurST -= boxerModel.StaminaLoss * (isJab ? .75f : 1);
                TimeToNextPunch = sceneController.GetPunchInterval(this);
                Punch(isJab);
            }
        }

        private void Punch(bool isJab)
        {

            // While story dialogue plays, the punch is dropped. FightUpdate has already taken the
            // stamina and reset the timer by then.
            if (!StoryManager.IsDialoguePlaying())
            {

                PunchesThrown++;

                // Starts the swing animation before CheckAttack. TakeHit reads the attacker's
                // current animation to choose a directional reaction.
                boxerAnimator.Play(
                    isJab
                        ? UnityEngine.Random.value < .5f ? BoxerAnim.HookLRAJab : BoxerAnim.RightJab
                        : UnityEngine.Random.value < .5f
                            ? BoxerAnim.RightHook
                            : BoxerAnim.LeftHook, false);


                // Random.Range with integers excludes the upper bound, so this picks a variant
                // numbered 1 to 7.
                App.AudioManager.PlaySfx($"Swing-woosh {UnityEngine.Random.Range(1, 8)}", sfxVolumeAdjust);
                sceneController.CheckAttack(this, isJab);
            }
        }

        /// <summary>
        /// Applies a landed or blocked hit to this boxer, the defender. It updates HP, the
        /// attacker's damage and crit stats, records, the reaction animation, the HP bar effects,
        /// the combo counter and the floating damage number.
        /// </summary>
        public void TakeHit(float damage, float unblockedDamage, bool blocked, bool isCrit, FightBoxerController attacker)
        {
            var punchIndex = UnityEngine.Random.Range(1, 6);
            App.AudioManager.PlaySfx($"Punch16bit-{punchIndex}", sfxVolumeAdjust);

            // OR-assigned so that one crit in the round keeps the flag set until BeginFight clears
            // it.
            TookCritLastRound |= isCrit;

            if (isCrit)
            {
                attacker.CritsInMatch++;
                if (RecordManager.GetRecord("Critics in match") != null)
                    RecordManager.GetRecord("Critics in match").CheckRecord(attacker.Boxer, attacker.CritsInMatch);
            }

            // Counted toward HPLostDuringRound. In story mode AddHP may apply less than the full
            // damage.
            AddHP(-damage, true);

            // The knockout check comes first, so a finishing blow plays KO instead of a hit
            // reaction.
            if (CurHP <= 0)
            {
                GoKnockOutState(isCrit, attacker);
            }
            else if (blocked)
            {
                boxerAnimator.Play(BoxerAnim.BlockHit, false);
            }
            else
            {
                // Hooks produce the matching side reaction. Any other attacker animation, jabs
                // included, produces CleanHit.
                switch (attacker.Animator.CurrentAnim)
                {
                    case BoxerAnim.LeftHook:
                        boxerAnimator.Play(BoxerAnim.HitLeft, false);
                        break;
                    case BoxerAnim.RightHook:
                        boxerAnimator.Play(BoxerAnim.HitRight, false);
                        break;
                    default:
                        boxerAnimator.Play(BoxerAnim.CleanHit, false);
                        break;
                }
            }

            sceneController.LogFight(this, $"Took damage: {damage}");

            // DamageTaken and DamageDealt add the damage passed in, not the possibly smaller
            // amount AddHP really applied.
            DamageTaken += damage;

            attacker.DamageDealt += damage;

            if (RecordManager.GetRecord("Damage in match") != null)
                RecordManager.GetRecord("Damage in match").CheckRecord(attacker.Boxer, (int)attacker.DamageDealt);

            if (hpAnimator != null)
            {
                // Delays the bar shake and hit particles by 0.15 seconds.
                sceneController.Scheduler(() =>
                {
                    hpAnimator?.Play("Damaged");
                    hitParticles.Play();
                }, 0.15f);
            }
            comboHitCounter.OnBoxerTakenHit();

            if (blocked)
            {
                damageNumbers.ShowBlockedDamage(damage, unblockedDamage);
            }
            else if (isCrit)
            {
                damageNumbers.ShowCriticalDamage(damage);
            }
            else
            {
                damageNumbers.ShowRegularDamage(damage);
            }
        }

        /// <summary>
        /// Plays the fall sound and then resolves the knockout. In story mode a pending scene for
        /// this outcome runs first, and the knockout is handed to the scene controller only when
        /// that scene's callback fires.
        /// </summary>
        public void GoKnockOutState(bool isCrit, FightBoxerController attacker)
        {
            App.AudioManager.PlaySfx("Knockdown-body fall", sfxVolumeAdjust);

            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                if ((!isOpponent && StoryManager.GetActionIdentifier_PlayerLose() == true) || (isOpponent && StoryManager.GetActionIdentifier("Player_Win") == true))
                {

                    // Runs after the story scene, closing its dialogue and then reporting the
                    // knockout.
                    StoryManager.SetCustomCallback(() =>
                    {
                        StoryManager.SetDialoguePlaying(false);
                        StoryManager.DisableStoryDialogueUI();
                        sceneController.KnockedOut();

                    });

                    StoryManager.PlayNextScene();
                    // Fight progression stops while the scene plays, and timeScale is set back to
                    // 1 so the scene runs at normal speed.
                    sceneController.ForceFightProgression(false);
                    Time.timeScale = 1;


                    // In this branch only the player's boxer shows the KO animation.
                    if (isOpponent != true)
                    {
                        boxerAnimator.Play(BoxerAnim.KO, false);
                    }

                }
                else
                {
                    boxerAnimator.Play(BoxerAnim.KO, false);
                    sceneController.KnockedOut();
                }
            }
            else
            {
                boxerAnimator.Play(BoxerAnim.KO, false);
                sceneController.KnockedOut();
            }

            // Counts only a critical knockout of the opponent.
            if (isOpponent & isCrit)
                AchievementsManager.GetAchievement("Critical Thinker").SetProgressIfHigher(1);

            if (RecordManager.GetRecord("Critics in match") != null)
                RecordManager.GetRecord("Critics in match").CheckRecord(attacker.Boxer, attacker.CritsInMatch);
        }

        public void ResetStamina()
        {
            CurST = MaxST * previousEnergyValue / 100;
        }

        /// <summary>
        /// Plays the dodge for this boxer as defender. Dodging a hook costs 0.75 of StaminaLoss and
        /// leans back; any other punch costs 0.5 and ducks left or right at random.
        /// </summary>
        public void Evade(BoxerAnim attackerAnim)
        {
            bool isHooking = attackerAnim == BoxerAnim.RightHook || attackerAnim == BoxerAnim.LeftHook;
            CurST -= Model.StaminaLoss * (isHooking ? 0.75f : 0.5f);
            boxerAnimator.Play(isHooking ? BoxerAnim.LeanBack : UnityEngine.Random.value < 0.5f ? BoxerAnim.DuckToLeft : BoxerAnim.DuckToRight, false);
            App.AudioManager.PlaySfx("Dodge 1", sfxVolumeAdjust);
            damageNumbers.ShowText(LocalizationManager.RealtimeTextLocalization("Dodge"));
            AddsPunchesEvaded();
        }

        public bool Dodge()
        {
            // Chance is Dodging times the tactic multiplier. Example: Dodging 0.2 under
            // BideYourTime gives 0.4. The boxer must also be idle and hold at least one punch's
            // stamina.
            return IsIdle && CurST >= Model.StaminaLoss && UnityEngine.Random.value <= Model.Dodging * GetDodgeBlockChanceMultiplier();
        }

        /// <summary>
        /// The same multiplier scales both dodge and block chances. Riskier tactics lower it, and
        /// BideYourTime doubles it.
        /// </summary>
        public float GetDodgeBlockChanceMultiplier()
        {
            switch (CurrentTactic)
            {
                case FightTactic.TakeRisks:
                    return 0.3f;
                case FightTactic.StayOnTheOffensive:
                    return 0.5f;
                case FightTactic.BideYourTime:
                    return 2;
                case FightTactic.Neutral:
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Depends on the defender's tactic, not on the attacker's. A defender using TakeRisks is
        /// crit four times as often.
        /// </summary>
        public float GetCritChanceMultiplier(FightBoxerController defender)
        {
            switch (defender.CurrentTactic)
            {
                case FightTactic.TakeRisks:
                    return 4;
                default:
                    return 1;
                case FightTactic.Neutral:
                case FightTactic.BideYourTime:
                case FightTactic.StayOnTheOffensive:
                    return 1;
            }
        }

        /// <summary>
        /// Rolls a block for this boxer against attacker. The stamina cost is the attacker's
        /// breaking reduced by this boxer's resistance. Example: breaking 10 and resist 0.3 cost 7.
        /// A successful block scales damage in place by BlockAmount and returns true.
        /// </summary>
        public bool Block(FightBoxerController attacker, ref float damage)
        {
            var BlockWear = attacker.BlockBreaking * (1 - BlockResisting);
            if (CurST >= BlockWear && IsIdle && UnityEngine.Random.value <= Model.BlockChance * GetDodgeBlockChanceMultiplier())
            {
                damage *= Model.BlockAmount;
                CurST -= BlockWear;
                if (RecordManager.GetRecord("Blocks in match") != null)
                    RecordManager.GetRecord("Blocks in match").CheckRecord(Boxer, ++BlocksInMatch);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Called on the attacker. A hit with zero or negative damage does not count as a success
        /// or extend the combo.
        /// </summary>
        public void DamagedOpponent(float damage)
        {
            if (damage <= 0) return;

            PunchesSuccess++;
            HighestDamage = Mathf.Max(HighestDamage, damage);
            comboHitCounter.OnBoxerSuccessfulHit();
        }

        /// <summary>
        /// Opponent only: takes the strategy for the boxer's archetype and its base tactic, then
        /// applies the stats-dependent choice.
        /// </summary>
        public void SetTactics()
        {
            if (isOpponent == false)
            {
                return;
            }
            tacticsStrategy = TacticsManager.GetTacticsStrategy(boxer.GetBoxerArchetype());
            CurrentTactic = tacticsStrategy.TacticsType;

            CheckStatsDependentStrategy();
        }

        /// <summary>
        /// Opponent only: picks a tactic from the current HP. Story overrides return early, so a
        /// chat vote cannot replace them.
        /// </summary>
        public void CheckEnduranceStrategy()
        {
            if (isOpponent == false)
            {
                return;
            }

            if (StoryManager.IsActive())
            {
                Debug.Log("Story is Active");

                if (GameData.GetCurrentStoryScenario() == StoryScenario.A_Fisticuffs_Homecoming && boxer.GetName() == "Martinez")
                {
                    CurrentTactic = FightTactic.StayOnTheOffensive;
                    return;

                }
                else if (StoryManager.GetActionIdentifier_WinByKO() == true || StoryManager.GetMustWinFight() == true ||
                StoryManager.GetActionIdentifier_MatchHalfway() == true || StoryManager.GetActionIdentifier_MatchHalfwayKO() == true)
                {

                    CurrentTactic = FightTactic.TakeRisks;

                    return;
                }
            }

            if (tacticsStrategy is TacticsEnduranceStrategy)
            {
                TacticsEnduranceStrategy strategy = (TacticsEnduranceStrategy)tacticsStrategy;

                // Walks the sets from last to first and takes the first one whose HP threshold is
                // above CurHP. Example: sets at 0.6 and 0.3 of MaxHP 100 with CurHP 25 pick the
                // 0.3 set. With CurHP 70 no set matches, and the tactic is left as it was.
                for (int i = strategy.StrategySets.Length - 1; i >= 0; i--)
                {
                    EnduranceStrategySet set = strategy.StrategySets[i];
                    float hp = boxerModel.Hp * set.EndurancePercentage;
                    if (CurHP < hp)
                    {
                        CurrentTactic = set.Tactic;
                        break;
                    }

                }
            }
            // A tactic voted in Twitch chat replaces whatever the strategy chose.
            if (TwitchChatManager.instance.IsTacticVoted == true)
            {
                CurrentTactic = TwitchChatManager.instance.VotedFightTactic;
                Debug.Log("Current Tactic was set from Twitch Poll: " + CurrentTactic);
            }
        }

        /// <summary>
        /// Compares this boxer's chosen stats with the player's. The secondary tactic is used only
        /// when this boxer's stats are strictly higher; ties keep the base tactic.
        /// </summary>
        public void CheckStatsDependentStrategy()
        {
            if (isOpponent == false)
            {
                return;
            }

            if (StoryManager.IsActive())
            {
                if (GameData.GetCurrentStoryScenario() == StoryScenario.A_Fisticuffs_Homecoming && boxer.GetName() == "Martinez")
                {
                    CurrentTactic = FightTactic.StayOnTheOffensive;
                    return;

                }
                else if (StoryManager.GetActionIdentifier_WinByKO() == true || StoryManager.GetMustWinFight() == true ||
                StoryManager.GetActionIdentifier_MatchHalfway() == true || StoryManager.GetActionIdentifier_MatchHalfwayKO() == true)
                {

                    CurrentTactic = FightTactic.TakeRisks;

                    return;
                }
            }

            if (tacticsStrategy is TacticsStatsDependentStrategy strategy)
            {
                Boxer player = sceneController.BoxerPlayer;

                var myStats = boxer.GetStatValueByBoxerAttributes(strategy.MyStats);
                var opponentStats = player.GetStatValueByBoxerAttributes(strategy.OpponentStats);

                if (myStats > opponentStats)
                {
                    CurrentTactic = strategy.SecondaryTactic;
                }
                else
                {
                    CurrentTactic = strategy.TacticsType;
                }
            }
        }


        /// <summary>
        /// Opponent only: reacts to the other boxer's last tactic. The copy strategy mirrors it,
        /// and the random strategy draws a new one.
        /// </summary>
        public void CheckOtherBoxerTacticsStrategy(FightTactic lastTactics)
        {
            if (isOpponent == false)
            {
                return;
            }

            if (StoryManager.IsActive())
            {
                if (GameData.GetCurrentStoryScenario() == StoryScenario.A_Fisticuffs_Homecoming && boxer.GetName() == "Martinez")
                {
                    CurrentTactic = FightTactic.StayOnTheOffensive;
                    return;

                }
                else if (StoryManager.GetActionIdentifier_WinByKO() == true || StoryManager.GetMustWinFight() == true ||
                StoryManager.GetActionIdentifier_MatchHalfway() == true || StoryManager.GetActionIdentifier_MatchHalfwayKO() == true)
                {

                    CurrentTactic = FightTactic.TakeRisks;

                    return;
                }

            }

            if (tacticsStrategy is TacticsCopyStrategy)
            {
                CurrentTactic = lastTactics;
            }
            else if (tacticsStrategy is TacticsRandomStrategy)
            {
                // The integer Range excludes 4, so only the enum values 0 to 3 can be drawn.
                CurrentTactic = (FightTactic)UnityEngine.Random.Range(0, 4);
            }
            if (TwitchChatManager.instance.IsTacticVoted == true)
            {
                CurrentTactic = TwitchChatManager.instance.VotedFightTactic;
                Debug.Log("Current Tactic was set from Twitch Poll: " + CurrentTactic);
            }
        }
        public void PlaySwabParticle()
        {
            swabParticles.Play();
        }

        public void StopSwabParticle()
        {
            swabParticles.Stop();
        }

        public void PlayIceParticle()
        {
            iceParticles.Play();
        }

        public void StopIceParticle()
        {
            iceParticles.Stop();
        }

        private void StoryModeMatchHalfway()
        {
            // hpBar.fillAmount serves as the HP ratio here. The 0.02 minimum fill does not affect
            // these thresholds.
            if ((hpBar.fillAmount <= 0.5f && StoryManager.GetActionIdentifier_MatchHalfway() == true) ||
                        (hpBar.fillAmount <= 0.5f && StoryManager.GetActionIdentifier_MatchHalfwayKO() == true) ||
                        (hpBar.fillAmount <= 0.25f && StoryManager.GetActionIdentifier_MatchThreeQuarters() == true))
            {
                StoryManager.SetFightConditionCompleted(true);
            }
        }


        /// <summary>
        /// When the disqualification story condition holds and HP has reached half, this rings the
        /// bell, ends the match as Loser and pauses progression until the story callback resumes
        /// it.
        /// </summary>
        private void StoryModeDisqualification()
        {
            if (hpBar.fillAmount <= 0.5f && StoryManager.GetActionIdentifier_Disqualification() == true)
            {
                App.AudioManager.PlaySfx("Round Ends-bell");
                boxerAnimator.Play(BoxerAnim.Idle);
                sceneController.ForceEndMatch(FightResult.Loser);
                StoryManager.SetCustomCallback(() =>
                {
                    StoryManager.DisableStoryDialogueUI();
                    sceneController.ForceFightProgression(true);
                });
                sceneController.ForceFightProgression(false);
            }
        }

        public void AddsPunchesEvaded()
        {
            EvadedInMatch++;
            EvadedInRound++;

        }
        /// <summary>
        /// Clears the per-round counters. The match totals are left untouched.
        /// </summary>
        public void ResetPunchesEvadeRounds()
        {
            PunchesSuccessInRound = 0;
            EvadedInRound = 0;
        }
    }
}
