/*
 * Renders a boxer's portrait in one of two ways: by assembling CustomizationPart body parts from
 * the boxer's saved customization, or by swapping in a single full-body sprite. It then adjusts
 * the hair to match the coat. UpdatePortrait chooses the path, FixPosition places and scales the
 * sprite object by open scene and boxer name, and CoatVisibility toggles the coat, its auxiliary
 * parts and the two hair images. GetUpdatedPortrait reads the current body-part state back into a
 * fresh BoxerCustomization. The coat part is found lazily among bodyParts by name and cached.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class BoxerPortrait : MonoBehaviour
    {
        [SerializeField] private CustomizationPart[] bodyParts;
        
        [SerializeField] private Image hairPart;
        [SerializeField] private Image hairWithCoatPart;
        [SerializeField] private SpriteRenderer hairPartSR;
        [SerializeField] private SpriteRenderer hairWithCoatPartSR;
        
        /// <summary>
        /// Cache behind CoatPart; it stays empty until the property is first read.
        /// </summary>
        private CustomizationPart coatPart = null;
        public GameObject character;
        public GameObject maskedCharacter;
        /// <summary>
        /// Makes the full-sprite path use maskedCharacter instead of character, and makes
        /// FixPosition use the masked position and scale.
        /// </summary>
        [SerializeField] private bool useMaskedCharacter;
        /// <summary>
        /// When set, UpdatePortrait finishes by replacing every body part's material with the UI
        /// palette material at its current palette index.
        /// </summary>
        [SerializeField] private bool isUI;
        
        public CustomizationPart[] BodyParts => bodyParts;

        private CustomizationPart CoatPart
        {
            get
            {
                // Unity's boolean test also treats a destroyed object as null, so the lookup is
                // repeated in that case; if no part is named Coat, each read searches again and
                // returns null.
                if (!coatPart)
                {
                    return coatPart = bodyParts.FirstOrDefault(b => b.BodyPartName.Equals("Coat"));
                }
                return coatPart;
            }
        }

        private void OnEnable()
        {
            // Reapplies the hair and coat state from whatever active flag the coat object already
            // has.
            CoatVisibility(CoatPart.gameObject.activeSelf);
        }

        public void UpdatePortrait(Boxer boxer)
        {
            var customization = boxer.GetBoxerCustomization();
            
            // Both full-sprite objects are turned off first, so only the path chosen below turns
            // one back on.
            character.SetActive(false);
            maskedCharacter.SetActive(false);
            
            // The composite body-part path runs only when the head is not story-customized and
            // either the opponent is not custom or the name matches one of the listed exceptions;
            // every other case takes the full-sprite else branch.
            if (!customization.head.isStoryModeCustomized && (!StoryManager.IsCustomOpponent() || boxer.GetName() == "Martinez" || boxer.GetName().Contains("Daniel")))
            {
                // Within the composite path, the one name compared here is still sent to the
                // full-sprite branch.
                if (boxer.GetName() != "J.J.")
                {
                    character.SetActive(false);
                    maskedCharacter.SetActive(false);
                    
                    foreach (var bodyPart in bodyParts)
                    {
                        // Every body part is activated, then each customization entry with the
                        // same BoxerPart sets that part's variant and colour.
                        bodyPart.gameObject.SetActive(true);
                        
                        foreach (var part in customization.parts)
                        {
                            if (bodyPart.BoxerPart == part.boxerPart)
                            {
                                // Variants flagged with a part dependency keep their current
                                // variant and only receive the colour.
                                if (!bodyPart.CustomVariantSO.HasPartDependency)
                                    bodyPart.ChangeVariant(part.partIndex,true);
                                // colorIndex indexes either the general palette or the skin
                                // palette, depending on the variant asset's flag, so it must be in
                                // range for whichever list is chosen.
                                var material = bodyPart.CustomVariantSO.IsGeneralColor
                                    ? App.BoxersManager.GeneralMaterials[part.colorIndex]
                                    : App.BoxersManager.SkinMaterials[part.colorIndex];
                                
                                bodyPart.SetMaterial(material, part.colorIndex, true);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log(boxer.GetName());
                    var sprite = (Sprite) null;
                    // Outside story mode the sprite stays null on this path.
                    if (GameData.GetGameMode() == GameMode.StoryMode)
                    {
                        if (boxer.GetName() == "Teddy")
                        {
                            // Scenario value 1 selects the middle-age sprite, 2 the old sprite,
                            // and any other value the base sprite; the else branch below repeats
                            // this choice.
                            if (GameData.GetScenarioData("Teddy_Age") == 1)
                            {
                                sprite = StoryManager.GetBoxerCustomSprite("Teddy Middle");
                            }else if (GameData.GetScenarioData("Teddy_Age") == 2)
                            {
                                sprite = StoryManager.GetBoxerCustomSprite("Teddy Old");
                            }
                            else
                            {
                                sprite = StoryManager.GetBoxerCustomSprite("Teddy");
                            }
                        }
                        else
                        {
                            sprite = StoryManager.GetBoxerCustomSprite(boxer.GetName());
                        }
                    }

                    var temp = useMaskedCharacter ? maskedCharacter : character;
                    temp.SetActive(true);
                    // If the object has no SpriteRenderer, the assignment throws and the catch
                    // puts the sprite on a UI Image instead; the shared material is only loaded
                    // for the unmasked object.
                    try
                    {
                        temp.GetComponent<SpriteRenderer>().sprite = sprite;
                        if (!useMaskedCharacter)
                        {
                            temp.GetComponent<SpriteRenderer>().material = Resources.Load<Material>("Palettes/General Colors/GeneralColorF");
                        }
                    }
                    catch ( System.Exception _ )
                    {
                        temp.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
                        if (!useMaskedCharacter)
                        {
                            // temp is always character here, because this line only runs when
                            // useMaskedCharacter is false.
                            character.GetComponent<UnityEngine.UI.Image>().material = Resources.Load<Material>("Palettes/General Colors/GeneralColorF");
                        }
                    }
                    // Positions the sprite object for the open scene before the body parts are
                    // hidden.
                    FixPosition(temp, boxer, useMaskedCharacter);
                    // Hiding all body parts leaves the single sprite as the only visible portrait.
                    foreach (var bodyPart in bodyParts)
                    {
                        bodyPart.gameObject.SetActive(false);
                    }
                }
            } else
            {
                var temp = useMaskedCharacter ? maskedCharacter : character;
                                
                temp.SetActive(true);
                Sprite sprite;
                
                if (GameData.GetGameMode() == GameMode.StoryMode)
                {
                    if (boxer.GetName() == "Teddy")
                    {
                        if (GameData.GetScenarioData("Teddy_Age") == 1)
                        {
                            sprite = StoryManager.GetBoxerCustomSprite("Teddy Middle");
                        }else if (GameData.GetScenarioData("Teddy_Age") == 2)
                        {
                            sprite = StoryManager.GetBoxerCustomSprite("Teddy Old");
                        }
                        else
                        {
                            sprite = StoryManager.GetBoxerCustomSprite("Teddy");
                        }
                    }
                    else
                    {
                        sprite = StoryManager.GetBoxerCustomSprite(boxer.GetName());
                    }
                }
                else
                {
                    // Outside story mode only the listed names map to an unlockable sprite; any
                    // other name yields null.
                    sprite = boxer.GetName() switch
                    {
                        "Sugar Ray" => App.BoxersManager.GetBoxerCustomSprite(StoryUnlockable.SugarRay),
                        "Axel" => App.BoxersManager.GetBoxerCustomSprite(StoryUnlockable.Axel),
                        "Jacqui" => App.BoxersManager.GetBoxerCustomSprite(StoryUnlockable.Jacqui),
                        "Sid" => App.BoxersManager.GetBoxerCustomSprite(StoryUnlockable.Sid),
                        "Dick" => App.BoxersManager.GetBoxerCustomSprite(StoryUnlockable.DickSpencer),
                        "Rocky" => App.BoxersManager.GetBoxerCustomSprite(StoryUnlockable.RockyMarciano),
                        "Teddy" => App.BoxersManager.GetBoxerCustomSprite(StoryUnlockable.TeddyRoosevelt),
                        "Sue Fox" => App.BoxersManager.GetBoxerCustomSprite(StoryUnlockable.SueTiger),
                        _ => null
                    };
                }

                // Same SpriteRenderer-then-Image fallback as the branch above, with the material
                // again loaded only for the unmasked object.
                try
                {
                    temp.GetComponent<SpriteRenderer>().sprite = sprite;
                    if (!useMaskedCharacter)
                    {
                        temp.GetComponent<SpriteRenderer>().material = Resources.Load<Material>("Palettes/General Colors/GeneralColorF");
                    }
                }
                catch ( System.Exception _ )
                {
                    temp.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
                    if (!useMaskedCharacter)
                    {
                        temp.GetComponent<UnityEngine.UI.Image>().material = Resources.Load<Material>("Palettes/General Colors/GeneralColorF");
                    }
                }
                FixPosition(temp, boxer, useMaskedCharacter);
                foreach (var bodyPart in bodyParts)
                {
                    bodyPart.gameObject.SetActive(false);
                }
            }
            
            
            // On both full-sprite paths the coat was just hidden, so this passes false, which
            // keeps the plain hair shown and the coat auxiliaries hidden.
            CoatVisibility(CoatPart.gameObject.activeSelf);
            if (isUI)
            {
                foreach (var bodyPart in bodyParts)
                {
                    // Swaps in the UI counterpart of whichever palette the variant asset selects,
                    // indexed by the part's current PaletteIndex as left by the branch above.
                    var material = bodyPart.CustomVariantSO.IsGeneralColor
                        ? App.BoxersManager.UIGeneralMaterials[bodyPart.PaletteIndex]
                        : App.BoxersManager.UISkinMaterials[bodyPart.PaletteIndex];
                    bodyPart.SetMaterial(material, bodyPart.PaletteIndex);
                }
            }
        }

        /// <summary>
        /// customPortrait is the sprite object UpdatePortrait just activated. useMasked selects the
        /// masked values from the Fight lookup and skips the Fight name overrides.
        /// </summary>
        public void FixPosition(GameObject customPortrait, Boxer boxer, bool useMasked)
        {
            // Local helper shared by the Office and default branches. It only sets scale by
            // full-name substring, and because the checks run in order, a name matching several
            // takes the last match's scale.
            void FixBoxerPortrait(GameObject portrait, Boxer boxer)
            {
                if (boxer.GetFullName().Contains("Brockton") || boxer.GetFullName().Contains("Teddy"))
                {
                    portrait.transform.localScale = new Vector3(.85f, 1f, 1f);
                }

                if (boxer.GetFullName().Contains("Dick"))
                {
                    portrait.transform.localScale = new Vector3(1f, 1f, 1f);
                }

                if (boxer.GetFullName().Contains("Vic"))
                {
                    portrait.transform.localScale = new Vector3(.8f, 1f, 1f);
                }

                if (boxer.GetFullName().Contains("Axel") || boxer.GetFullName().Contains("Sugar"))
                {
                    portrait.transform.localScale = new Vector3(1f, 1f, 1f);
                }

                if (boxer.GetFullName().Contains("Jackson") || boxer.GetFullName().Contains("Sid") || boxer.GetFullName().Contains("Roach"))
                {
                    portrait.transform.localScale = new Vector3(1.2f, 1, 1);
                }
            }
            
            // Only the Fight branch always writes a position; in the Recruitment, Office and
            // default branches a name matching no check keeps the transform it already had.
            if (App.GameManager.CheckSceneOpen(SceneName.Fight.ToString()))
            {
                try
                {
                    // Looks up a per-name position and scale on a StoryFightPortraits component on
                    // this object; if the component is missing or the lookup throws, the catch
                    // below applies fixed positions instead.
                    var position = GetComponent<StoryFightPortraits>().GetPosition(boxer.GetName());

                    var currentPos = position.position;
                    var currentScale = position.scale;
                
                    // Masked portraits take the masked values and skip the name-based overrides
                    // below.
                    if (useMasked)
                    {
                        currentPos = position.maskedPosition;
                        currentScale = position.maskedScale;
                    }
                
                    customPortrait.transform.localPosition = currentPos;
                    customPortrait.transform.localScale = currentScale;

                    // Each check overwrites the looked-up scale, and some also overwrite the
                    // position; when a name matches several checks, the later one wins.
                    if (!useMasked)
                    {
                        if (boxer.GetFullName().Contains("Jacqui"))
                        {
                            customPortrait.transform.localScale = new Vector3(.83f, .96f, 1f);
                        }

                        if (boxer.GetFullName().Contains("Fox"))
                        {
                            customPortrait.transform.localScale = new Vector3(.7f, .9f, 1f);
                            customPortrait.transform.localPosition =
                                new Vector3(-31.816f, -80.6f, customPortrait.transform.localPosition.z);
                        }

                        if (boxer.GetFullName().Contains("Deedee"))
                        {
                            customPortrait.transform.localScale = new Vector3(0.9252146f, 1.023279f, 1f);
                            customPortrait.transform.localPosition =
                                new Vector3(-15.1f, -87.4f, customPortrait.transform.localPosition.z);
                        }

                        if (boxer.GetFullName().Contains("William"))
                        {
                            customPortrait.transform.localScale = new Vector3(.89f, 1f, 1f);
                            customPortrait.transform.localPosition =
                                new Vector3(-21.5f, -86.4f, customPortrait.transform.localPosition.z);
                        }

                        if (boxer.GetFullName().Contains("Teddy"))
                        {
                            customPortrait.transform.localScale = new Vector3(.8f, 1f, 1f);
                        }

                        if (boxer.GetFullName().Contains("Brockton"))
                        {
                            customPortrait.transform.localScale = new Vector3(.75f, .95f, 1f);
                        }

                        if (boxer.GetFullName().Contains("Dick"))
                        {
                            customPortrait.transform.localScale = new Vector3(1f, 1f, 1f);
                        }

                        if (boxer.GetFullName().Contains("Vic") || boxer.GetFullName().Contains("Teddy"))
                        {
                            customPortrait.transform.localScale = new Vector3(.8f, 1f, 1f);
                        }

                        if (boxer.GetFullName().Contains("Sid"))
                        {
                            customPortrait.transform.localScale = new Vector3(1.136364f, 0.9090909f, 1f);
                        }

                        if (boxer.GetFullName().Contains("Axel") || boxer.GetFullName().Contains("Sugar"))
                        {
                            customPortrait.transform.localScale = new Vector3(1f, 1f, 1f);
                        }

                        if (boxer.GetFullName().Contains("Roach"))
                        {
                            customPortrait.transform.localScale = new Vector3(1.1f, .9f, 1f);
                        }

                        if (boxer.GetFullName().Contains("Jackson"))
                        {
                            customPortrait.transform.localScale = new Vector3(1.166667f, 0.9f, 1f);
                        }
                    }
                }
                catch ( System.Exception _ )
                {
                    // These first two checks set a full position, but the if/else chain below
                    // always runs afterward and overrides part of it. For example, a masked
                    // portrait whose name matches the first check but none of the later tests goes
                    // from (10.69, 0, 0) to (10.69, -98, 0).
                    if(boxer.GetFullName().Contains("Sugar") || boxer.GetFullName().Contains("Walker") || boxer.GetFullName().Contains("Ray"))
                    {
                        var pos = new Vector3(-21f, -98f, 0f);

                        if (useMasked)
                        {
                            pos = new Vector3(10.69f, 0f, 0f);
                        }
                        
                        customPortrait.transform.localPosition = pos;
                    }

                    if(boxer.GetFullName().Contains("Rocky"))
                    {
                        var pos = new Vector3(-21f, -98f, 0f);

                        if (useMasked)
                        {
                            pos = new Vector3(-21f, 0f, 0f);
                        }
                        
                        customPortrait.transform.localPosition = pos;
                    }

                    // Names matching the first or second test here get a fixed position with z =
                    // 1; every other name keeps its x and z and gets y = -98.
                    if (boxer.GetFullName().Contains("Marciano") || boxer.GetFullName().Contains("Marchegiano"))
                    {
                        customPortrait.transform.localPosition = new Vector3(-43f, -98f, 1f);
                    }
                    else if (boxer.GetFullName().Equals("Sugar Ray Robinson") || boxer.GetFullName().Contains("Ray Robinson") ||
                             boxer.GetFullName().Contains("Walker Smith Jr."))
                    {
                        customPortrait.transform.localPosition = new Vector3(-15f, -98f, 1f);
                    }
                    else
                    {
                        customPortrait.transform.localPosition = new Vector3(customPortrait.transform.localPosition.x, -98f, customPortrait.transform.localPosition.z);
                    }
                }
            }
            else if(App.GameManager.CheckSceneOpen(SceneName.Recruitment.ToString()))
            {
                // These are independent ifs, so a name matching several ends with the position and
                // scale of the last match.
                if (boxer.GetFullName().Contains("Marciano") || boxer.GetFullName().Contains("Marchegiano"))
                {
                    customPortrait.transform.localScale = new Vector3(1.2f, 1f, 1f);
                }

                if (boxer.GetFullName().Contains("Rocky"))
                {
                    customPortrait.transform.localPosition = new Vector3(-40f, -105f, 1f);
                    customPortrait.transform.localScale = new Vector3(1.2f, 1.1f, 1f);
                }

                if (boxer.GetFullName().Contains("Jacqui") || boxer.GetFullName().Contains("Teddy"))
                {
                    customPortrait.transform.localPosition = new Vector3(-23.6f, -105f, 1f);
                    customPortrait.transform.localScale = new Vector3(.935f, 1.1f, 1f);
                }

                if (boxer.GetFullName().Contains("Fox"))
                {
                    customPortrait.transform.localPosition = new Vector3(-23.6f, -105f, 1f);
                    customPortrait.transform.localScale = new Vector3(.9f, 1.1f, 1f);
                }

                if (boxer.GetFullName().Contains("Sid"))
                {
                    customPortrait.transform.localPosition = new Vector3(-23.6f, -105f, 1f);
                    customPortrait.transform.localScale = new Vector3(1.4f, 1.1f, 1f);
                }
                
                if (boxer.GetFullName().Contains("Axel") || boxer.GetFullName().Contains("Dick"))
                {
                    customPortrait.transform.localPosition = new Vector3(-30f, -105f, 1f);
                    customPortrait.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
                }
                
                if (boxer.GetFullName().Contains("Sugar"))
                {
                    customPortrait.transform.localPosition = new Vector3(-20f, -105f, 1f);
                    customPortrait.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
                }
            }
            else if (App.GameManager.CheckSceneOpen(SceneName.Office.ToString()))
            {
                // The scene-specific checks after the shared helper replace its scale for the two
                // names tested here.
                FixBoxerPortrait(customPortrait, boxer);

                if (boxer.GetFullName().Contains("Fox"))
                {
                    customPortrait.transform.localScale = new Vector3(.85f, 1.1f, 1f);
                }

                if (boxer.GetFullName().Contains("Jacqui"))
                {
                    customPortrait.transform.localScale = new Vector3(.9f, 1.1f, 1f);
                }
            }
            else
            {
                // Same as the Office branch, but with different scale values for the two
                // overridden names.
                FixBoxerPortrait(customPortrait, boxer);

                if (boxer.GetFullName().Contains("Fox"))
                {
                    customPortrait.transform.localScale = new Vector3(.775f, 1f, 1f);
                }

                if (boxer.GetFullName().Contains("Jacqui"))
                {
                    customPortrait.transform.localScale = new Vector3(.85f, .989f, 1f);
                }
            }
        }

        public BoxerCustomization GetUpdatedPortrait()
        {
            // Starts from a new BoxerCustomization and only fills the entries its parts list
            // already contains; an entry with no matching body part keeps its initial values.
            var customization = new BoxerCustomization();
            
            foreach (var bodyPart in bodyParts)
            {
                foreach (var part in customization.parts)
                {
                    if (part.boxerPart == bodyPart.BoxerPart)
                    {
                        part.partIndex = bodyPart.CurrentVariantIndex;
                        part.colorIndex = bodyPart.PaletteIndex;
                    }
                }
            }

            return customization;
        }

        public void CoatVisibility(bool enable)
        {
            // The coat's auxiliary parts and the coat itself follow the requested state before the
            // variant check narrows enable.
            foreach (var part in CoatPart.AuxiliaryParts)
            {
                part.gameObject.SetActive(enable);
            }
            
            CoatPart.gameObject.SetActive(enable);
            
            // Hair switches to the coat version only when the coat is shown and its variant index
            // is above 0, so enable true with index 0 still shows the plain hair.
            enable &= CoatPart.CurrentVariantIndex > 0;
            
            // Each hair reference is optional and a missing one is skipped; the Image pair and the
            // SpriteRenderer pair cover UI and world portraits alike.
            if (hairPart) hairPart.enabled = !enable;
            if (hairWithCoatPart)  hairWithCoatPart.enabled = enable;
            if (hairPartSR)  hairPartSR.enabled = !enable;
            if (hairWithCoatPartSR)  hairWithCoatPartSR.enabled = enable;
        }
    }
}
