/*
 * Keeps a stack of small blurred screen captures, one per window name, and shows the capture for
 * the window being opened in OutputRT. Ready-open and show events with a true flag call
 * ProcScreenShot. A cached capture is reused after the captures above it are popped; otherwise
 * shot is set, and the next OnRenderImage grabs, downsizes and blurs the camera image, stores a
 * copy and writes it to OutputRT. A window-close event drops that window's capture, and ShowCount
 * mirrors the stack size.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a capture with the window name it is stored under.
/// </summary>
public class TextureInfoData
{
    public RenderTexture texture;
    public string textureName = string.Empty;
}


/// <summary>
/// The list's last entry is the top. Entries removed by RemoveWithKey or popped by PopToKey have
/// their textures released.
/// </summary>
public class ScreenshotsStack
{
    private List<TextureInfoData> list;

    public ScreenshotsStack()
    {
        list = new List<TextureInfoData>();
    }

    public TextureInfoData GetTop()
    {
        if (list.Count > 0)
        {
            return list[list.Count - 1];
        }
        return null;
    }

    public TextureInfoData PopTop()
    {
        if (list.Count > 0)
        {
            TextureInfoData data = GetTop();
            list.RemoveAt(list.Count - 1);

            return data;
        }
        return null;
    }

    /// <summary>
    /// Only the first match from the bottom is removed, and the entries above it stay.
    /// </summary>
    public void RemoveWithKey(string textureName)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                TextureInfoData info = list[i];
                if (info != null && info.textureName == textureName)
                {
                    list.RemoveAt(i);
                    if (info.texture != null)
                    {
                        info.texture.Release();
                    }
                    break;
                }
            }
        }

    }

    /// <summary>
    /// Pops and releases every entry above the newest entry with that name, and returns that entry,
    /// which stays on the stack. Example: with A, B, C from the bottom, PopToKey("A") releases C
    /// and B, returns A, and Count becomes 1. The presence check keeps the loop from popping
    /// everything for an unknown name.
    /// </summary>
    public TextureInfoData PopToKey(string textureName)
    {
        bool hasTexture = CheckHasTexture(textureName);
        if (hasTexture == false)
        {
            return null;
        }

        while (true)
        {
            TextureInfoData data = GetTop();
            if (data != null && data.textureName == textureName)
            {
                return data;
            }
            else
            {
                TextureInfoData _data = PopTop();
                if (_data != null)
                {
                    if (_data.texture != null)
                    {
                        _data.texture.Release();
                    }
                }
                else
                {
                    return null;
                }
            }
        }
    }

    public void Add(TextureInfoData info)
    {
        list.Add(info);
    }

    public bool CheckHasTexture(string textureName)
    {
        for (int i = 0; i < list.Count; i++)
        {
            TextureInfoData info = list[i];
            if (info != null && info.textureName == textureName)
            {
                return true;
            }
        }
        return false;
    }

    public int Count
    {
        get
        {
            return list.Count;
        }
    }
}

public class ScreenshotsToRT : MonoBehaviour
{
    public int TextureWidth = 128;
    public int TextureHeight = 256;
    public int BlurSize = 1;
    public int BlurCount = 1;

    public Material BlurMaterial;
    public RenderTexture OutputRT;

    public int ShowCount = 0;

    private ScreenshotsStack TextureStack;
    private string shotWinName = string.Empty;

    private GameFrameWork.EventManager.EventHandler _windowLiefReadyOpenHandler;
    private GameFrameWork.EventManager.EventHandler _windowLiefReadyCloseHandler;
    private GameFrameWork.EventManager.EventHandler _windowOpenHandler;
    private GameFrameWork.EventManager.EventHandler _windowCloseHandler;
    private GameFrameWork.EventManager.EventHandler _windowHideHandler;
    private GameFrameWork.EventManager.EventHandler _windowShowHandler;
    void Awake()
    {
        _windowLiefReadyOpenHandler = new GameFrameWork.EventManager.EventHandler(winReadyOpenHandler);
        GameFrameWork.EventManager.instance.AddHandler("WINDOW_LIFE_READY_OPEN", _windowLiefReadyOpenHandler);
        _windowCloseHandler = new GameFrameWork.EventManager.EventHandler(winCloseHandler);
        GameFrameWork.EventManager.instance.AddHandler("WINDOW_CLOSE", _windowCloseHandler);
        _windowShowHandler = new GameFrameWork.EventManager.EventHandler(winShowHandler);
        GameFrameWork.EventManager.instance.AddHandler("WINDOW_SHOW", _windowShowHandler);

        TextureStack = new ScreenshotsStack();
    }

    /// <summary>
    /// Expects the window name in parms[0]; the capture is removed whether or not it is on top.
    /// </summary>
    void winCloseHandler(object pSelf, string type, params object[] parms)
    {
        if (TextureStack != null)
        {
            this.TextureStack.RemoveWithKey((string)parms[0]);
            ShowCount = TextureStack.Count;
        }
    }
    /// <summary>
    /// Expects the window name in parms[0] and a visibility flag in parms[1]; hiding is ignored.
    /// </summary>
    void winShowHandler(object pSelf, string type, params object[] parms)
    {
        bool isShow = (bool)parms[1];
        if (isShow == false)
            return;

        string winName = (string)parms[0];
        this.ProcScreenShot(winName);


    }

    void winReadyOpenHandler(object pSelf, string type, params object[] parms)
    {
        bool isOpen = (bool)parms[1];
        if (isOpen == false)
            return;
        string winName = (string)parms[0];
        this.ProcScreenShot(winName);

    }

    void ProcScreenShot(string textureName)
    {
        TextureInfoData cacheData = GetShotCache(textureName);
        if (cacheData != null)
        {
            Graphics.Blit(cacheData.texture, OutputRT);
        }
        else
        {
            // A second request made before the next render replaces shotWinName, so only the last
            // name is captured.
            shot = true;
            shotWinName = textureName;
        }
    }



    TextureInfoData GetShotCache(string prefabPath)
    {
        bool hasTexture = TextureStack.CheckHasTexture(prefabPath);
        if (hasTexture == false)
        {
            return null;
        }
        TextureInfoData data = TextureStack.PopToKey(prefabPath);
        ShowCount = TextureStack.Count;
        return data;
    }

    private bool shot = false;

    /// <summary>
    /// dest is written in both branches, so the camera's own image still reaches it.
    /// </summary>
    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (shot == false)
        {
            Graphics.Blit(src, dest);
            return;
        }

        // The capture is first scaled down to TextureWidth by TextureHeight with bilinear
        // filtering.
        RenderTexture renderTexture = RenderTexture.GetTemporary(TextureWidth, TextureHeight, 0);
        renderTexture.filterMode = FilterMode.Bilinear;

        Graphics.Blit(src, renderTexture);
        for (int i = 0; i < BlurCount; i++)
        {
            // Blur size grows with each pass: BlurSize 1 and BlurCount 3 give 1, 2 and 3. Pass 1
            // runs only if the material has a second pass. Each step takes a new temporary and
            // releases the previous one, so one temporary is held at the end.
            BlurMaterial.SetFloat("_BlurSize", BlurSize + i * BlurSize);
            RenderTexture rt1 = RenderTexture.GetTemporary(TextureWidth, TextureHeight, 0);
            Graphics.Blit(renderTexture, rt1, BlurMaterial, 0);
            RenderTexture.ReleaseTemporary(renderTexture);
            renderTexture = rt1;

            if (BlurMaterial.passCount > 1)
            {
                rt1 = RenderTexture.GetTemporary(TextureWidth, TextureHeight, 0);
                Graphics.Blit(renderTexture, rt1, BlurMaterial, 1);
                RenderTexture.ReleaseTemporary(renderTexture);
                renderTexture = rt1;
            }
        }

        TextureInfoData texData = new TextureInfoData();
        texData.textureName = shotWinName;

        // The stored copy is a non-temporary texture owned by the stack, released only when it is
        // popped or removed.
        texData.texture = new RenderTexture(TextureWidth, TextureHeight, 0);
        Graphics.Blit(renderTexture, texData.texture);
        Graphics.Blit(renderTexture, OutputRT);
        RenderTexture.ReleaseTemporary(renderTexture);


        TextureStack.Add(texData);
        ShowCount = TextureStack.Count;

        Graphics.Blit(src, dest);

        // Clearing the flag limits each request to one captured frame.
        shot = false;
        shotWinName = string.Empty;
    }
}
