// Stand-in for 2D Toolkit's sprites, sprite collections and text mesh.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public tk2dSpriteCollectionData Collection;
    public int spriteId;

    public tk2dSpriteDefinition CurrentSprite { get { return Collection.spriteDefinitions[spriteId]; } }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        Collection = newCollection;
        spriteId = newSpriteId;
        Build();
    }

    // Rebuilds the mesh in 2D Toolkit; there is no mesh here.
    public virtual void Build() { }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Vector2 clipBottomLeft = Vector2.zero, clipTopRight = Vector2.one;
}

public class tk2dTextMesh : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    /// <summary>
    /// Commit is empty here; 2D Toolkit rebuilds the text mesh after changes.
    /// </summary>
    public void Commit() { }
}
