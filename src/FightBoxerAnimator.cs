/*
 * Plays boxer animations by advancing one clock and pushing the same frame index to every active
 * body-part layer. SetupSpritesheets applies a boxer's customization by turning variant objects on
 * or off and assigning materials, then picks the stance and starts sprite loading. Play points
 * each layer at the chosen animation's definition and resets the clock. Update turns elapsed time
 * into a frame number at a fixed FPS, then loops or raises the end events. The frame count comes
 * from the body layer alone.
 */
using System;
using System.Linq;
using NoxLibrary;
using UnityEngine;
using UnityEngine.U2D;

namespace wcbm
{

    public class FightBoxerAnimator : MonoBehaviour
    {
        [SerializeField] private bool m_isOrthodox;
        [SerializeField] private bool loadALLSprites;

        [SerializeField] private BoxerAnimatableSprite bodyAnimatable;
        [SerializeField] private BoxerAnimatableBodyPart[] bodyParts;
        [SerializeField] private BoxerAnimatableSprite[] animatables;

        /// <summary>
        /// Zero until SetupSpritesheets or Play sets it; 18 for normal animations, 10 for the
        /// declared winner and loser.
        /// </summary>
        private int FPS;
        public BoxerAnim CurrentAnim { get; set; }
        private float CurrentTime { get; set; }
        private bool Loop { get; set; }
        private bool Playing { get; set; }
        private float FrameDuration => 1f / FPS;


        public bool IsOrthodox => m_isOrthodox;

        public int FrameCount => bodyAnimatable.PlayingSprites?.Length ?? 0;

        public float CurAnimTotalTime => FrameCount * FrameDuration;

        /// <summary>
        /// At 18 FPS one frame lasts about 0.0556 s, so a CurrentTime of 0.12 gives frame 2.
        /// </summary>
        private int CurrentFrame => (int)(CurrentTime / FrameDuration);

        private int FinalFrame => FrameCount - 1;

        public event Action OnAnimationFinished;
        public event Action OnNoAnimationsRunning;

        public void SetupSpritesheets(Boxer boxer = null)
        {
            FPS = 18;


            if (boxer != null)
            {
                // Runs before the activeSelf filter below, so the variant objects it turns on get
                // their sprites loaded.
                UpdateBoxerSprite(boxer);

                m_isOrthodox = boxer.IsOrthodox();

                // One boxer name always uses the orthodox stance, whatever IsOrthodox returns.
                if (boxer.GetName() == "Roach")
                    m_isOrthodox = true;
            }

            var anims = animatables.Where(anim => anim.gameObject.activeSelf);
            foreach (BoxerAnimatableSprite anim in anims)
            {
                anim.SetupSprites(m_isOrthodox);
            }

            // Inactive layers get the stance without loading now; their OnEnable loads once they
            // are switched on.
            if (loadALLSprites)
                foreach (BoxerAnimatableSprite animatableSprite in animatables)
                    animatableSprite.IsOrthodox = m_isOrthodox;

        }

        private void UpdateBoxerSprite(Boxer boxer)
        {
            // Every variant object starts hidden, and only the variants chosen by the
            // customization are turned back on.
            foreach (BoxerAnimatableSprite animatable in animatables)
                animatable.gameObject.SetActive(false);

            foreach (BoxerCustomizationPart bcPart in boxer.GetBoxerCustomization().parts)
            {
                foreach (BoxerAnimatableBodyPart animPart in bodyParts.Where(animPart => animPart.BoxerPart == bcPart.boxerPart))
                {
                    // A part with a PartDependency uses the variant index that part last recorded,
                    // so the dependency has to be processed first to avoid a stale index.
                    BoxerAnimatableSprite target = animPart.PartDependency != null ? animPart.Variants[animPart.PartDependency.PartIndex]
                        : animPart.Variants[bcPart.partIndex];

                    if (target == null)
                        continue;

                    animPart.PartIndex = bcPart.partIndex;

                    if(IsStoryBoxer(boxer))
                    {
                        // Story boxers never show their hair, eyes or eyebrows variant objects.
                        if(bcPart.boxerPart != BoxerPart.Hair && bcPart.boxerPart != BoxerPart.Eyes && bcPart.boxerPart != BoxerPart.Eyebrows)
                            target.gameObject.SetActive(true);
                        else
                            target.gameObject.SetActive(false);
                    }
                    else
                        target.gameObject.SetActive(true);

                    if (animPart.IgnoreColor)
                        continue;

                    int colorIndex = 0;
                    // A ColorDependency overrides the customization's own color index.
                    colorIndex = animPart.ColorDependency != null ? animPart.ColorDependency.ColorIndex : bcPart.colorIndex;

                    // Story-mode customized parts keep their current material and leave ColorIndex
                    // as it was.
                    if (!bcPart.isStoryModeCustomized)
                    {
                        // colorIndex selects from the general or the skin material list, depending
                        // on IsGeneralColor.
                        Material material = animPart.IsGeneralColor ? App.BoxersManager.GeneralMaterials[colorIndex] : App.BoxersManager.SkinMaterials[colorIndex];
                        target.SetMaterial(material);
                        animPart.ColorIndex = colorIndex;
                    }

                }

            }
        }

