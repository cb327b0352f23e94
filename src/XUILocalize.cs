using GameFrameWork;
using UnityEngine;

/// <summary>
/// Shows the text of a key from one of XLocalizationManager's text files on the UILabel of its
/// object: when it is enabled, when its key is set, and when the language changes while it is
/// enabled. Disabled, it leaves the label to whoever writes it.
/// </summary>
public class XUILocalize : MonoBehaviour
{
    /// <summary>The text file ("Login.txt") and the key in it.</summary>
    public string fileName = string.Empty;
    public string key = string.Empty;
    private EventData _languageHandler;

    private void OnEnable()
    {
        _languageHandler = EventManager.instance.AddHandler(GameEventType.CHANGE_LANGUAGE, OnChangeLanguage);
        Refresh();
    }

    private void OnDisable()
    {
        EventManager.instance.DelHandler(GameEventType.CHANGE_LANGUAGE, _languageHandler);
    }

    public void Text(string key)
    {
        Text(fileName, key);
    }

    public void Text(string fileName, string key)
    {
        this.fileName = fileName;
        this.key = key;
        Refresh();
    }

    /// <summary>Shows another key of the same file.</summary>
    public void ChangeKeyAndReplace(string key)
    {
        Text(key);
    }

    private void OnChangeLanguage(object pSelf, string type, params object[] parms)
    {
        Refresh();
    }

    private void Refresh()
    {
        if (!string.IsNullOrEmpty(key))
        {
            GetComponent<UILabel>().text = XLocalizationManager.instance.GetValue(fileName, key);
        }
    }
}
