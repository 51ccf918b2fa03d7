/*
 * Plays named sprite-frame animations on one SpriteRenderer. Awake starts the start action. Update
 * advances a timer at fps and picks a frame; when the clip ends, it plays the next queued action,
 * wraps a looping clip, or holds the last frame. SetAction interrupts at once and clears the
 * queue, while Enqueue chains actions after the current one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace wcbm
{
    public class CustomAnimator : MonoBehaviour
    {
        [Serializable]
        public class ActionClip
        {
            public string name;
            public Sprite[] frames;
            public bool loop;
        }

        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private float fps = 12f;
        [SerializeField] private string startAction = "Default_Idle";
        [SerializeField] private ActionClip[] actions;

        /// <summary>
        /// The queue is only consumed when the current clip runs past its last frame, so a looping
        /// clip gives way to a queued action at its next end.
        /// </summary>
        private readonly Queue<(string action, bool reverse)> queue = new Queue<(string action, bool reverse)>();
        private ActionClip currentClip;
        private bool reversed;
        /// <summary>
        /// Seconds since the current action started; Play resets it and loops wrap it.
        /// </summary>
        private float time;

        /// <summary>
        /// Name of the action playing.
        /// </summary>
        public string Action { get; private set; }

        private void Awake()
        {
            Play(startAction, false);
        }

        /// <summary>
        /// Plays an action right away, dropping the queued ones.
        /// </summary>
        /// <param name="restart">Start over when that action is already playing the same way.</param>
        /// <param name="reverse">Play the frames backwards.</param>
        public void SetAction(string action, bool restart, bool reverse = false)
        {
            queue.Clear();
            // Calling SetAction("Jab", false) while Jab already plays forward changes nothing, but
            // the queue is still emptied.
            if (!restart && action == Action && reverse == reversed)
                return;
            Play(action, reverse);
        }

        /// <summary>
        /// Plays an action once the current one ends.
        /// </summary>
        public void Enqueue(string action, bool reverse)
        {
            queue.Enqueue((action, reverse));
        }

        private void Play(string action, bool reverse)
        {
            Action = action;
            reversed = reverse;
            time = 0f;
            // Clips match by exact name, first match wins. A missing name leaves currentClip null,
            // so Update and ShowFrame do nothing and the previous sprite stays.
            currentClip = actions.FirstOrDefault(clip => clip.name == action);
            if (currentClip == null)
                Debug.LogError($"CustomAnimator: no action named {action} on {name}");
            ShowFrame(0);
        }

        private void Update()
        {
            if (currentClip == null || currentClip.frames.Length == 0)
                return;

            time += Time.deltaTime;
            // At 12 fps, 0.25 seconds gives frame 3.
            int frame = (int)(time * fps);
            if (frame >= currentClip.frames.Length)
            {
                if (queue.Count > 0)
                {
                    var next = queue.Dequeue();
                    Play(next.action, next.reverse);
                    return;
                }

                if (currentClip.loop)
                {
                    // A 6-frame clip at 12 fps lasts 0.5 seconds, so time 0.55 wraps to 0.05,
                    // which is frame 0. Min guards against float rounding landing on frame 6.
                    time %= currentClip.frames.Length / fps;
                    frame = Mathf.Min((int)(time * fps), currentClip.frames.Length - 1);
                }
                else
                    frame = currentClip.frames.Length - 1;
            }
            ShowFrame(frame);
        }

        private void ShowFrame(int frame)
        {
            if (currentClip == null || currentClip.frames.Length == 0)
                return;
            // Reversed playback maps frame 0 to the last sprite.
            spriteRenderer.sprite = currentClip.frames[reversed ? currentClip.frames.Length - 1 - frame : frame];
        }
    }
}