        public static bool IsStoryBoxer(Boxer boxer)
        {
            // Matches a fixed list of names as substrings, so any full name that contains one of
            // them counts.
            if(boxer.GetFullName().Contains("Axel") || boxer.GetFullName().Contains("Dick") || boxer.GetFullName().Contains("Bladeson") || boxer.GetFullName().Contains("Sid") || 
                boxer.GetFullName().Contains("Roach") || boxer.GetFullName().Contains("Marciano") || boxer.GetFullName().Contains("Sugar") || boxer.GetFullName().Contains("Jacqui") || boxer.GetFullName().Contains("Teddy") || boxer.GetFullName().Contains("Fox") || boxer.GetFullName().Contains("William") || boxer.GetFullName().Contains("Deedee"))
            {
                return true;
            }
            return false;
        }

        public void SetIdle()
        {
            foreach (BoxerAnimatableSprite animatableSprite in animatables)
            {
                // Unity's overloaded equality makes a destroyed animator compare equal to null,
                // which ends the loop.
                if (this == null)
                    break;

                animatableSprite.SetIdlePose();
            }
        }

        public void Play(BoxerAnim boxerAnim, bool loop = false)
        {
            FPS = (boxerAnim == BoxerAnim.DeclaredLoser || boxerAnim == BoxerAnim.DeclaredWinner) ? 10 : 18;
            CurrentAnim = boxerAnim;
            // With loadALLSprites set, every layer, active or not, switches to the new animation,
            // so layers turned on later are already in step.
            var curAnimatables = loadALLSprites ? animatables : animatables.Where(a => a.gameObject.activeSelf);
            foreach (var animatableSprite in curAnimatables)
            {
                animatableSprite.CurrentAnim = animatableSprite.GetBoxerAnimDefinition(boxerAnim);
            }

            // Playback only runs if the body layer already has loaded frames; otherwise the frame
            // is set once and Update does nothing.
            Playing = FrameCount > 0;
            CurrentTime = 0;
            Loop = loop;
            Log.MethodOneLine(nameof(FightBoxerAnimator), nameof(Play), ("CurrentAnim", CurrentAnim), ("FPS", FPS), ("FrameCount", FrameCount),("CurAnimTotalTime", CurAnimTotalTime), ("loop", loop));
            SetFrame(CurrentFrame);
        }

        public void Pause()
        {
            Playing = false;
        }

        public void Stop()
        {
            Playing = false;
            CurrentTime = 0;
        }

        private void Update()
        {
            if (!Playing || FrameCount <= 0)
                return;

            // At 18 FPS with 10 frames the total time is about 0.556 s. Once CurrentTime passes
            // it, CurrentFrame is 10, beyond FinalFrame 9. A looping animation subtracts the total
            // and continues. A one-shot animation raises OnAnimationFinished, then raises
            // OnNoAnimationsRunning on each later update until Pause or Stop.
            int previousFrame = CurrentFrame;
            float animTotalTime = CurAnimTotalTime;
            if (CurrentTime < animTotalTime)
            {
                CurrentTime += Time.deltaTime;
                if (CurrentFrame > FinalFrame)
                {
                    if (Loop)
                        CurrentTime -= animTotalTime;
                    else
                        OnAnimationFinished?.Invoke();
                }

                // Frames are pushed to the layers only when the frame index changes.
                if (CurrentFrame != previousFrame && CurrentFrame.Within(0, FrameCount))
                    SetFrame(CurrentFrame);
            }
            else
                OnNoAnimationsRunning?.Invoke();
        }

        public void ReactivateSpriteRenderer()
        {
            var anims = animatables.Where(a=>a.gameObject.activeSelf);
            foreach (var animatableSprite in anims)
                animatableSprite.ActivateSpriteRenderer();
        }

        private void SetFrame(int frame)
        {


            Log.RawData($"Setting frame {frame} for animation {CurrentAnim} to all sprites under {name} at CurrentTime {CurrentTime}");
            // Only active layers receive the frame.
            var anims = animatables.Where(a => a.gameObject.activeSelf);

            foreach (var animatableSprite in anims)
                animatableSprite.SetFrame(frame);
        }
    }
}
