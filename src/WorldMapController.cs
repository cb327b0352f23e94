/*
 * Builds batches of inactive map quads from template objects, loads sprites into a shared cache,
 * places tiles from Lua tables and sends map move requests with packed coordinates. LoadSprite
 * records each caller's action and parameter under the path, then starts a load whose callback
 * fills the static cache and invokes every queued action for that path. Clear resets the cache and
 * all pending callbacks together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapController : MonoBehaviour {
    
    [HideInInspector]
    public GameObject TileQuad;
    [HideInInspector]
    public GameObject TileQuadDec;
    /// <summary>
    /// Template for buildings, also cloned for monsters and wonders; each clone needs a QuadSprite
    /// component.
    /// </summary>
    [HideInInspector]
    public GameObject TileBuilding;

    /// <summary>
    /// Array size for each Create batch, also the clone count except in CreateBackQuad's special
    /// case and CreateWonderQuad.
    /// </summary>
    [HideInInspector]
    public int PoolAddStep = 10;
    [HideInInspector]
    public int PoolSpecialAddStep = 10;

    public int PixelPreMeter = 256;


    public ArrayList SpriteNames = new ArrayList();


    public static Dictionary<string, Sprite> AllSpites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Actions waiting per path, kept index for index with actParamList: action i is called with
    /// parameter i.
    /// </summary>
    Dictionary<string, List<Action<object, object>>> spriteActList = new Dictionary<string, List<Action<object, object>>>();
    Dictionary<string, List<object>> actParamList = new Dictionary<string, List<object>>();

    void Awake() {

    }

    void Start() {

    }

    /// <summary>
    /// Each call queues its action and starts its own load, even if one for the path is running.
    /// The first load to finish runs every queued action and empties the lists, so later ones find
    /// nothing to call. A null action skips queuing but still loads and fills the cache.
    /// </summary>
    public void LoadSprite (string path, Action<object, object> action, object parm, bool priority = false) {
        if (action != null) {
            if (!spriteActList.ContainsKey(path)) {
                spriteActList[path] = new List<Action<object, object>>();

                actParamList[path] = new List<object>();
            }
            spriteActList[path].Add(action);
            actParamList[path].Add(parm);
        }

        Action<object, object> callBack = (go, curPath) => {
            UnityEngine.Object[] findObjs = go as UnityEngine.Object[];
            if (findObjs != null) {
                for (int i = 0; i < findObjs.Length; i++) {
                    Sprite sp = findObjs[i] as Sprite;
                    if (sp != null) {
                        // Stops at the first name already cached, so any later sprites in the same
                        // array are not added.
                        string spName = sp.name + ".png";
                        if (AllSpites.ContainsKey(spName))
                            break;
                        else
                            AllSpites.Add(spName, sp);
                    }
                }
            }
            // Actions receive the path and their own parameter, not the loaded objects; loaded
            // sprites are reachable only through AllSpites.
            if (spriteActList.ContainsKey(curPath as string)) {
                List<Action<object, object>> actList = spriteActList[curPath as string];
                List<object> paramList = actParamList[curPath as string];
                for (int i = 0; i < actList.Count; i++) {
                    if (actList[i] != null) {
                        actList[i].Invoke(curPath, paramList[i]);
                    }
                }
                spriteActList[curPath as string].Clear();
                actParamList[curPath as string].Clear();
            }
        };
        if (priority) {
            GameFrameWork.AssetManager.LoadSpritesAsset(path, callBack, path);
        } else {
            GameFrameWork.AssetManager.LoadAssetBackground(path, callBack, path, true);
        }


    }

    /// <summary>
    /// Lua tables are 1-based: tile i+1 takes x from postions[2i+1] and y from postions[2i+2], so
    /// postions needs two entries per tile.
    /// </summary>
    public void SetTilesPosition (SLua.LuaTable tiles, SLua.LuaTable postions) {
        int len = tiles.length();
        Vector3 position;
        Transform tileTr;
        for (int i = 0; i < len; i++) {
            tileTr = tiles[i + 1] as Transform;
            
            position = new Vector3();
            position.x = Convert.ToSingle(postions[i * 2 + 1]);
            position.y = Convert.ToSingle(postions[i * 2 + 2]);
            // Depth comes mostly from y with a tiny x term to break ties: x=10, y=20 gives z = 2 -
            // 0.00001 = 1.99999.
            position.z = position.y * 0.1f + position.x * (-0.000001f);
            tileTr.position = position;
        }
    }

    /// <summary>
    /// Returns inactive QuadTile clones already configured and reinitialised; the caller owns the
    /// array and its objects.
    /// </summary>
    public GameObject[] CreateBackQuad (string terrianImgName, GameObject prefab, int pixelPreMeter) {
        int poolSize = 0;
        // IndexOf greater than 0 means a "1-1" at the very start of the name does not count, so
        // such names get PoolAddStep.
        if (terrianImgName.IndexOf("1-1") > 0)
        {
            poolSize = PoolSpecialAddStep;
        } else
        {
            poolSize = PoolAddStep;
        }
        GameObject[] quads = new GameObject[poolSize];
        for (int i = 0; i < poolSize; i++) {
            GameObject obj = Instantiate(TileQuad);
            QuadTile temQuad = obj.GetComponent<QuadTile>();
            temQuad.PixelsPreUnit = pixelPreMeter;
            temQuad.TexturePackPrefab = prefab;
            temQuad.TileResName = terrianImgName;
            temQuad.ReInit();
            obj.gameObject.SetActive(false);
            quads[i] = obj;
        }
        return quads;
    }

    public GameObject[] CreateDecQuad (string[] decImgName, GameObject prefab, bool isSoil, int vx, int vy, int pixelPreMeter) {
        GameObject[] quads = new GameObject[PoolAddStep];
        for (int i = 0; i < PoolAddStep; i++) {
            GameObject obj = Instantiate(TileQuadDec);
            QuadSprite temQuad = obj.GetComponent<QuadSprite>();
            temQuad.PixelsPreUnit = pixelPreMeter;
            temQuad.TexturePackPrefab = prefab;
            temQuad.SourceOrigin = new Vector2(vx, vy);
            temQuad.SpriteNames = decImgName;
            temQuad.ReInit();
            temQuad.gameObject.SetActive(false);
            quads[i] = obj;
        }
        return quads;
    }

    public GameObject[] CreateBuildingQuad (string[] imgName, GameObject prefab, int pixelPreMeter) {
        GameObject[] quads = new GameObject[PoolAddStep];
        for (int i = 0; i < PoolAddStep; i++) {
            GameObject obj = Instantiate(TileBuilding);
            QuadSprite temQuad = obj.GetComponent<QuadSprite>();
            temQuad.PixelsPreUnit = pixelPreMeter;
            temQuad.TexturePackPrefab = prefab;
            temQuad.SpriteNames = imgName;
            temQuad.gameObject.SetActive(false);
            quads[i] = obj;
        }
        return quads;
    }

    public GameObject[] CreateMonsterQuad (string[] imgName, int pixelPreMeter, int vx, int vy, GameObject prefab) {
        GameObject[] quads = new GameObject[PoolAddStep];
        for (int i = 0; i < PoolAddStep; i++) {
            GameObject obj = Instantiate(TileBuilding);
            QuadSprite temQuad = obj.GetComponent<QuadSprite>();
            temQuad.PixelsPreUnit = pixelPreMeter;
            temQuad.TexturePackPrefab = prefab;
            temQuad.SpriteNames = imgName;
            temQuad.SourceOrigin = new Vector2(vx, vy);
            temQuad.enabled = true;
            temQuad.ReInit();
            temQuad.gameObject.SetActive(false);
            quads[i] = obj;
        }
        return quads;
    }

    /// <summary>
    /// The array always has PoolAddStep slots but num clones are made: slots past num stay null,
    /// and num above PoolAddStep throws IndexOutOfRangeException.
    /// </summary>
    public GameObject[] CreateWonderQuad (string[] imgName, int vx, int vy, GameObject prefab, int pixelPreMeter, int num) {
        GameObject[] quads = new GameObject[PoolAddStep];
        for (int i = 0; i < num; i++) {
            GameObject obj = Instantiate(TileBuilding);
            QuadSprite temQuad = obj.GetComponent<QuadSprite>();
            temQuad.PixelsPreUnit = pixelPreMeter;
            temQuad.TexturePackPrefab = prefab;
            temQuad.SpriteNames = imgName;
            temQuad.SourceOrigin = new Vector2(vx, vy);
            temQuad.ReInit();
            temQuad.gameObject.SetActive(false);
            quads[i] = obj;
        }
        return quads;

    }

    /// <summary>
    /// Packs each pair as (x &lt;&lt; 16) | y, e.g. x=3, y=5 gives 196608 + 5 = 196613, so y must
    /// fit in 0..65535 and yList needs at least as many entries as xList.
    /// </summary>
    public void MapMoveSend (int moduleId, int cmd, int k, int x, int y, int[] xList, int[] yList, bool showLoading, int duration) {
        Hashtable dataTable = new Hashtable();
        dataTable.Add("k", k);
        dataTable.Add("x", x);
        dataTable.Add("y", y);
        ArrayList listData = new ArrayList();
        dataTable.Add("coordIds", listData);
        int Count = xList.Length;
        int coordId = 0;
        for (int i = 0; i < Count; i++) {
            coordId = ((xList[i] << 16) | yList[i]);
            listData.Add(coordId);
        }
        GameFrameWork.AppFrame.instance.SimpleInstrSend(moduleId, cmd, dataTable, null, showLoading, duration);
    }

    /// <summary>
    /// Loads still in flight after Clear find no queued actions, but their sprites are still added
    /// to the cache.
    /// </summary>
    public void Clear () {
        AllSpites.Clear();
        SpriteNames.Clear();
        spriteActList.Clear();
        actParamList.Clear();
    }
}
