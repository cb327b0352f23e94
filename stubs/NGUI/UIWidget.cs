// Stand-in for NGUI (UIRect, UIWidget): the base of the widgets, with a size in pixels and its
// corners in world space. The stand-in draws nothing.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>
    /// NGUI's once-a-frame update of the rectangles' anchors. The stand-in's widgets have no
    /// anchors, so there is nothing to update.
    /// </summary>
    public static void StaticUpdate()
    {
    }
}

public class UIWidget : UIRect
{
    [SerializeField]
    protected int mWidth = 100;
    [SerializeField]
    protected int mHeight = 100;

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    /// <summary>The corners in world space, centred on the object: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            float x = mWidth / 2f;
            float y = mHeight / 2f;
            return new Vector3[]
            {
                transform.TransformPoint(new Vector3(-x, -y)),
                transform.TransformPoint(new Vector3(-x, y)),
                transform.TransformPoint(new Vector3(x, y)),
                transform.TransformPoint(new Vector3(x, -y)),
            };
        }
    }
}
