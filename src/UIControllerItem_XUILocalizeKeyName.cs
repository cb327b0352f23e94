/*
 * Lets a UI controller switch the localization key of the XUILocalize component on the same
 * GameObject. It keeps one key per controller state index in a serialized list. OnSelectedChanged
 * applies the key for the selected index. IsChanged and SaveChange compare or store the
 * component's current key at each chosen index, growing the list as needed.
 */
using System;
using System.Collections.Generic;
using GameFrameWork;
using UnityEngine;

[Serializable,ExecuteInEditMode]
public class UIControllerItem_XUILocalizeKeyName : UIControllerItem
{
    [SerializeField]
    private List<string> dataList = new List<string>();

    public override void OnSelectedChanged(int last, int value)
    {
        // Negative indexes are ignored, including the -1 that marks "no previous state".
        if(value < 0)
        {
            return;
        }

        // Indexes without a stored key leave the current text unchanged.
        if(dataList.Count <= value)
        {
            return;
        }

        XUILocalize txtLocalize = this.gameObject.GetComponent<XUILocalize>();

        if(txtLocalize == null)
        {
            return;
        }

        txtLocalize.Text(dataList[value]);
    }

    public override void OnControllerChanged(UIControllerPiece item)
    {
        base.OnControllerChanged(item);

        if(controller == null)
        {
            return;
        }

        // Passes -1 as the previous index because the controller has just changed and no earlier
        // selection applies.
        OnSelectedChanged(-1, item.selectedIndex);
    }

    public override bool IsChanged()
    {
        bool isChanged = false;

        XUILocalize txtLocalize = this.gameObject.GetComponent<XUILocalize>();
        if(txtLocalize == null)
        {
            return isChanged;
        }
        
        string key = txtLocalize.key;
        foreach(var idx in chosenIndexs)
        {
            // Pads the list with the current key up to the chosen index; for example, with 2
            // entries and index 4, entries 2 to 4 are added. New entries therefore equal the key
            // and do not count as a change, and IsChanged grows the list as a side effect.
            for(var i=dataList.Count; i<idx+1; ++i)
            {
                dataList.Add(key);
            }

            if(!dataList[idx].Equals(key))
            {
                isChanged = true;
            }
        }

        return isChanged;
    }

    //用于保存UIControllerItem中用户选择的数据项
    public override void SaveChange()
    {
        XUILocalize txtLocalize = this.gameObject.GetComponent<XUILocalize>();
        if(txtLocalize == null)
        {
            return;
        }

        string key = txtLocalize.key;
        foreach(var idx in chosenIndexs)
        {
            for(var i=dataList.Count; i<idx+1; ++i)
            {
                dataList.Add(key);
            }

            // Overwrites each chosen index with the component's current key.
            dataList[idx] = key;
        }
    }

}
