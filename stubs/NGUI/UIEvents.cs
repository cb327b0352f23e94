// Stand-in for NGUI's event system (UICamera, UIEventListener, UIDragDropItem): the host or a test
// says what the pointer is over (UICamera.hoveredObject) and sends the messages NGUI would send
// (UICamera.Notify(button, "OnClick", null), UICamera.Notify(item, "OnDragEnd", null)).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>The UI object under the pointer, or null.</summary>
    public static GameObject hoveredObject;

    public static bool isOverUI
    {
        get { return hoveredObject != null; }
    }

    /// <summary>Sends the message to the behaviours of an active object, with obj as its argument unless it is null.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        object[] args = obj == null ? new object[0] : new[] { obj };
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
        {
            EngineLoop.Send(behaviour, funcName, args);
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    /// <summary>The listener of the object, added if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }

    private void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}

public class UIDragDropItem : MonoBehaviour
{
    protected Transform mTrans
    {
        get { return transform; }
    }

    /// <summary>A drag ends by releasing the item on the object under the pointer.</summary>
    protected virtual void OnDragEnd()
    {
        OnDragDropRelease(UICamera.hoveredObject);
    }

    /// <summary>The item stays where it was released.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
    }
}
