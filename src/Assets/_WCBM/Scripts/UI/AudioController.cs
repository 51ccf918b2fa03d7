/*
 * Registers the scene's music, sound-effect and loop clips with the shared audio manager on Awake,
 * and Dispose removes the same three arrays.
 */
using System;
using UnityEngine;

namespace wcbm
{
    public class AudioController : MonoBehaviour, IDisposable
    {
        [SerializeField] private AudioClip[] musicClips;
        [SerializeField] private AudioClip[] sfxClips;
        [SerializeField] private AudioClip[] loopClips;

        private void Awake()
        {
            // Without a game manager, none of the clips is registered.
            if (App.GameManager == null)
                return;

            App.AudioManager.LoadMusics(musicClips);
            App.AudioManager.LoadSfxs(sfxClips);
            App.AudioManager.LoadLoops(loopClips);
        }

        public void Dispose()
        {
            App.AudioManager.UnloadAudios(musicClips, sfxClips, loopClips);
        }
    }
}
