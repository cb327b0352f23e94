// Stand-in for NGUI (UIRoot, UIGrid, UIProgressBar, UIInput, UIAnchor, UIPlayTween): the layout
// and input helpers the game names.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    /// <summary>The size of the screen the UI is laid out for.</summary>
    public int manualWidth = 1280;
    public int manualHeight = 720;
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>Lines the active children up in their order, one cell apart, from the grid's origin; inactive ones take no cell.</summary>
    public void Reposition()
    {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(index * cellWidth, 0f, z) : new Vector3(0f, -index * cellHeight, z);
            index++;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public Transform thumb;
    [SerializeField]
    private float mValue = 1f;

    /// <summary>The filled part, from 0 to 1.</summary>
    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UIInput : MonoBehaviour
{
    /// <summary>The input that has the keyboard focus, or null.</summary>
    public static UIInput selection;

    public UILabel label;
}

public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset;
    public bool runOnlyOnce = true;

    /// <summary>Places the object at the pixel offset from its parent's centre; runOnlyOnce turns the anchor off afterwards.</summary>
    private void Update()
    {
        transform.localPosition = new Vector3(pixelOffset.x, pixelOffset.y, transform.localPosition.z);
        if (runOnlyOnce)
        {
            enabled = false;
        }
    }
}

public class UIPlayTween : MonoBehaviour
{
    /// <summary>Plays the tweens of the target forward or back; the stand-in has no tweens to play.</summary>
    public void Play(bool forward)
    {
    }
}
