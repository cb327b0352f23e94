// Stand-in for NGUI (UISprite, UIAtlas): a sprite widget and the atlas it takes its picture from.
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

    /// <summary>Tells the sprites that use the atlas to rebuild; the stand-in draws nothing, so there is nothing to rebuild.</summary>
    public void MarkAsChanged()
    {
    }
}
