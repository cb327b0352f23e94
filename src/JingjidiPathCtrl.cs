/*
 * Shrinks away a row of child markers one after another and then destroys the whole object. Init
 * collects children named dian1, dian2 and so on, up to the first missing number. After PlayHide,
 * Update starts one ToggleData per child every interval seconds and ticks all of them on each
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleData
{
    Transform child;
    float TotalTime;
    float LeaveTime;
    float FromVal;
    float ToVal;

    public ToggleData(Transform c, float totalTime, float fromVal, float toVal)
    {
        child = c;
        TotalTime = totalTime;
        FromVal = fromVal;
        ToVal = toVal;
    }

    /// <summary>
    /// Scale follows Lerp with progress clamped to 1, and the child is destroyed only once progress
    /// passes 1; after that Tick does nothing. With duration 1, the scale goes from 0.15 to 0.08 at
    /// half a second.
    /// </summary>
    public void Tick()
    {
        if (child == null)
            return;

        LeaveTime += Time.deltaTime;
        float progress = LeaveTime / TotalTime;
        float scale = Mathf.Lerp(FromVal, ToVal, Mathf.Min(progress, 1.0f));
        Vector3 newScale = new Vector3(scale, scale, scale);
        child.localScale = newScale;

        if (progress > 1.0f)
        {
            MonoBehaviour.Destroy(child.gameObject);
            child = null;
        }
    }
}

public class JingjidiPathCtrl : MonoBehaviour
{
    public float fromScale = 0.15f;
    public float toScale = 0.01f;
    public float duration = 1.0f;
    public float interval = 0.5f;
    public bool _playing = false;
    float _waitInterval = 0.0f;
    int _toggleIndex = 0;

    List<Transform> _childList;
    List<ToggleData> _playingInfoList;

    void Awake()
    {
        this.Init();
    }

    void Start()
    {
    }
    void Update()
    {
        if (_playing == false)
            return;

        if (_toggleIndex < _childList.Count)
        {
            if (_waitInterval < this.interval)
            {
                _waitInterval += Time.deltaTime;
            }
            else
            {
                this.ToggleHideChild(_toggleIndex);
                _toggleIndex++;
                _waitInterval = 0;
            }
        }

        this.UpdateChildScale();
    }

    public void PlayHide()
    {
        _playing = true;
    }

    public void Hide()
    {
        MonoBehaviour.Destroy(this.gameObject);
    }

    void ToggleHideChild(int childIndex)
    {
        ToggleData info = new ToggleData(_childList[childIndex], this.duration, this.fromScale, this.toScale);
        _playingInfoList.Add(info);

    }

    void UpdateChildScale()
    {
        foreach (ToggleData cur in _playingInfoList)
        {
            cur.Tick();
        }

        // Destroy is deferred to the end of the frame, so the object removes itself on the frame
        // after the last child goes. With no children at all, it goes on the first playing Update.
        if (this.transform.childCount == 0)
        {
            this.Hide();
        }
    }

    void Init()
    {
        _childList = new List<Transform>();
        _playingInfoList = new List<ToggleData>();

        for (int i = 1; ; i++)
        {
            string name = "dian" + i;
            Transform child = this.transform.Find(name);
            if (child == null)
                break;

            _childList.Add(child);
        }
    }
}
