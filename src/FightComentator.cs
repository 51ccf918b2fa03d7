/*
 * Plays commentator voice lines with subtitles during a fight. Each instance registers in a static
 * set while enabled. The public OnConditionTriggered picks a random idle commentator. The
 * protected overload then chooses a dialogue for the condition, subject to three cooldowns (any
 * line, same condition, same clip) kept in static fields. Only one line plays at a time across all
 * instances, because the running coroutine is held in a static field and cleared when PlayDialogue
 * ends. PlayDialogue loads the clip through Addressables, switches to a talking action, shows the
 * text and waits for the audio to stop. It then releases the clip and returns the commentator to
 * idle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Febucci.UI;
using MoreLinq; 
using NoxLibrary; 
using UnityEngine.AddressableAssets; 
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine;

namespace wcbm
{
    public class FightComentator : MonoBehaviour
    {
        /// <summary>
        /// Maps each condition to its dialogue identifiers and the realtimeSinceStartup of each
        /// one's last play. There is at most one entry per identifier, as kept by SetLastPlayTime.
        /// </summary>
        protected static Dictionary<FightCommentatorDialogueCondition, List<(string identifier, float playTime)>> playTimes =
            new Dictionary<FightCommentatorDialogueCondition, List<(string, float)>>();

        protected static HashSet<FightComentator> Instances = new HashSet<FightComentator>();
        
        [SerializeField] protected AudioSource       audioSource;
        [SerializeField] protected TextAnimatorPlayer textAnimatorPlayer;
        [SerializeField] protected CustomAnimator    customAnimator;

        protected static float lastPlayTime_Any;
        /// <summary>
        /// One letter from A to F (65 is 'A', and Random.Range with ints excludes 6). It is static,
        /// so the last commentator to run Start sets it for all of them.
        /// </summary>
        protected static string commentatorID;

        protected static EasyCoroutine playDialogueCoroutine;
        
        private float commentatorVolume;

        protected void OnEnable()
        {
            Instances.Add(this);
        }

        protected void OnDisable ()
        {
            Instances.Remove(this); 
        }
        
        protected virtual void Awake()
        {
            if (!DataManager.TryLoadSettings(out SettingsData settings))
                settings = new SettingsData();

            // The voice volume is read once here, so later volume changes are not reflected in
            // this field.
            commentatorVolume = App.AudioManager.VoiceVolume;
        }

        protected virtual void Start()
        {
            commentatorID = ((char)(65 + UnityEngine.Random.Range(0, 6))).ToString();
        }

        public static bool OnConditionTriggered(FightCommentatorDialogueCondition condition, bool standUp, float remainingRoundTime)
        {
            // No lines during story dialogue or in the last 3 seconds of a round.
            if (StoryManager.IsActive() && StoryManager.IsDialoguePlaying())
                return false;

            if (remainingRoundTime <= 3f)
                return false;
            //First try to find any idle commentator that plays the line.
            var commentator = Instances.Where(c => c.customAnimator.Action.ToLower() == "default_idle").RandomOrDefault();
            if (!commentator)
                return false;

            return OnConditionTriggered(condition, standUp, commentator);
        }
        
        protected static bool OnConditionTriggered(FightCommentatorDialogueCondition condition, bool standUP, FightComentator commentator)
        {
            //Find valid dialogue
            if (playDialogueCoroutine != null 
                || lastPlayTime_Any + FightCommentatorDialoguesSO.MinInterval_Any > Time.realtimeSinceStartup)
                return false;

            FightCommentatorDialogue dialogue;
            // This condition has played before, so the same-condition and same-clip cooldowns
            // apply.
            if (playTimes.TryGetValue(condition, out var list) && list.Any())
            {
                // The same-condition cooldown runs from the most recent play time in the list.
                if (list.Max(tuple => tuple.playTime) + FightCommentatorDialoguesSO.MinInterval_SameCondition > Time.realtimeSinceStartup)
                    return false;
                
                //Choose condition with not played clips
                var query = FightCommentatorDialoguesSO.GetConditionDialogues(condition)
                                                       .Where(dialogue => GetLastPlayTime(list, dialogue.Identifier)
                                                                        + FightCommentatorDialoguesSO.MinInterval_SameClip
                                                                        < Time.realtimeSinceStartup);
                if (!query.Any())
                    return false;
                
                dialogue = query.Random();
            }
            else 
                dialogue = FightCommentatorDialoguesSO.GetConditionDialogues(condition).Random();

            // Recorded before playback starts, so a clip that later fails to load still counts
            // toward the cooldowns.
            SetLastPlayTime(condition, dialogue.Identifier);
            // The coroutine is kept in the static field, which blocks every other trigger until
            // PlayDialogue disposes it.
            EasyCoroutine.StartNew(ref playDialogueCoroutine, commentator.PlayDialogue(dialogue, standUP));

            return true;
        }

        protected IEnumerator PlayDialogue(FightCommentatorDialogue dialogue, bool standUP)
        {
            // The voice-over path depends on the shared commentatorID.
            var vo_clip = dialogue.GetVOPath(commentatorID);

            AsyncOperationHandle<AudioClip> handle;
            // The load call sits in its own try, and the handle is yielded outside it, because C#
            // forbids yield return inside a try block that has a catch clause.
            try
            {
                handle = Addressables.LoadAssetAsync<AudioClip>(vo_clip);
            }
            catch (System.Exception)
            {
                // The static slot must be freed here, or no commentator could ever play again.
                EasyCoroutine.Dispose(ref playDialogueCoroutine);
                yield break;
            }

            yield return handle;
            
            // When no clip is loaded, the animation and text steps are skipped and the slot is
            // freed below.
            if (handle.Result)
            {
                if (standUP)
                {
                    // The standing variant queues a talking loop after the stand-up action.
                    customAnimator.SetAction("Default_StandTalk", true, false);
                    customAnimator.Enqueue("Default_StandTalkLoop", false);
                }
                else
                {
                    customAnimator.SetAction("Default_Talking", true, false);
                }
                
                try
                {
                    textAnimatorPlayer.ShowText(dialogue.DialogueLine);
                    
                }
                catch (System.Exception)
                {
                    Debug.LogError("Error while showing: " + dialogue.DialogueLine + ".");
                }
                
                var curCommentatorVolume = commentatorVolume;
                var masterVolume = App.AudioManager.MasterVolume; 

                App.AudioManager.PlayCommentator(clip: handle.Result, 2.5f, 0);

                // Waits until the audio manager reports that commentator audio has stopped.
                yield return new WaitWhile(() => App.AudioManager.IsCommentatorPlaying());

                // Released only after playback, so the clip stays loaded while it plays.
                Addressables.Release(handle);
                
                try
                {
                    textAnimatorPlayer.StartDisappearingText();
                }
                catch (System.Exception)
                {
                    Debug.LogError("Error while showing: " + dialogue.DialogueLine + ".");
                }
                
                if (standUP)
                {
                    // Reverses the stand-up and queues a return to idle.
                    customAnimator.SetAction("Default_StandTalk", true, true);
                    customAnimator.Enqueue("Default_Idle", false);
                }
                else
                {
                    customAnimator.SetAction("Default_Idle", true);
                }
            }

            // Frees the single playback slot so the next trigger can run.
            EasyCoroutine.Dispose(ref playDialogueCoroutine);
        }

        /// <summary>
        /// Adds the identifier under the condition, or updates its time. lastPlayTime_Any is
        /// assigned only in the add branch, when the identifier first appears for this condition.
        /// </summary>
        protected static void SetLastPlayTime(FightCommentatorDialogueCondition condition, string id)
        {
            if (!playTimes.TryGetValue(condition, out var list))
                playTimes.Add(condition, list = new List<(string, float)>());
            
            var index = list.FindIndex(tuple => tuple.identifier == id);
            if (index >= 0)
                list[index] = (id, Time.realtimeSinceStartup);
            else 
                list.Add((id, lastPlayTime_Any = Time.realtimeSinceStartup));
        }
        protected static float GetLastPlayTime(List<(string identifier, float playTime)> list, string id)
        {
            // A missing identifier yields the default tuple, whose playTime is 0.
            return list.SingleOrDefault(tuple => tuple.identifier == id).playTime;
        }
    }
}
