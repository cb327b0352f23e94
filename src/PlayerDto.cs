/*
 * Holds a player's profile, resources, timers and status as a serializable record with a nested
 * KingInfo. getMap exports a subset into a Hashtable: identity, head and frame, both server ids,
 * the five basic resources, and the king info as its own map.
 */
using GameFrameWork;
using SLua;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
[System.Serializable]

public class PlayerDto
{
    public long playerId;
    public string playerName;
    public int headId;
    public int frameId;
    public string headUrl;
    public int sceneServer;
    public int roleServer;
    public long food;
    public long wood;
    public long stone;
    public long mine;
    public long gold;
    public long crystal;
    public long crystalVoucher;
    public long unionCoin;
    public long power;
    public long spirit;
    public long rmb;
    public int level;
    public long exp;
    public string nickName;
    public long lastAutoAddPowerTime;
    public long lastAutoAddSpiritTime;
    public int usePowerItemCount;
    public long foodTime;
    public long stoneTime;
    public long woodTime;
    public long mineTime;
    public long goldTime;
    public long unionId;
    public int firstJoinUnion;
    public int firstRename;
    public long ability;
    public long dayRefreshTime;
    public long registerTime;
    public KingInfo kingInfo;
    public int lairdStatus;
    public long lairdDieTime;
    public int lang;
    public string newStep;
    public long killSoldier;
    public List<string> cidSet;
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    public string lordHeroId = string.Empty;
    public long dragonExp;
    public long dragonSoul;
    public int accountBind;
    public int recommendUnion;

    /// <summary>
    /// Fields such as crystal, power, level and exp are left out of the map.
    /// </summary>
    public Hashtable getMap()
    {
        Hashtable map = new Hashtable();
        map.Add("playerId", playerId);
        map.Add("playerName", playerName);
        map.Add("headId", headId);
        map.Add("frameId", frameId);
        map.Add("headUrl", headUrl);
        map.Add("sceneServer", sceneServer);
        map.Add("roleServer", roleServer);
        map.Add("food", food);
        map.Add("wood", wood);
        map.Add("stone", stone);
        map.Add("mine", mine);
        map.Add("gold", gold);
        // kingInfo must be non-null here, since its getMap is called unconditionally.
        map.Add("kingInfo", kingInfo.getMap());
        return map;
    }

}
[System.Serializable]
public class KingInfo
{
    public int kingTitle;
    public int kingServer;
    public long kingExpireTime;
    /// <summary>
    /// Exports title, server and expiry time under their field names.
    /// </summary>
    public Hashtable getMap()
    {
        Hashtable map = new Hashtable();
        map.Add("kingTitle", kingTitle);
        map.Add("kingServer", kingServer);
        map.Add("kingExpireTime", kingExpireTime);
        return map;
    }
}
