/*
 * Shows one shared alert window built from a prefab. The window has a message, a main button that
 * runs a callback supplied by the caller and, in the two-button variant, a second button that
 * closes the window. Both static entry points pack their arguments into a Hashtable and pass it to
 * the window manager, which delivers it to OpenWins. InitData then reads the table back to fill
 * the labels and choose the layout. The instantiated prefab is cached in a static field until
 * DestoryAlertWindow clears it, so repeated calls reuse one instance.
 */
using System;
using System.Collections;
using UnityEngine;
using GameFrameWork;

public class GameAlert : Windows
{
	/// <summary>
	/// Instantiated alert prefab shared by all calls; null before the first call and again after
	/// DestoryAlertWindow.
	/// </summary>
	private static GameObject _alertWindows = null;
    public UILabel TxtContent;
	public UISprite Btn;
    public UISprite Btn1;
    public UIGrid Grid;
	public UILabel ButtonLabel;
    public UILabel ButtonLabel1;
    private Hashtable _data;
    /// <summary>
    /// Value passed to the callback when the main button is pressed; taken from the "clickParam"
    /// entry on each open, or null.
    /// </summary>
    private System.Object _clickParam;

    public static void CallAlertWindow(string content, string btnContent, Action<System.Object> clickAlertBtn, string clickParam = null)
	{
		if(_alertWindows == null)
		{
			GameObject tempAlert = Resources.Load<GameObject> ("UI/Alert/GameAlert");
			_alertWindows = GameObject.Instantiate (tempAlert);
		}
		Action<System.Object> action = clickAlertBtn;
		Hashtable hash = new Hashtable ();
		hash.Add ("content", content);
		hash.Add ("btnContent", btnContent);
		hash.Add ("action", action);
		hash.Add ("clickParam", clickParam);
        // Type 1 makes InitData hide the second button.
        hash.Add("type", 1);
		WinsManager.instance.RealyOpenWin (_alertWindows, "UI/Alert/GameAlert.prefab", LayerManager.instance.EFFECT, hash);
	}

    /// <summary>
    /// Same as CallAlertWindow except that it sends type 2, which makes InitData show the second
    /// button with a localized label.
    /// </summary>
    public static void CallAlertWindowTwo(string content, string btnContent, Action<System.Object> clickAlertBtn, string clickParam = null)
    {
        if (_alertWindows == null)
        {
            GameObject tempAlert = Resources.Load<GameObject>("UI/Alert/GameAlert");
            _alertWindows = GameObject.Instantiate(tempAlert);
        }
        Action<System.Object> action = clickAlertBtn;
        Hashtable hash = new Hashtable();
        hash.Add("content", content);
        hash.Add("btnContent", btnContent);
        hash.Add("action", action);
        hash.Add("clickParam", clickParam);
        hash.Add("type", 2);
        WinsManager.instance.RealyOpenWin(_alertWindows, "UI/Alert/GameAlert.prefab", LayerManager.instance.EFFECT, hash);
    }

	public static void DestoryAlertWindow()
	{
		// Clearing the cache means the next call instantiates a fresh prefab instead of reusing
		// this one.
		_alertWindows = null;
        WinsManager.instance.CloseWin("UI/Alert/GameAlert.prefab", true);
	}

	protected override void Start ()
	{
        base.Start();
        // The closing button is bound once here, while the main button is rebound on every open.
        UIEventListener.Get(Btn1.gameObject).onClick = CancelHandler;
	}
    

	public override void OpenWins (System.Object obj = null, System.Object openParam = null)
	{
		base.OpenWins (obj,openParam);
        _data = obj as Hashtable;
        // ClickHandler only runs the callback and does not close the window itself.
        UIEventListener.Get(Btn.gameObject).onClick = ClickHandler;
        InitData();
    }

    private void ClickHandler(GameObject obj)
    {
		// Hashtable returns null for a missing key, so this check also covers an absent "action"
		// entry.
		if(_data ["action"] != null){
			(_data ["action"] as Action<System.Object>).Invoke (_clickParam);
		}
    }

    private void CancelHandler(GameObject obj)
    {
        WinsManager.instance.CloseWin("UI/Alert/GameAlert.prefab", false);
    }

    private void InitData()
	{
		string content = _data ["content"] as string;
		string btnContent = _data ["btnContent"] as string;
        _clickParam = null;
        if (_data.ContainsKey("clickParam"))
        {
            _clickParam = _data["clickParam"];
        }
        TxtContent.text = content;
        ButtonLabel.text = btnContent;

        // Unboxing needs an int "type" entry; both static entry points always add one.
        int type = (int)_data["type"];

        if (type == 1)
        {
            Btn1.gameObject.SetActive(false);
        }
        else
        {
            Btn1.gameObject.SetActive(true);
            ButtonLabel1.text = XLocalizationManager.instance.GetResourcesLanguage("loading10");
        }
        
        // Re-lays out the grid after the second button has been shown or hidden.
        Grid.Reposition();
    }
}
