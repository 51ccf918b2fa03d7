/*
 * Plays one of three referee sprite sequences (draw, opponent win or player win) frame by frame on
 * a SpriteRenderer at m_fps. Update advances it using Time.deltaTime. Play picks the sequence and
 * restarts the clock, and Pause and Stop halt it. Once time passes FinalFrame (7), a looping
 * animation wraps back to frame 0, and a non-looping one raises OnAnimationFinished.
 */
using NoxLibrary;
using UnityEngine;

namespace wcbm
{
    public class RefereeAnimator : MonoBehaviour
    {        
        [SerializeField] private int    m_fps = 16;
        [SerializeField] private bool m_isOrthodox;
        
        public SpriteRenderer referee;
        
        public Sprite[] drawAnimation;
        public Sprite[] opponentWinnerAnimation;
        public Sprite[] playerWinnerAnimation;
        
        private Sprite[] currentAnimation;
        public RefereeAnim CurrentAnim { get; set; }
        private float CurrentTime { get; set; }
        private bool Loop { get; set; }
        private bool Playing { get; set; }

        private int FPS => m_fps;
        private float FrameDuration => (1f / FPS);
        public bool IsOrthodox => m_isOrthodox;

        /// <summary>
        /// A fixed 18 frames, independent of the sprite arrays' lengths. At 16 fps the total time
        /// is 18 × 0.0625 = 1.125 s.
        /// </summary>
        public int FrameCount => 18;
        
        public float CurAnimTotalTime => FrameCount * FrameDuration;
        /// <summary>
        /// Truncates elapsed time to a frame index. For example, 0.2 s at 16 fps is 0.2 / 0.0625 =
        /// 3.2, so frame 3.
        /// </summary>
        private int CurrentFrame => (int)( CurrentTime / FrameDuration); 
        private int FinalFrame => 7;

        public event System.Action OnAnimationFinished;
        
        public void Play(RefereeAnim refereeAnim, bool loop = false)
        {
            this.CurrentAnim = refereeAnim;

            // Any other enum value keeps the previously selected sprite array.
            switch (CurrentAnim)
            {
                case RefereeAnim.Draw:
                    currentAnimation = drawAnimation;
                    break;
                case RefereeAnim.OpponentWin:
                    currentAnimation = opponentWinnerAnimation;
                    break;
                case RefereeAnim.PlayerWin:
                    currentAnimation = playerWinnerAnimation;
                    break;
            }
            // FrameCount is the constant 18, so Play always starts playback.
            Playing = FrameCount > 0;
            CurrentTime = 0.0f;
            Loop = loop;
        }

        public void Pause()
        {
            Playing = false;
        }

        public void Stop()
        {
            Playing = false;
            CurrentTime = 0.0f;
        }
        
        private void Update()
        {

            if (!Playing || FrameCount <= 0)
                return;
            
            int oldFrame = CurrentFrame;
            float totalTime = CurAnimTotalTime; 

            // Time stops advancing once it reaches CurAnimTotalTime. Without looping,
            // OnAnimationFinished is raised on every Update from frame 8 until that point.
            if (CurrentTime < totalTime)
            {
                CurrentTime += Time.deltaTime;

                if (CurrentFrame > FinalFrame)
                {
                    if (Loop)
                    {
                        // Rewinds by eight frame durations (0.5 s at 16 fps). For example, 0.52 s
                        // becomes 0.02 s, which is frame 0.
                        CurrentTime -= (FinalFrame + 1) * FrameDuration;
                    }
                    else
                    {
                        OnAnimationFinished?.Invoke();
                    }
                }

                if (CurrentFrame != oldFrame)
                {
                    // The sprite is only swapped when the frame index changes, and only if
                    // Mathn.Within accepts it against FrameCount.
                    if (Mathn.Within(CurrentFrame, 0, FrameCount))
                        referee.sprite = currentAnimation[CurrentFrame];
                }
            }
        }
    }
}
