/*
 * Plays music, ambiance, dialogue, commentator, sound-effect and loop audio, each on its own
 * AudioSource. Clips are registered by name into three dictionaries during Awake, and the
 * string-based play methods look names up there, logging a warning and doing nothing when a name
 * is missing. Every volume is built as masterVolume times a category volume times the caller's
 * relative volume, with extra factors for music (musicVolumeOffset) and loops (0.5). The
 * Update*Volume methods recompute source volumes when settings change, and RefreshSettings feeds
 * them the saved settings at Awake. Fades use DOTween tweens on the sources.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;
using System.Collections.Generic;

namespace wcbm
{
    /// <summary>
    /// A manager class to handle playing music, ambiance, voices and sound effects
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField] AudioSource musicSource = null;
        [SerializeField] AudioSource ambianceSource = null;
        [SerializeField] AudioSource dialogueSource = null;
        [SerializeField] AudioSource sfxSource = null;
        [SerializeField] AudioSource loopSource = null;

        [SerializeField] AudioSource commentatorSource = null;

        [Space(10)]
        [Header("Music")]
        [SerializeField] AudioClip[] titleMusicClips = null;
        [SerializeField] AudioClip[] storyMusicClips = null;
        [SerializeField] AudioClip[] officeMusicClips = null;
        [SerializeField] AudioClip[] fightMusicClips = null;
        
        [Space(10)]
        [Header("Audio")]
        [SerializeField] AudioClip[] commonSfxClips = null;
        [SerializeField] AudioClip[] commonLoopClips = null;

        /// <summary>
        /// Unity does not serialize Dictionary fields, so these maps start empty and are filled
        /// only by the Load* methods.
        /// </summary>
        [SerializeField] Dictionary<string, AudioClip> musicMap = new Dictionary<string, AudioClip>();
        [SerializeField] Dictionary<string, AudioClip> sfxMap = new Dictionary<string, AudioClip>();
        [SerializeField] Dictionary<string, AudioClip> loopMap = new Dictionary<string, AudioClip>();
        #endregion

        #region Private fields
        /// <summary>
        /// All volumes stay 0 until RefreshSettings runs, so any clip played before that is silent.
        /// </summary>
        private float masterVolume = 0f;
        private float musicVolume = 0f;
        private float sfxVolume = 0f;
        private float voiceVolume = 0f;
        private float loopVolume = 0f;
        /// <summary>
        /// Holds the relative volume from the last PlayAmbiance call so later volume updates and
        /// ducking can recompute the ambiance level.
        /// </summary>
        private float ambianceVolume = 0f; //locale dependent (e.g. News Room)
        /// <summary>
        /// Scales every music volume; with master 0.55, music 1 and relative 1 the music plays at
        /// 0.55 * 0.3 = 0.165.
        /// </summary>
        public float musicVolumeOffset = 0.3f;

        /// <summary>
        /// Music volume to restore when dialogue ducking ends in UpdateMusicOnDialogue.
        /// </summary>
        private float tempMusicVolume = 0f;
        #endregion

        #region Properties
        public float MasterVolume { get { return masterVolume; } }
        public float VoiceVolume { get { return voiceVolume; } }
        public bool IsPlayingDialogue { get { return dialogueSource.isPlaying; } }
        #endregion
        /// <summary>
        /// Registers every serialized clip group by name, then applies saved settings so the
        /// sources start at the stored volumes.
        /// </summary>
        private void Awake()
        {
            LoadMusics(titleMusicClips);
            LoadMusics(storyMusicClips);
            LoadMusics(officeMusicClips);
            LoadMusics(fightMusicClips);

            // Load common assets
            LoadSfxs(commonSfxClips);
            LoadLoops(commonLoopClips);

            RefreshSettings();
        }

        #region Public Methods

        /// <summary>
        /// Register a group of music clips by their names
        /// <param name="clips">The audio clips</param>
        /// </summary>
        public void LoadMusics(AudioClip[] clips)
        {
            // A null array is skipped; Dictionary.Add throws on a duplicate key, so two clips with
            // the same name across any music arrays make Awake throw.
            if (clips == null) return;

            foreach (AudioClip clip in clips)
            {
                musicMap.Add(clip.name, clip);
            }
        }

        /// <summary>
        /// Register a group of SFX clips by their names
        /// <param name="clips">The audio clips</param>
        /// </summary>
        public void LoadSfxs(AudioClip[] clips)
        {
            if (clips == null) return;

            foreach (AudioClip clip in clips)
            {
                sfxMap.Add(clip.name, clip);
            }
        }

        /// <summary>
        /// Register a group of loop clips by their names
        /// <param name="clips">The audio clips</param>
        /// </summary>
        public void LoadLoops(AudioClip[] clips)
        {
            if (clips == null) return;

            foreach (AudioClip clip in clips)
            {
                loopMap.Add(clip.name, clip);
            }
        }

        /// <summary>
        /// Unload and release audio clips (for example between scenes) 
        /// <param name="musicClips">The music clips to remove</param>
        /// <param name="sfxClips">The SFX clips to remove</param>
        /// <param name="loopClips">The loop clips to remove</param>
        /// </summary>
        public void UnloadAudios(AudioClip[] musicClips, AudioClip[] sfxClips, AudioClip[] loopClips)
        {
            // Removal is by clip name, so whatever clip is registered under that name is dropped;
            // names not present are ignored.
            if (musicClips != null)
            {
                foreach (AudioClip musicClip in musicClips)
                {
                    musicMap.Remove(musicClip.name);
                }
            }

            if (sfxClips != null)
            {
                foreach (AudioClip sfxClip in sfxClips)
                {
                    sfxMap.Remove(sfxClip.name);
                }
            }

            if (loopClips != null)
            {
                foreach (AudioClip loopClip in loopClips)
                {
                    loopMap.Remove(loopClip.name);
                }
            }
        }

        /// <summary>
        /// Plays an music clip preloaded through its name
        /// </summary>
        /// <param name="soundName">The name of the sound with no extension</param>
        /// <param name="volume">The relative volume</param>
        public void PlayMusic(string soundName, float volume = 1f, float fadeIn = 0f)
        {
            // An unknown name leaves the current music untouched.
            if (!musicMap.ContainsKey(soundName))
            {
                Debug.LogWarningFormat("Could not find sound {0}!", soundName);
                return;
            }

            AudioClip sound = musicMap[soundName];

            // Asking for the clip already assigned returns early, so the track is neither
            // restarted nor re-leveled.
            if (musicSource.clip == sound)
                return;

            var volumeMusic = masterVolume * musicVolume * volume * musicVolumeOffset;
            // Kills any running tween on the source without completing it, so a pending StopMusic
            // fade-out cannot fire its callback and stop the new track.
            musicSource.DOKill();
            // With a fade the source starts silent and tweens up to the computed level; otherwise
            // it starts at that level.
            musicSource.volume = fadeIn > 0? 0f : volumeMusic;
            musicSource.clip = sound;
            musicSource.Play();
            if (fadeIn > 0)
                musicSource.DOFade(volumeMusic, fadeIn);
        }

        /// <summary>
        /// Picks a random clip from the group; unlike the name-based overload it does not check the
        /// current clip, so calling it again can restart or switch the track.
        /// </summary>
        public void PlayMusic(MusicType musicType, float volume = 1f, float fadeIn = 0f)
        {
            AudioClip[] musicClips = null;
            switch (musicType)
            {
                case MusicType.Title: musicClips = titleMusicClips; break;
                case MusicType.Office: musicClips = officeMusicClips; break;
                case MusicType.Story: musicClips = storyMusicClips; break;
                case MusicType.Fight: musicClips = fightMusicClips; break;
                default: Debug.Log("PlayMusic has encountered an unexpected type.");  return;
            }

            if (musicClips == null)
            { Debug.Log("Couldn't find musics"); return; }
            // Random.Range with ints excludes the maximum, so for three clips the index is 0, 1 or
            // 2.
            AudioClip clip = musicClips[UnityEngine.Random.Range(0, musicClips.Length)];

            if (clip == null)
                return;

            var volumeMusic = masterVolume * musicVolume * volume * musicVolumeOffset;
            musicSource.DOKill();
            musicSource.volume = fadeIn > 0 ? 0f : volumeMusic;
            musicSource.clip = clip;
            musicSource.Play();
            if (fadeIn > 0)
                musicSource.DOFade(volumeMusic, fadeIn);
        }


        /// <summary>
        /// Ambiance uses musicVolume as its category volume and stores the relative volume for
        /// later recomputation; no DOKill is done, so an older fade on this source may still be
        /// running.
        /// </summary>
        public void PlayAmbiance(AudioClip clip, float volume = 1f, float fadeIn = 0f)
        {
            ambianceVolume = volume;
            var ambVolume = masterVolume * musicVolume * ambianceVolume;
            ambianceSource.volume = fadeIn > 0 ? 0f : ambVolume;
            ambianceSource.clip = clip;
            ambianceSource.Play();
            if (fadeIn > 0)
                ambianceSource.DOFade(ambVolume, fadeIn);
        }
        /// <summary>
        /// Plays an SFX clip preloaded through its name
        /// </summary>
        /// <param name="soundName">The name of the sound with no extension</param>
        /// <param name="volume">The relative volume</param>
        public void PlaySfx(string soundName, float volume = 1f, float fadeIn = 0f)
        {
            if (!sfxMap.ContainsKey(soundName))
            {
                Debug.LogWarningFormat("Could not find sound {0}!", soundName);
                return;
            }

            // Sound effects are suppressed while the input manager blocks its update; the check
            // follows the lookup, so unknown names still warn.
            if (App.InputManager.BlockInputManagerUpdate)
                return;

            AudioClip sound = sfxMap[soundName];
            // Example: master 0.55, sfx 1, relative 0.7 gives 0.385.
            var volumeSfx = masterVolume * sfxVolume * volume;
            sfxSource.volume = fadeIn > 0 ? 0f : volumeSfx;
            // PlayOneShot does not use the assigned clip, but keeping it set lets IsPlayingClip
            // match this name until StopSfx clears it.
            sfxSource.clip = sound;
            sfxSource.PlayOneShot(sound, volumeSfx);
            if (fadeIn > 0)
                sfxSource.DOFade(volumeSfx, fadeIn);
        }

        /// <summary>
        /// Plays an SFX easy version
        /// </summary>
        /// <param name="clip">given audio clip</param>
        /// <param name="volume">The relative volume</param>
        public void PlaySfx(AudioClip clip, float volume = 1f, float fadeIn = 0f)
        {
            // Skips the name lookup and the input-block check, and calls PlayOneShot without a
            // scale so only the source volume applies.
            var volumeSfx = masterVolume * sfxVolume * volume;
            sfxSource.volume = fadeIn > 0 ? 0f : volumeSfx;
            sfxSource.clip = clip;
            sfxSource.PlayOneShot(clip);
            if (fadeIn > 0)
                sfxSource.DOFade(volumeSfx, fadeIn);
        }

        /// <summary>
        /// Plays a commentator voice clip
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="volume"></param>
        public void PlayCommentator(AudioClip clip, float volume = 2.5f, float fadeIn = 0f)
        {
            // Commentator clips default to 2.5 times the voice level.
            var volumeVoice = masterVolume * voiceVolume * volume;
            commentatorSource.volume = fadeIn > 0 ? 0f : volumeVoice;
            commentatorSource.clip = clip;
            commentatorSource.PlayOneShot(clip, volumeVoice);
            if (fadeIn > 0)
                commentatorSource.DOFade(volumeVoice, fadeIn);
        }

        /// <summary>
        /// Plays a dialogue clip
        /// </summary>
        /// <param name="clip">The dialogue clip</param>
        /// <param name="volume">The relative volume</param>
        public void PlayDialogue(AudioClip clip, float volume = 1f, float fadeIn = 0f)
        {
            // Dialogue shares voiceVolume with the commentator but defaults to a relative volume
            // of 1.
            var volumeVoice = masterVolume * voiceVolume * volume;
            dialogueSource.volume = fadeIn > 0 ? 0f : volumeVoice;
            dialogueSource.clip = clip;
            dialogueSource.PlayOneShot(clip);
            if (fadeIn > 0)
                dialogueSource.DOFade(volumeVoice, fadeIn);
        }

        /// <summary>
        /// Plays an loop preloaded through its name
        /// </summary>
        /// <param name="soundName">The name of the sound with no extension</param>
        public void PlayLoop(string soundName, float volume = 1f, float fadeIn = 0f)
        {
            if (!loopMap.ContainsKey(soundName))
            {
                Debug.LogWarningFormat("Could not find sound {0}!", soundName);
                return;
            }

            AudioClip sound = loopMap[soundName];

            // Stored so master and SFX volume changes can rescale the loop; master 0.55, sfx 1 and
            // volume 1 give 0.55 * 0.5 = 0.275.
            loopVolume = volume;
            var volumeLoop = masterVolume * sfxVolume * loopVolume * 0.5f;
            loopSource.volume =  fadeIn > 0 ? 0f : volumeLoop;
            loopSource.clip = sound;
            loopSource.Play();
            if (fadeIn > 0)
                loopSource.DOFade(volumeLoop, fadeIn);
        }

        /// <summary>
        /// Stops the music source
        /// </summary>
        public void StopMusic(float fadeOut = 0f)
        {
            // Does nothing when no clip is assigned or the source is already stopped.
            if (musicSource.clip == null || !musicSource.isPlaying) return;

            // Zero or negative fade stops at once; otherwise the clip is cleared only after the
            // fade reaches silence.
            if (fadeOut <= 0)
            {
                musicSource.clip = null;
                musicSource.Stop();
            }
            else
                musicSource.DOFade(0f, fadeOut).OnComplete(() =>
                {
                    musicSource.clip = null;
                    musicSource.Stop();
                });
        }
        /// <summary>
        /// Stops the dialogue source
        /// </summary>
        public void StopDialogue(float fadeOut = 0f)
        {
            // The immediate branch stops without clearing the clip, so IsPlayingClip can still
            // match the dialogue name afterwards; the faded branch clears it.
            if (fadeOut <= 0)
                dialogueSource.Stop();
            else
                dialogueSource.DOFade(0f, fadeOut).OnComplete(() =>
                {
                    dialogueSource.clip = null;
                    dialogueSource.Stop();
                });
        }

        /// <summary>
        /// Stops the ambiance source
        /// </summary>
        public void StopAmbiance(float fadeOut = 0f)
        {
            if (fadeOut <= 0)
            {
                ambianceSource.clip = null;
                ambianceSource.Stop();
            }
            else
                ambianceSource.DOFade(0f, fadeOut).OnComplete(() =>
                {
                    ambianceSource.clip = null;
                    ambianceSource.Stop();
                });
        }

        /// <summary>
        /// Stops the loop source
        /// </summary>
        public void StopLoop(float fadeOut = 0f)
        {
            if (fadeOut <= 0)
            {
                loopSource.clip = null;
                loopSource.Stop();
            }
            else
                loopSource.DOFade(0f, fadeOut).OnComplete(() =>
                {
                    loopSource.clip = null;
                    loopSource.Stop();
                });
        }

        /// <summary>
        /// Stops the SFX source
        /// </summary>
        public void StopSfx(float fadeOut = 0f)
        {
            if (fadeOut <= 0)
            {
                sfxSource.clip = null;
                sfxSource.Stop();
            }
            else
                sfxSource.DOFade(0f, fadeOut).OnComplete(() =>
                {
                    sfxSource.clip = null;
                    sfxSource.Stop();
                });
        }

        /// <summary>
        /// Stops the commentator source
        /// </summary>
        public void StopCommentator(float fadeOut = 0f)
        {
            // Tolerates a missing commentator source, unlike the other stop methods.
            if (commentatorSource == null) return;

            if (fadeOut <= 0)
            {
                commentatorSource.clip = null;
                commentatorSource.Stop();
            }
            else
                commentatorSource.DOFade(0f, fadeOut).OnComplete(() =>
                {
                    commentatorSource.clip = null;
                    commentatorSource.Stop();
                });
        }

        /// <summary>
        /// Pauses the dialogue source
        /// </summary>
        public void PauseDialogue(bool pause = true)
        {
            if (pause)
                dialogueSource.Pause();
            else
                dialogueSource.UnPause();
        }
        /// <summary>
        /// Pauses the ambiance source
        /// </summary>
        public void PauseAmbiance(bool pause = true)
        {
            if (pause)
                ambianceSource.Pause();
            else
                ambianceSource.UnPause();
        }

        /// <summary>
        /// Pauses the SFX source
        /// </summary>
        public void PauseSfx(bool pause = true)
        {
            if (pause)
                sfxSource.Pause();
            else
                sfxSource.UnPause();
        }

        /// <summary>
        /// Pauses the commentator source
        /// </summary>
        public void PauseCommentator(bool pause = true)
        {
            if (pause)
                commentatorSource.Pause();
            else
                commentatorSource.UnPause();
        }

        /// <summary>
        /// Pauses the loop source
        /// </summary>
        public void PauseLoop(bool pause = true)
        {
            if (pause)
                loopSource.Pause();
            else
                loopSource.UnPause();
        }

        /// <summary>
        /// Pauses the music source
        /// </summary>
        public void PauseMusic(bool pause = true)
        {
            if (pause)
                musicSource.Pause();
            else
                musicSource.UnPause();
        }

        /// <summary>
        /// Pauses all diegetic audio
        /// </summary>
        public void OnPauseMenu(bool pause = true)
        {
            // Pauses dialogue and ambiance but leaves music, loops and the commentator running;
            // sound effects are left alone when any checked source has a clip named "PauseMenu"
            // assigned.
            PauseDialogue(pause);
            PauseAmbiance(pause);
            if (!IsPlayingClip(("PauseMenu")))
                PauseSfx(pause);
        }

        /// <summary>
        /// Update the master volume for the application
        /// <param name="val">The value to set the volume at</param>
        /// </summary>
        public void UpdateMasterVolume(float val)
        {
            // The slider value is scaled, so a master setting of 1 becomes 0.55; ambiance and
            // commentator sources are not rescaled here.
            masterVolume = val * 0.55f;

            musicSource.volume = musicVolume * masterVolume * musicVolumeOffset;
            sfxSource.volume = sfxVolume * masterVolume;
            loopSource.volume = sfxVolume * masterVolume * loopVolume * 0.5f;
            dialogueSource.volume = voiceVolume * masterVolume;
        }

        /// <summary>
        /// Update the music volume for the application
        /// <param name="val">The value to set the volume at</param>
        /// </summary>
        public void UpdateMusicVolume(float val)
        {
            // Also resets the ducking restore value so ending dialogue returns to this new level.
            musicVolume = val;
            musicSource.volume = musicVolume * masterVolume * musicVolumeOffset;
            tempMusicVolume = musicVolume;
        }

        /// <summary>
        /// Update the ambiance volume for the application
        /// <param name="val">The value to set the volume at</param>
        /// </summary>
        public void UpdateAmbianceVolume(float val)
        {
            // Writes musicVolume itself, so ambiance and music share one category volume;
            // RefreshSettings passes the same saved music value to both.
            musicVolume = val;
            ambianceSource.volume = musicVolume * masterVolume * ambianceVolume;
            tempMusicVolume = musicVolume;
        }

        /// <summary>
        /// Update the voice volume for the application
        /// <param name="val">The value to set the volume at</param>
        /// </summary>
        public void UpdateDialogueVolume(float val)
        {
            voiceVolume = val;
            dialogueSource.volume = voiceVolume * masterVolume;

            // Syncs the ducking restore value with the current music volume.
            tempMusicVolume = musicVolume;
        }

        /// <summary>
        /// Ducking: with dialogue true, music is lowered to val only when it is louder, remembering
        /// the old level; with false, the remembered level is restored. Example: music 0.8 and val
        /// 0.3 store 0.8 and use 0.3; a second true call leaves the stored 0.8 intact because 0.3
        /// is not above 0.3.
        /// </summary>
        public void UpdateMusicOnDialogue(float val, bool dialogue = true)
        {
            if (dialogue)
            {
                if(musicVolume > val)
                {
                    tempMusicVolume = musicVolume;
                    musicVolume = val;
                }
            } 
            else
            {
                musicVolume = tempMusicVolume;
            }

            // lerp music
            float mVolume = (musicVolume * masterVolume * musicVolumeOffset);
            // While ducking, the target is capped at the source's current volume, so the fade can
            // only lower music, never raise it.
            mVolume = dialogue && mVolume >= musicSource.volume ? musicSource.volume : mVolume;
            // Fades over one second without killing earlier tweens on the source.
            musicSource.DOFade(mVolume, 1f);


            // lerp Ambiance
            float aVolume = (masterVolume * musicVolume * ambianceVolume);
            // Ambiance follows the same ducked or restored musicVolume.
            ambianceSource.DOFade(aVolume, 1f);
        }

        /// <summary>
        /// Update the SFX volume for the application
        /// <param name="val">The value to set the volume at</param>
        /// </summary>
        public void UpdateSfxVolume(float val)
        {
            // The loop source shares the SFX category volume, so it is rescaled here too.
            sfxVolume = val;
            sfxSource.volume = sfxVolume * masterVolume;
            loopSource.volume = sfxVolume * masterVolume * loopVolume * 0.5f;
        }

        public bool IsCommentatorPlaying()
        {
            return commentatorSource != null && commentatorSource.isPlaying;
        }

        public bool IsPlayingClip(string clipName)
        {
            // Matches on the assigned clip's name, not on whether the source is audible; ambiance
            // and commentator sources are not checked.
            if (sfxSource.clip != null && sfxSource.clip.name == clipName) return true;
            if (dialogueSource.clip != null && dialogueSource.clip.name == clipName) return true;
            if (loopSource.clip != null && loopSource.clip.name == clipName) return true;
            if (musicSource.clip != null && musicSource.clip.name == clipName) return true;
            if (dialogueSource.clip != null && dialogueSource.clip.name == clipName) return true;

            return false;
        }

        public bool IsPlayingMusicType(MusicType musicType)
        {
            // No assigned music clip means no type matches.
            if (!musicSource.clip)
                return false;

            AudioClip[] musicClips = null;
            switch (musicType)
            {
                case MusicType.Title: musicClips = titleMusicClips; break;
                case MusicType.Office: musicClips = officeMusicClips; break;
                case MusicType.Story: musicClips = storyMusicClips; break;
                case MusicType.Fight: musicClips = fightMusicClips; break;
                default: return false;
            }
            // Membership is by clip reference in the group's array, not by name.
            return musicClips.Contains(musicSource.clip);
        }

        /// <summary>
        /// Refresh the settings on game load
        /// </summary>
        public void RefreshSettings()
        {

            // When no settings are stored, the defaults of a new SettingsData are used.
            if (!DataManager.TryLoadSettings(out SettingsData settingsData))
                settingsData = new SettingsData();
            
            // Master must be set first because each following update multiplies by the current
            // masterVolume.
            UpdateMasterVolume(settingsData.masterVolume);
            UpdateMusicVolume(settingsData.musicVolume);
            UpdateAmbianceVolume(settingsData.musicVolume);
            UpdateDialogueVolume(settingsData.voiceVolume);
            UpdateSfxVolume(settingsData.sfxVolume);
        }
        #endregion
    }
}
