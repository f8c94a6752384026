/*
 * Builds the SDK's sprites and dot textures lazily and caches them in static fields, so every
 * caller shares the same instances. CreateSprites creates the star and loading-indicator sprites
 * as whole arrays on first access. The two dots are created separately, each on its own first
 * request.
 */
namespace weltaRex
{
    using UnityEngine;

    /// <summary>
    /// The SDK's own art: rating stars, the loading indicator frames and the loading dots. Each is a
    /// blank placeholder of the art's size, made once on first use.
    /// </summary>
    internal static class ResourceManager
    {
        const int kStarSpriteCount = 6;
        const int kLoadingIndicatorSpriteCount = 12;

        static Sprite[] starSprites;
        static Sprite[] loadingIndicatorSprites;
        static Texture dotTexture0;
        static Texture dotTexture1;

        /// <summary>
        /// The sprite for 0 to 5 stars.
        /// </summary>
        internal static Sprite GetStarSprite(int rating)
        {
            if (null == starSprites)
            {
                starSprites = CreateSprites("star_", kStarSpriteCount, 160, 32);
            }
            // The rating is used directly as the index, so 3 returns the fourth sprite, star_3.
            return starSprites[rating];
        }

        internal static int GetLoadingIndicatorImageSpriteLength()
        {
            // Lets callers loop over the frames without creating them: indices 0 to 11 are valid
            // for GetLoadingIndicatorImageSprite.
            return kLoadingIndicatorSpriteCount;
        }

        internal static Sprite GetLoadingIndicatorImageSprite(int index)
        {
            if (null == loadingIndicatorSprites)
            {
                loadingIndicatorSprites = CreateSprites("loading_", kLoadingIndicatorSpriteCount, 64, 64);
            }
            return loadingIndicatorSprites[index];
        }

        internal static Texture GetDotTexture0()
        {
            if (null == dotTexture0)
            {
                dotTexture0 = new Texture2D(16, 16) { name = "dot_0" };
            }
            return dotTexture0;
        }

        internal static Texture GetDotTexture1()
        {
            if (null == dotTexture1)
            {
                dotTexture1 = new Texture2D(16, 16) { name = "dot_1" };
            }
            return dotTexture1;
        }

        static Sprite[] CreateSprites(string name, int count, int width, int height)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; ++i)
            {
                Texture2D texture = new Texture2D(width, height) { name = name + i };
                // Each sprite covers its whole texture with the pivot at the centre. Textures are
                // named prefix plus index, for example star_0 to star_5.
                sprites[i] = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            }
            return sprites;
        }
    }
}
