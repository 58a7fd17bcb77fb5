// Stand-in of the 2D Toolkit plug-in: a sprite collection with its textures and sprite
// definitions, and sprites that keep their scale and, when sliced, their dimensions.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
    public string name;

    /// <summary>[0] the centre and [1] the size of the untrimmed sprite.</summary>
    public Vector3[] untrimmedBoundsData;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public Texture[] textures;
    public tk2dSpriteDefinition[] spriteDefinitions;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public int spriteId;
    public Vector3 scale = Vector3.one;

    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            if (Collection == null || Collection.spriteDefinitions == null || spriteId < 0 || spriteId >= Collection.spriteDefinitions.Length)
            {
                return null;
            }
            return Collection.spriteDefinitions[spriteId];
        }
    }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50f, 50f);
}
