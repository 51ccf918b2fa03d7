// Stand-in for UnityEngine.U2D.SpriteAtlas: an atlas of blank sprites named as in its data file, else holding no sprites.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        [SerializeField] private Sprite[] sprites = new Sprite[0];

        public int spriteCount => sprites.Length;

        // Copies the atlas's sprites into the array; returns how many were copied.
        public int GetSprites(Sprite[] sprites)
        {
            int count = System.Math.Min(sprites.Length, this.sprites.Length);
            // The array gets the atlas's own sprites, whereas Unity fills it with clones.
            System.Array.Copy(this.sprites, sprites, count);
            return count;
        }
    }
}
