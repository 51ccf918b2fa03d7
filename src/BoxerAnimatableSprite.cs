/*
 * Drives one SpriteRenderer through frame-by-frame boxer animations for a single body part,
 * keeping one BoxerAnimDefinition per animation. SetupSprites records the stance and starts every
 * definition's atlas load. Callers pick CurrentAnim, for instance through GetBoxerAnimDefinition,
 * and step it with SetFrame. SetIdlePose instead copies the first idle frame onto a UI Image.
 * Disabling clears load flags, and destruction releases the atlas handles.
 */
using System;
using System.Linq;
using NoxLibrary;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.U2D;

namespace wcbm
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class BoxerAnimatableSprite : MonoBehaviour
    {
        [SerializeField] private string m_BodyPartPath;
        [SerializeField] private string m_spriteBodyPart;
        [SerializeField] private int m_additionalPartIndex;
        private SpriteRenderer m_spriteRenderer;

        /// <summary>
        /// SetIdlePose reads index 0, so Idle must stay first.
        /// </summary>
        private BoxerAnimDefinition[] animDefinitions = new BoxerAnimDefinition[]
                {
                    new BoxerAnimDefinition(BoxerAnim.Idle),
                    new BoxerAnimDefinition(BoxerAnim.BlockHit),
                    new BoxerAnimDefinition(BoxerAnim.Blocking),
                    new BoxerAnimDefinition(BoxerAnim.CleanHit),
                    new BoxerAnimDefinition(BoxerAnim.Cross),
                    new BoxerAnimDefinition(BoxerAnim.Duck),
                    new BoxerAnimDefinition(BoxerAnim.HitLeft),
                    new BoxerAnimDefinition(BoxerAnim.HitRight),
                    new BoxerAnimDefinition(BoxerAnim.Jab),
                    new BoxerAnimDefinition(BoxerAnim.KO),
                    new BoxerAnimDefinition(BoxerAnim.LeftHook),
                    new BoxerAnimDefinition(BoxerAnim.RightHook),
                    new BoxerAnimDefinition(BoxerAnim.Step),
                    new BoxerAnimDefinition(BoxerAnim.Tired),
                    new BoxerAnimDefinition(BoxerAnim.WeaveLeft),
                    new BoxerAnimDefinition(BoxerAnim.WeaveRight),
                    new BoxerAnimDefinition(BoxerAnim.DeclaredWinner),
                    new BoxerAnimDefinition(BoxerAnim.DeclaredLoser)
                };

        /// <summary>
        /// Looks the SpriteRenderer up on first use and caches it.
        /// </summary>
        private SpriteRenderer GetSpriteRenderer => m_spriteRenderer ? m_spriteRenderer : m_spriteRenderer = GetComponent<SpriteRenderer>();

        public BoxerAnimDefinition CurrentAnim { get; set; }

        /// <summary>
        /// Null until SetupSprites runs; OnEnable reloads only once a stance is known.
        /// </summary>
        public bool? IsOrthodox { get; set; }

        [SerializeField]
        public Sprite[] PlayingSprites => CurrentAnim?.Sprites;

        private void OnEnable()
        {
            if (IsOrthodox.HasValue)
                SetupSprites(IsOrthodox.Value);
        }

        private void OnDisable()
        {
            // Clears the flag so that a load left unfinished does not make
            // LoadSpritesheetCoroutine turn SetupSprites away when OnEnable runs again.
            foreach (BoxerAnimDefinition animDefinition in animDefinitions)
                animDefinition.Loading = false;
        }

        private void OnDestroy()
        {
            foreach(BoxerAnimDefinition animDefinition in animDefinitions)
                animDefinition.ReleaseSprites();
        }

        public void SetupSprites(bool isOrthodox)
        {
            IsOrthodox = isOrthodox;


            foreach (BoxerAnimDefinition animDefinition in animDefinitions)
            {
                // Each load returns at once if that animation is already cached or loading, so
                // calling this again is cheap.
                StartCoroutine(animDefinition.LoadSpritesheetCoroutine(m_BodyPartPath, m_spriteBodyPart, m_additionalPartIndex, isOrthodox));
            };
        }

        public void SetFrame(int frame)
        {
            // Frames not yet loaded or past the end hide the renderer, except during KO, where the
            // last shown frame stays up.
            if (frame.IsIndexOf(PlayingSprites))
            {
                GetSpriteRenderer.enabled = true;
                GetSpriteRenderer.sprite = PlayingSprites[frame];
            }
            else
            {
                if (CurrentAnim.AnimType != BoxerAnim.KO)
                    GetSpriteRenderer.enabled = false;
            }
        }

        public void ActivateSpriteRenderer()
        {
            GetSpriteRenderer.enabled = true;
        }

        public async void SetIdlePose()
        {
            try
            {
                // Always loads the orthodox Idle frame, whatever IsOrthodox holds. Being async
                // void, its failures, including those from SetIdlePoseImage, are only logged here.
                GetSpriteRenderer.sprite = await animDefinitions[0].GetSpriteAsync(m_BodyPartPath, m_spriteBodyPart, m_additionalPartIndex, true);
                GetSpriteRenderer.color = new Color(1, 1, 1, 1);
                SetIdlePoseImage(GetSpriteRenderer.sprite, GetSpriteRenderer.material);

            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        public void SetIdlePoseImage(Sprite sprite, Material mat)
        {
            // These null checks only log, and the assignment goes ahead.
            if (!sprite)
                Debug.LogError("Recruitment Error: sprite of " + name + " is null");

            if (!mat)
                Debug.LogError("Recruitment Error: material of " + name + " is null");

            gameObject.GetComponent<UnityEngine.UI.Image>().sprite = sprite;


            gameObject.GetComponent<UnityEngine.UI.Image>().material = mat;
            // With no sprite, the Image is made fully transparent, since a UI Image without a
            // sprite draws a plain white rectangle.
            if (gameObject.GetComponent<UnityEngine.UI.Image>().sprite == null)
                gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);
        }

        public void SetMaterial(Material newMaterial) => GetSpriteRenderer.material = newMaterial;

        /// <summary>
        /// Returns null for an animation type not in animDefinitions.
        /// </summary>
        public BoxerAnimDefinition GetBoxerAnimDefinition(BoxerAnim animType) => animDefinitions.FirstOrDefault(x => x.AnimType == animType);
    }
}
