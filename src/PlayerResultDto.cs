/*
 * Pairs a result code with a player record and exports both as one Hashtable. GetUnSerializable
 * returns result plus content converted through PlayerDto's getMap, so content must be non-null.
 */
using SLua;
using System.Collections;
using System;
using UnityEngine;
[System.Serializable]

public class PlayerResultDto : UnityEngine.ISerializationCallbackReceiver
{
    public int result;
    public PlayerDto content;
    
    public object GetUnSerializable()
    {
        return getMap(this);
    }
    private Hashtable getMap(object obj)
    {
        Hashtable map = new Hashtable();        
        map.Add("result", result);
        map.Add("content", content.getMap());
        return map;
    }
    public void OnBeforeSerialize()
    {

    }
    public void OnAfterDeserialize()
    {
    }
}
