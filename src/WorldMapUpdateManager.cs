/*
 * Keeps a static list of quads and, each time Update is called, runs UpdateHandler on those whose
 * object is active in the hierarchy. Destroyed entries are collected during the pass and removed
 * afterwards, so the loop never shifts indices under itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class WorldMapUpdateManager {
    /// <summary>
    /// 待更新行为列表
    /// </summary>
    static Dictionary<WorldMapBaseQuad, bool> behaviourDic = new Dictionary<WorldMapBaseQuad, bool>();
    static ArrayList behaviourList = new ArrayList();
    /// <summary>
    /// 增加到待更新列表
    /// </summary>
    /// <param name="behaviour">更新行为</param>
    public static void AddItem(WorldMapBaseQuad behaviour) {
        // IndexOf keeps the list free of duplicates, so a quad is ticked at most once per pass.
        if (behaviourList.IndexOf(behaviour) < 0)
            behaviourList.Add(behaviour);
    }
    /// <summary>
    /// 从待更新列表删除
    /// </summary>
    /// <param name="behaviour">更新行为</param>
    public static void RemoveItem(WorldMapBaseQuad behaviour) {
        if (behaviourList.IndexOf(behaviour) >= 0)
            behaviourList.Remove(behaviour);
    }
    /// <summary>
    /// 更新
    /// </summary>
    public static void Update() {
        WorldMapBaseQuad bmb;
        // Count is read once, so quads added by an UpdateHandler wait until the next Update.
        int len = behaviourList.Count;
        ArrayList willRemoveList = null;
        for (int i = 0; i < len;i++ )
        {
            bmb = behaviourList[i] as WorldMapBaseQuad;
            // Unity's bool test is false for destroyed objects, which is how dead quads are found.
            if (bmb && bmb.gameObject) {
                if(bmb.gameObject.activeInHierarchy)
                    bmb.UpdateHandler();
            } else {
                if (willRemoveList == null) {
                    willRemoveList = new ArrayList();
                }
                willRemoveList.Add(bmb);
            }
        }
        if (willRemoveList != null && willRemoveList.Count > 0) {
            for (int i = 0; i < willRemoveList.Count; i++) {
                bmb = willRemoveList[i] as WorldMapBaseQuad;
                if (behaviourList.IndexOf(bmb) >= 0) {
                    behaviourList.Remove(bmb);
                }
            }
        }
    }

    public static void RemoveAll() {
        behaviourList.Clear();
    }
}
