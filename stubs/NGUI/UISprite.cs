// Stand-in for NGUI (UISprite, UIAtlas, UITexture): a sprite widget, the atlas it takes its picture
// from, and a widget that shows a whole texture.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;
}

public class UIAtlas : MonoBehaviour
{
    /// <summary>Atlases whose material has finished loading, by asset path, until the widgets that use them are refreshed.</summary>
    public static Dictionary<string, UIAtlas> atlasLoadCompleteMap = new Dictionary<string, UIAtlas>();

    /// <summary>The atlas's own asset path.</summary>
    public string assetsPath;
    private Material _spriteMaterial;

    /// <summary>The material the sprites draw with; setting a loaded one lists the atlas in atlasLoadCompleteMap.</summary>
    public Material spriteMaterial
    {
        get { return _spriteMaterial; }
        set
        {
            _spriteMaterial = value;
            if (value != null)
            {
                atlasLoadCompleteMap[assetsPath ?? name] = this;
            }
        }
    }

    /// <summary>Whether the atlas's material has been loaded.</summary>
    public bool CheckMaterial()
    {
        return _spriteMaterial != null;
    }

    /// <summary>Tells the sprites that use the atlas to rebuild; the stand-in draws nothing, so there is nothing to rebuild.</summary>
    public void MarkAsChanged()
    {
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
