/*
 * Lifts the UI when the on-screen keyboard covers a focused text field. Every tenth frame, Update
 * checks whether the selected UIInput is one collected in Start. It then measures the keyboard
 * height through the Android view and turns it into the distance the field's corner must rise. The
 * result goes to the UIAnchor's pixel offset or, once SetLuaF has supplied a function, to that Lua
 * function together with the anchor.
 */
using UnityEngine;
using System;


public class KeyboardTest : MonoBehaviour
{
    UIInput[] inputs;
    public UIAnchor anchor;
    public UIAnchor inputAnchor;

    private float height;
    private float frameCount;

    SLua.LuaFunction luaF;

    private Vector3 oriV3 = new Vector3(0, 0, 0);

    private float lastHeight;

    //是否加上输入框高度 Bug #6895
    public bool CalTextHeight = true;
    private int textHeight;

    public GameObject targetObject;

    private bool isNew = false;
    void OnDestroy()
    {
        luaF = null;
    }

    public void SetLuaF(SLua.LuaFunction fun)
    {
        luaF = fun;
    }

    void Start()
    {
        GameObject inputRoot = this.gameObject;
        if (targetObject != null) {
            inputRoot = targetObject;
        }
        // Collected once here, so inputs created later are never treated as focused.
        inputs = inputRoot.GetComponentsInChildren<UIInput>();
        anchor = this.gameObject.GetComponent<UIAnchor>();
        if (anchor == null) {
            anchor = this.gameObject.AddComponent<UIAnchor>();
        }
        // The anchor stays disabled until Update first applies an offset.
        anchor.runOnlyOnce = false;
        anchor.enabled = false;
    }

    bool GetIsFcous()
    {
        if (UIInput.selection != null)
        {
            for (int i = 0; i < inputs.Length; i++)
            {
                if (inputs[i] == UIInput.selection)
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

	/**计算方案，控制frametime 10次执行一次计算*/
	void Update ()
	{
		frameCount++;
		if (frameCount % 10 != 0)
		{
			return;
		}
		if(anchor == null){
			return;
		}
		if (GetIsFcous() == true)
		{
            float lastH = lastHeight;
            Vector3 newV3 = CameraManager.instance.ui_camera.WorldToScreenPoint(UIInput.selection.label.worldCorners[0]);
            // The corner position is captured only on the first check after focus is gained, so
            // the field's own movement does not feed back into the measurement.
            if (isNew == false)
            {
                oriV3 = newV3;
                isNew = true;
            }
			if (Application.platform == RuntimePlatform.Android)
			{
				height = AndroidGetKeyboardHeight();
				// Rescales from the platform's screen height to Unity's Screen.height; for
				// example, 600 with 2400 against 1200 gives 300.
				height = height * ((float)Screen.height / (float)PlatformManager.instance.screenHeight);
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				height = IOSGetKeyboardHeight();
			}
			else
			{
				height = 0;
			}
            // For example, a corner at y=300 with a keyboard of 800 gives an offset of 500, while
            // a corner at y=900 already clears it and gives 0.
            if (oriV3.y > height)
            {
                height = 0;
            }
            else
            {
                height = Math.Abs(oriV3.y - height);
            }
            // Drops of 50 pixels or less keep the previous offset, so 500 then 470 stays 500,
            // while 500 then 400 becomes 400.
            if (lastH > height)
            {
                if (lastH - height <= 50)
                {
                    height = lastH; 
                }
            }
            
		}
		else
		{
			height = 0;
            isNew = false;
		}

        if (luaF == null)
        {
            if (height != anchor.pixelOffset.y)
            {
                if (height == 0)
                {
                    anchor.pixelOffset.y = 0;
                }
                anchor.pixelOffset.y = height;

                lastHeight = height;
            }

            if (anchor.enabled == false)
            {
                anchor.enabled = true;
            }

        }
        else
        {
            // In the Lua path the anchor is not changed here; the function receives the height and
            // the anchor.
            lastHeight = height;
            luaF.call(height,anchor);
        }
    }

    AndroidJavaClass UnityClass;
    AndroidJavaObject View;
    AndroidJavaObject Rct;
    public int AndroidGetKeyboardHeight()
    {
        // The Java class, view and Rect are looked up once and reused on later calls.
        if (UnityClass == null)
        {
            UnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            View = UnityClass.GetStatic<AndroidJavaObject>("currentActivity")
                 .Get<AndroidJavaObject>("mUnityPlayer")
                 .Call<AndroidJavaObject>("getView");
            Rct = new AndroidJavaObject("android.graphics.Rect");
        }
        View.Call("getWindowVisibleDisplayFrame", Rct);
        int visibleHeight = Rct.Call<int>("height");
        // The keyboard height is the part of the screen outside the visible display frame.
        int keyHeight = PlatformManager.instance.screenHeight - visibleHeight;
        textHeight = AndroidBright.instance.androidCall.CallStatic<int>("GetTextViewHeight");
        textHeight += 10;
        AndroidBright.instance.androidCall.CallStatic("hideBottomUIMenu");
        if (CalTextHeight) {
            return keyHeight + textHeight;
        }
        return keyHeight;
    }

    public float IOSGetKeyboardHeight()
    {
        return 0f;
    }
}
