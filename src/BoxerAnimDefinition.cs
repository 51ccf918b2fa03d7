/*
 * Loads and caches the sprite frames of one boxer animation for one body part from an Addressables
 * sprite atlas. LoadSpritesheetCoroutine builds a sprite-name prefix from part, stance, animation
 * and variant. It loads the atlas, retries a variant-1 atlas on failure, and stores the matching
 * sprites in frame order. GetSpriteCoroutine and GetSpriteAsync start that load when none is
 * running and wait on the shared Loading flag before returning the first frame.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using NoxLibrary;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.U2D;

namespace wcbm
{
    [Serializable]
    public class BoxerAnimDefinition
    {
        public BoxerAnim AnimType { get; private set; }
        /// <summary>
        /// Stays null until a load finishes. An atlas with no matching names gives an empty array,
        /// which still counts as loaded, so no reload follows.
        /// </summary>
        public Sprite[] Sprites { get; private set; }
        /// <summary>
        /// Records the requested stance letter before the declared winner/loser branch forces "O".
        /// </summary>
        public string auxOrthodox;
        protected bool _loading;
        private EasyCoroutine loadCoroutine;
        AsyncOperationHandle<SpriteAtlas> handle;


        public BoxerAnimDefinition(BoxerAnim anim)
        {
            AnimType = anim;
        }


        /// <summary>
        /// The setter only touches _loading, so clearing it from outside leaves a non-null
        /// loadCoroutine still counting as loading until the load nulls it at its end.
        /// </summary>
        public bool Loading
        {
            get => _loading || loadCoroutine != null;
            set => _loading = value;
        }

        public IEnumerator LoadSpritesheetCoroutine(string resourcesPath, string spriteBodyPart, int additionalPart, bool isOrthodox)
        {
            // Repeated calls start one load at most; after a failed load Sprites stays null, so a
            // later call tries again.
            if (Sprites != null || Loading)
            {
                yield break;
            }
            Loading = true;
            string flag = isOrthodox ? "O" : "S";

            auxOrthodox = flag;
            // Declared winner and loser always use the "O" stance, and trunks, sportsbra and
            // gloves 3 or 6 are swapped for their variant 1 path and name.
            if (AnimType == BoxerAnim.DeclaredLoser || AnimType == BoxerAnim.DeclaredWinner)
            {
                flag = "O";

                if (resourcesPath.Contains("Trunks"))
                {
                    spriteBodyPart = "Trunks1";
                    resourcesPath = "Trunks/Trunks 1";
                }
                if (resourcesPath.Contains("Sportsbra"))
                {
                    spriteBodyPart = "Sportsbra1";
                    resourcesPath = "FemaleBody/Sportsbra/Sportsbra 1";
                }
                if (spriteBodyPart.Contains("Gloves3") || spriteBodyPart.Contains("Gloves6"))
                {
                    spriteBodyPart = "Gloves1";
                    resourcesPath = "Gloves/Gloves 1";
                }
            }

            if(AnimType != BoxerAnim.DeclaredLoser && AnimType != BoxerAnim.DeclaredWinner)
            {
                if(spriteBodyPart.Contains("Trunks"))
                    additionalPart = FixTrunksAdditional(spriteBodyPart, additionalPart);
            }

            // For example Trunks1, not orthodox, Jab, additional 0 gives "Trunks1_S_Jab_1",
            // because FixTrunksAdditional turns the 0 into 1; the enum is written by its name.
            string spriteTextureName = $"{spriteBodyPart}_{flag}_{AnimType}_{additionalPart}";


            string filename = $"Assets/Graphics/Characters/BoxerSprites(Dorvazo)/{resourcesPath}.spriteatlas";
            handle = Addressables.LoadAssetAsync<SpriteAtlas>(filename);
            yield return handle;
            if (handle.Status == AsyncOperationStatus.Succeeded && handle.Result)
            {
                Sprites = GetArray(handle, spriteTextureName);
            }
            else
            {
                //backUp
                filename = filename.Replace("2", "1");
                filename = filename.Replace("3", "1");
                filename = filename.Replace("4", "1");
                filename = filename.Replace("5", "1");
                filename = filename.Replace("6", "1");
                filename = filename.Replace("7", "1");
                filename = filename.Replace("8", "1");
                filename = filename.Replace("9", "1");
                filename = filename.Replace("10", "1");

                // Every digit 2 to 9 and any "10" in the path has become 1, so "Gloves/Gloves 4"
                // is retried as "Gloves/Gloves 1"; the sprite prefix is unchanged.
                handle = Addressables.LoadAssetAsync<SpriteAtlas>(filename);
                yield return handle;
                if (handle.Status == AsyncOperationStatus.Succeeded && handle.Result)
                {
                    Sprites = GetArray(handle, spriteTextureName);

                }
                Debug.Log("Wasnt found it: " + filename);
            }
            // Clearing both fields drops Loading, which releases every waiter in the two getters.
            Loading = false;
            loadCoroutine = null;
        }

        /// <summary>
        /// Keeps the atlas sprites whose name begins with the prefix and orders them by name
        /// length, then name, so frame "_2" comes before "_10", which plain ordering would put
        /// first.
        /// </summary>
        internal static Sprite[] GetArray(AsyncOperationHandle<SpriteAtlas> handle, string spriteTextureName)
        {
            var s = new Sprite[handle.Result.spriteCount];

            handle.Result.GetSprites(s);
            return s.Where(sprite => sprite.name.StartsWith(spriteTextureName)).OrderBy(sprite => sprite.name.Length).ThenBy(sprite => sprite.name).ToArray(); ;
        }

        public void ReleaseSprites()
        {
            // A default handle is not valid, so calling this before any load does nothing.
            if (handle.IsValid())
                Addressables.Release(handle);
        }

        /// <summary>
        /// For Trunks1 and Trunks2 outside the declared animations, variants 0 and 1 trade places;
        /// other values pass through.
        /// </summary>
        private int FixTrunksAdditional(string spriteBodyPart, int additional)
        {
            switch (spriteBodyPart)
            {
                case "Trunks1":
                case "Trunks2":
                    if (additional == 0)
                        return 1;
                    if (additional == 1)
                        return 0;
                    break;

            }
            return additional;
        }

        /// <summary>
        /// Invokes the callback with the first sprite once loading ends, or with null when none was found.
        /// </summary>
        public IEnumerator GetSpriteCoroutine(string resourcesPath, string spriteBodyPart, int additionalPart, bool isOrthodox, Action<Sprite> callback)
        {
            if (Sprites != null)
            {
                callback?.Invoke(0.IsIndexOf(Sprites) ? Sprites[0] : null);
                yield break;
            }


            if (!Loading)
                EasyCoroutine.StartNew(ref loadCoroutine, LoadSpritesheetCoroutine(resourcesPath, spriteBodyPart, additionalPart, isOrthodox));

            // Waits with no time limit, whether this call or an earlier one started the load.
            yield return new WaitWhile(() => Loading);
            callback?.Invoke(0.IsIndexOf(Sprites) ? Sprites[0] : null);
        }

        public async Task<Sprite> GetSpriteAsync(string resourcesPath, string spriteBodyPart, int additionalPart, bool isOrthodox)
        {
            try
            {
                if (Sprites != null)
                {
                    return 0.IsIndexOf(Sprites) ? Sprites[0] : null;
                }

                if (!Loading)
                    EasyCoroutine.StartNew(ref loadCoroutine, LoadSpritesheetCoroutine(resourcesPath, spriteBodyPart, additionalPart, isOrthodox));

                // The delay grows by 10 ms each round, from 10 to 990 ms, so the wait gives up
                // after 49.5 s in all. It then returns whatever is cached, possibly null.
                int step = 10;
                while (Loading && step < 1000)
                {
                    await Task.Delay(step);
                    step += 10;
                }
                return 0.IsIndexOf(Sprites) ? Sprites[0] : null;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return null;
            }
        }
    }
}
