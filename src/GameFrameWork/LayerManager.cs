using System.Collections.Generic;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// The layers the windows open on: objects under the scene's "UI Root", each with the depth its
    /// windows are stacked from, lowest first; LAYER_POOL holds pooled objects and has no depth.
    /// </summary>
    public class LayerManager
    {
        public static readonly LayerManager instance = new LayerManager();

        public GameObject MENU;
        public GameObject UI;
        public GameObject TOP_UI;
        public GameObject EFFECT;
        public GameObject TIPS;
        public GameObject LAYER_POOL;
        private readonly Dictionary<GameObject, int> _depths = new Dictionary<GameObject, int>();

        public void init()
        {
            Transform root = GameObject.Find("UI Root").transform;
            _depths.Clear();
            MENU = CreateLayer(root, "MENU", 0);
            UI = CreateLayer(root, "UI", 10000);
            TOP_UI = CreateLayer(root, "TOP_UI", 30000);
            EFFECT = CreateLayer(root, "EFFECT", 50000);
            TIPS = CreateLayer(root, "TIPS", 70000);
            LAYER_POOL = CreateLayer(root, "LAYER_POOL", 0);
        }

        public int GetDepth(GameObject layer)
        {
            return layer != null && _depths.TryGetValue(layer, out int depth) ? depth : 0;
        }

        private GameObject CreateLayer(Transform root, string name, int depth)
        {
            GameObject layer = new GameObject(name);
            layer.transform.SetParent(root, false);
            _depths[layer] = depth;
            return layer;
        }
    }
}
