/*
 * Wraps DOTween tween settings as instance methods, and loads atlas materials while showing pooled
 * loading placeholders on sprites. TweenSettingManager only forwards calls to DOTween's extension
 * methods. WebUIAtlasManager.GetRes wraps each request in a pooled UIAtlasLoadVO and answers at
 * once from its material cache or from AssetManager. Otherwise it counts the path as loading and
 * starts a background load, whose handler records bundle dependencies and reaches the same
 * callback step. AddSprite attaches a WebLoadingUI placeholder to a sprite, CheckSprite and
 * RemoveSprite take it back, and LoopCheck later pools or destroys queued placeholders and marks
 * finished atlases as changed.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;
namespace GameFrameWork
{
    /// <summary>
    /// 这是一个补遗类，主要用于补充dotweenpro的遗漏
    /// </summary>
    public class TweenSettingManager
    {
        /// <summary>
        /// Shared instance; the class holds no state, so every instance behaves the same.
        /// </summary>
        public static readonly TweenSettingManager instance = new TweenSettingManager();

        public TweenSettingManager()
        {

        }

        /// <summary>
        /// Each wrapper below passes its arguments straight to the matching DOTween extension
        /// method and returns the tween it gets back, so calls can be chained the same way as with
        /// the extension syntax.
        /// </summary>
        public DG.Tweening.Tween OnComplete(DG.Tweening.Tween tween, DG.Tweening.TweenCallback action) {
            return TweenSettingsExtensions.OnComplete(tween, action);
        }
        public DG.Tweening.Tween OnKill(DG.Tweening.Tween tween, DG.Tweening.TweenCallback action) {
            return TweenSettingsExtensions.OnKill(tween, action);
        }
        public DG.Tweening.Tween OnPause(DG.Tweening.Tween tween, DG.Tweening.TweenCallback action) {
            return TweenSettingsExtensions.OnPause(tween, action);
        }
        public DG.Tweening.Tween OnPlay(DG.Tweening.Tween tween, DG.Tweening.TweenCallback action) {
            return TweenSettingsExtensions.OnPlay(tween, action);
        }
        public DG.Tweening.Tween OnRewind(DG.Tweening.Tween tween, DG.Tweening.TweenCallback action) {
            return TweenSettingsExtensions.OnRewind(tween, action);
        }
        public DG.Tweening.Tween OnStart(DG.Tweening.Tween tween, DG.Tweening.TweenCallback action) {
            return TweenSettingsExtensions.OnStart(tween, action);
        }
        public DG.Tweening.Tween OnStepComplete(DG.Tweening.Tween tween, DG.Tweening.TweenCallback action) {
            return TweenSettingsExtensions.OnStepComplete(tween, action);
        }
        public DG.Tweening.Tween OnUpdate(DG.Tweening.Tween tween, DG.Tweening.TweenCallback action) {
            return TweenSettingsExtensions.OnUpdate(tween, action);
        }
        public DG.Tweening.Tween OnWaypointChange(DG.Tweening.Tween tween, DG.Tweening.TweenCallback action) {
            return TweenSettingsExtensions.OnWaypointChange(tween, action);
        }
        public DG.Tweening.Tween SetAs(DG.Tweening.Tween t, TweenParams tweenParams) {
            return TweenSettingsExtensions.SetAs(t, tweenParams);
        }
        public DG.Tweening.Tween SetAs(DG.Tweening.Tween t, DG.Tweening.Tween asTween) {
            return TweenSettingsExtensions.SetAs(t, asTween);
        }
        public DG.Tweening.Tween SetAutoKill(DG.Tweening.Tween t) {
            return TweenSettingsExtensions.SetAutoKill(t);
        }
        public DG.Tweening.Tween SetAutoKill(DG.Tweening.Tween t, bool autoKillOnCompletion) {
            return TweenSettingsExtensions.SetAutoKill(t, autoKillOnCompletion);
        }
        public DG.Tweening.Tween SetDelay(DG.Tweening.Tween t, float delay) {
            return TweenSettingsExtensions.SetDelay(t, delay);
        }
        public DG.Tweening.Tween SetEase(DG.Tweening.Tween t, DG.Tweening.Ease ease) {
            return TweenSettingsExtensions.SetEase(t, ease);
        }
        public DG.Tweening.Tween SetEase(DG.Tweening.Tween t, DG.Tweening.EaseFunction customEase) {
            return TweenSettingsExtensions.SetEase(t, customEase);
        }
        public DG.Tweening.Tween SetEase(DG.Tweening.Tween t, AnimationCurve animCurve) {
            return TweenSettingsExtensions.SetEase(t, animCurve);
        }
        public DG.Tweening.Tween SetEase(DG.Tweening.Tween t, DG.Tweening.Ease ease, float overshoot) {
            return TweenSettingsExtensions.SetEase(t, ease, overshoot);
        }
        public DG.Tweening.Tween SetEase(DG.Tweening.Tween t, DG.Tweening.Ease ease, float amplitude, float period) {
            return TweenSettingsExtensions.SetEase(t, ease, amplitude, period);
        }
        public DG.Tweening.Tween SetId(DG.Tweening.Tween t, object id) {
            return TweenSettingsExtensions.SetId(t, id);
        }
        public DG.Tweening.Tween SetLoops(DG.Tweening.Tween t, int loops) {
            return TweenSettingsExtensions.SetLoops(t, loops);
        }
        /// <summary>
        /// Named SetLoop, but it calls SetLoops and also passes the loop type, unlike the
        /// one-argument overload above.
        /// </summary>
        public DG.Tweening.Tween SetLoop(DG.Tweening.Tween t, int loops, DG.Tweening.LoopType loopType)
        {
            return TweenSettingsExtensions.SetLoops(t, loops, loopType);
        }
        public DG.Tweening.Tween SetRecyclable(DG.Tweening.Tween t) {
            return TweenSettingsExtensions.SetRecyclable(t);
        }
        public DG.Tweening.Tween SetRecyclable(DG.Tweening.Tween t, bool recyclable) {
            return TweenSettingsExtensions.SetRecyclable(t, recyclable);
        }
        public DG.Tweening.Tween SetRelative(DG.Tweening.Tween t) {
            return TweenSettingsExtensions.SetRelative(t);
        }
        public DG.Tweening.Tween SetRelative(DG.Tweening.Tween t, bool isRelative) {
            return TweenSettingsExtensions.SetRelative(t, isRelative);
        }
        public DG.Tweening.Tween SetSpeedBased(DG.Tweening.Tween t) {
            return TweenSettingsExtensions.SetSpeedBased(t);
        }
        public DG.Tweening.Tween SetSpeedBased(DG.Tweening.Tween t, bool isSpeedBased) {
            return TweenSettingsExtensions.SetSpeedBased(t, isSpeedBased);
        }
        public DG.Tweening.Tween SetTarget(DG.Tweening.Tween t, object target) {
            return TweenSettingsExtensions.SetTarget(t, target);
        }
        public DG.Tweening.Tween SetUpdate(DG.Tweening.Tween t, bool isIndependentUpdate) {
            return TweenSettingsExtensions.SetUpdate(t, isIndependentUpdate);
        }
        public DG.Tweening.Tween SetUpdate(DG.Tweening.Tween t, DG.Tweening.UpdateType updateType) {
            return TweenSettingsExtensions.SetUpdate(t, updateType);
        }
        public DG.Tweening.Tween SetUpdate(DG.Tweening.Tween t, DG.Tweening.UpdateType updateType, bool isIndependentUpdate) {
            return TweenSettingsExtensions.SetUpdate(t, updateType, isIndependentUpdate);
        }
        /// <summary>
        /// Starts a tween along the given points in the transform's local space and returns only
        /// the tween's id field, which this method does not set, rather than the tween itself.
        /// </summary>
        public object DOLocalPath(Transform target, Vector3[] path, float duration, 
            DG.Tweening.PathType pathType = DG.Tweening.PathType.Linear, 
            DG.Tweening.PathMode pathMode = DG.Tweening.PathMode.Full3D, 
            int resolution = 10) 
        {
            return ShortcutExtensions.DOLocalPath(target,path,duration,pathType,pathMode,resolution).id;
        }
    }

    public class WebUIAtlasManager
    {
        /// <summary>
        /// Template that GetUI clones when the pool is empty; set through SetObject, and while it
        /// is null GetUI returns null and AddSprite does nothing.
        /// </summary>
        private GameObject _oriUIObject;
        /// <summary>
        /// Used only in resources mode: per path, the Material clone made on the first callback,
        /// handed to every later request for that path.
        /// </summary>
        private Dictionary<string, object> _res = new Dictionary<string, object>();
        /// <summary>
        /// Flat list of pairs: each even index holds an atlas path and the next index the path it
        /// was registered against, and CheckUnLoad reads them two at a time.
        /// </summary>
        private List<string> _checkList = new List<string>();
        /// <summary>
        /// Hidden, inactive placeholders waiting for reuse; GetUI takes from the front and Recovery
        /// appends.
        /// </summary>
        private List<WebLoadingUI> _cache = new List<WebLoadingUI>();
        /// <summary>
        /// Number of background loads started and not yet answered, per path; an entry is removed
        /// when its count reaches zero.
        /// </summary>
        private Dictionary<string, int> _loadingDic = new Dictionary<string, int>();
        /// <summary>
        /// Placeholder currently attached to each sprite, so a sprite never gets a second one.
        /// </summary>
        private Dictionary<UISprite, WebLoadingUI> _uiDict = new Dictionary<UISprite, WebLoadingUI>();
        /// <summary>
        /// Placeholders waiting for LoopCheck to pool or destroy them; AddToCheck keeps it free of
        /// duplicates.
        /// </summary>
        private List<WebLoadingUI> _loopCheck = new List<WebLoadingUI>();

        public static readonly WebUIAtlasManager instance = new WebUIAtlasManager();

        public WebUIAtlasManager()
        { }

        /// <summary>
        /// True while any path still has a background load outstanding.
        /// </summary>
        public bool checkLoad() {
            if (_loadingDic.Count > 0) {
                return true;
            }
            return false;
        }

        public void SetObject(GameObject obj)
        {
            _oriUIObject = obj;
        }

        /// <summary>
        /// In resources mode only _res is searched, so the first request for a path always goes to
        /// a background load. On a hit the callback runs synchronously inside this call. On a miss
        /// every call starts its own background load, even when one for the same path is already
        /// running: two early requests for one path give a count of 2, and each reply lowers it by
        /// one.
        /// </summary>
        public void GetRes(string path, Action<object, object> callBack, UIAtlas targetObject, object param)
        {
            UIAtlasLoadVO vo = UIAtlasLoadVO.CreateVO(path, callBack, targetObject, param);
            object loadedObject = null;
            if (PredefineUtil.IS_RESOURCES)
            {
                if (_res.ContainsKey(path))
                {
                    loadedObject = _res[path];
                }
            }
            else 
            {
                loadedObject = AssetManager.GetAssetsByPath(path);
            }
            if (loadedObject != null)
            {
                CallBackToBusiness(loadedObject, vo);
            }
            else 
            {
                if (_loadingDic.ContainsKey(path))
                {
                    _loadingDic[path] = _loadingDic[path] + 1;
                }
                else
                {
                    _loadingDic[path] = 1;
                }
                AssetManager.LoadAssetBackground(path, LoadResHandler, vo, false);
            }
        }

        /// <summary>
        /// Receives every background load started by GetRes; the record travels as the param
        /// argument.
        /// </summary>
        private void LoadResHandler(object obj, object param)
        {
            UIAtlasLoadVO vo = param as UIAtlasLoadVO;
            if (vo == null)
            {
                LogManager.instance.LogWarning("UIAtlas加载回调资源 回调参数为空，无法处理资源");
                return;
            }
            if (_loadingDic.ContainsKey(vo.path))
            {
                // At zero the path is removed, so checkLoad turns false once the last reply for
                // every path has arrived.
                _loadingDic[vo.path] = _loadingDic[vo.path] - 1;
                if (_loadingDic[vo.path]<=0) {
                    _loadingDic.Remove(vo.path);
                }
            }
            if (!PredefineUtil.IS_RESOURCES)
            {
                // In asset-bundle mode the loaded path is registered against the target atlas's
                // own assetsPath. When that call returns false, the pair is queued for CheckUnLoad
                // to try again.
                string dependencieUrl = vo.targetObject.assetsPath;
                string selfUrl = vo.path;
                bool canDispose = AssetManager.AddCustomLoadDependencies(selfUrl, dependencieUrl);
                if (!canDispose)
                {
                    _checkList.Add(selfUrl);
                    _checkList.Add(dependencieUrl);
                }
            }
            CallBackToBusiness(obj, vo);
        }

        /// <summary>
        /// Single exit for both the cached and the loaded case: it checks its inputs, substitutes
        /// the shared clone in resources mode, then calls the requester's callback with its param.
        /// </summary>
        private void CallBackToBusiness(object resObject, UIAtlasLoadVO vo)
        {
            if (vo == null || resObject == null)
            {
                LogManager.instance.LogWarning("UIAtlas回调到业务 参数为空，无法处理回调");
                return;
            }
            // 避免因为回调太慢，对象已经被释放掉了
            if (vo.targetObject == null) {
                return;
            }
            string path = vo.path;
            if (PredefineUtil.IS_RESOURCES)
            {
                if (!_res.ContainsKey(path))
                {
                    // Only the first result for a path is cloned and kept; later loads of the same
                    // path are discarded in favour of that clone.
                    _res[path] = GameObject.Instantiate(resObject as Material);
                }
                resObject = _res[path];
            }
            vo.callBack(resObject, vo.param);
        }

        /// <summary>
        /// Retries registration for each queued pair, but only when both bundles report LoadOk; any
        /// other pair is just logged. The list is cleared at the end either way, so no pair is
        /// tried a second time.
        /// </summary>
        public void CheckUnLoad() 
        {
            List<string> removeList = null;
            for (int i = 0, count = _checkList.Count; i < count; i += 2) {
                string selfUrl = _checkList[i];
                string dependencieUrl = _checkList[i+1];
                ABAsset selfAb = AssetManager.GetAB(selfUrl);
                ABAsset dependencieAb = AssetManager.GetAB(dependencieUrl);
                if (selfAb!=null && selfAb.abState == ABAsset.ABState.LoadOk && dependencieAb!= null && dependencieAb.abState == ABAsset.ABState.LoadOk)
                {
                    bool canDispose = AssetManager.AddCustomLoadDependencies(selfUrl, dependencieUrl);
                    if (canDispose) {
                        if (removeList == null) {
                            removeList = new List<string>();
                        }
                        removeList.Add(selfUrl);
                        removeList.Add(dependencieUrl);
                    }
                }
                else
                {
                    Debug.Log("检测AB资源出现游离数据：AB包：" + selfUrl + "，依赖包：" + dependencieUrl);
                }
            }
            _checkList.Clear();
        }

        /// <summary>
        /// Same as AddToCheck, with the result ignored.
        /// </summary>
        public void AddCloneTest(WebLoadingUI ui) {
            AddToCheck(ui);
        }

        /// <summary>
        /// Returns false and changes nothing when the placeholder is already queued.
        /// </summary>
        public bool AddToCheck(WebLoadingUI ui)
        {
            int index = _loopCheck.IndexOf(ui);
            if (index >= 0)
            {
                return false;
            }
            _loopCheck.Add(ui);
            return true;
        }
        private void RemoveLoopCheck(WebLoadingUI ui)
        {
            if (_loopCheck.Count <= 0)
            {
                return;
            }
            int index = _loopCheck.IndexOf(ui);
            if (index >= 0)
            {
                _loopCheck.RemoveAt(index);
            }
        }
        /// <summary>
        /// A sprite that already has a placeholder only shows it again. Otherwise one is taken from
        /// GetUI, parented to the sprite, centred, and sized against the shorter sprite side.
        /// </summary>
        public void AddSprite(UISprite target) 
        {
            if (_uiDict.ContainsKey(target))
            {
                _uiDict[target].DoShow();
                return;
            }
            WebLoadingUI ui = GetUI();
            if (ui == null) 
            {
                return;
            }
            ui.transform.parent = target.transform;
            ui.transform.localScale = Vector3.one;
            ui.transform.localPosition = Vector3.zero;
            int wh = Math.Min(target.width, target.height);
            int uiwh = ui.uiWidth;
            // 不能等比缩放 打个补丁
            float scale = 1;
            // Scale grows only when the placeholder is wider than that side, and is capped at 2.
            // Example: uiWidth 64 on a 40×50 sprite gives 64/40 = 1.6, while a 20×30 sprite gives
            // 3.2, which is cut to 2. A zero side gives float infinity, which the cap also turns
            // into 2.
            if (uiwh > wh)
            {
                scale = ((float)uiwh) / ((float)wh);
            }
            if (scale >= 2)
            {
                scale = 2;
            }
            ui.transform.localScale = new Vector3(scale, scale, 1);
            ui.DoShow();
            if (!ui.gameObject.activeSelf)
            {
                ui.gameObject.SetActive(true);
            }
            _uiDict.Add(target, ui);
        }
        /// <summary>
        /// Gives the placeholder back at once and drops it from the queue, so LoopCheck will not
        /// handle it again.
        /// </summary>
        public void RemoveSprite(UISprite target) 
        {
            if (!_uiDict.ContainsKey(target))
            {
                return;
            }
            WebLoadingUI ui = _uiDict[target];
            _uiDict.Remove(target);
            RemoveLoopCheck(ui);
 
            // 补丁
            if (!target.gameObject.activeInHierarchy)
            {
                // 隐藏的话，是由unity完成，而unity会遍历所有的动画子节点，所以需要销毁
                Recovery(ui,true);
            }
            else {
                // Pooled, or destroyed if the pool already holds more than 30.
                Recovery(ui);
            }
        }
        /// <summary>
        /// When the sprite has no atlas, or CheckMaterial returns true, the placeholder is hidden,
        /// set to state 2 and queued, so it is recovered later in LoopCheck and not here. Otherwise
        /// it only runs CheckShow.
        /// </summary>
        public void CheckSprite(UISprite target) 
        {
            if (!_uiDict.ContainsKey(target))
            {
                return;
            }
            WebLoadingUI ui = _uiDict[target];
            if (target.atlas == null || (target.atlas!=null && target.atlas.CheckMaterial()))
            {
                _uiDict.Remove(target);
                ui.Hide();
                ui.state = 2;
                AddToCheck(ui);
            }
            else {
                ui.CheckShow();
            }
        }

        /// <summary>
        /// Prefers a pooled placeholder and otherwise clones the template; state 1 marks it as in
        /// use.
        /// </summary>
        public WebLoadingUI GetUI()
        {
            WebLoadingUI ui;
            if (_cache.Count>0)
            {
                ui = _cache[0];
                ui.state = 1;
                _cache.RemoveAt(0);
            }
            else if (_oriUIObject!=null)
            {
                ui = GameObject.Instantiate(_oriUIObject).GetComponent<WebLoadingUI>();
                ui.state = 1;
                RemoveLoopCheck(ui);
            }
            else {
                ui = null;
            }
            return ui;
        }
        /// <summary>
        /// With dispose the object is destroyed. Otherwise it is moved under the pool layer and
        /// shrunk to zero, and it is pooled only while the pool holds 30 or fewer, so at most 31
        /// are kept.
        /// </summary>
        public void Recovery(WebLoadingUI ui,bool dispose=false)
        {
            if (dispose)
            {
                GameObject.Destroy(ui.gameObject);
                return;
            }
            ui.transform.parent = LayerManager.instance.LAYER_POOL.transform;
            ui.transform.localScale = Vector3.zero;
            if (_cache.Count>30)
            {
                GameObject.Destroy(ui.gameObject);
            }
            else
            {
                ui.gameObject.SetActive(false);
                _cache.Add(ui);
            }
        }

        /// <summary>
        /// Drains the queue: state below 0 is destroyed, state 2 or more is recovered (destroyed if
        /// inactive in the hierarchy, else pooled), and state 0 or 1 entries are dropped from the
        /// queue untouched. It then marks each atlas in UIAtlas.atlasLoadCompleteMap as changed and
        /// empties that map.
        /// </summary>
        public void LoopCheck() {
            if (_loopCheck.Count>0)
            {
                // The bound is read once before the loop; Recovery never touches _loopCheck, so
                // the list does not change during it.
                for (int i = _loopCheck.Count,j=0; j < i; j++)
                {
                    WebLoadingUI ui = _loopCheck[j];
                    if (ui.state<0)
                    {
                        this.Recovery(ui,true);
                    }
                    else if (ui.state >= 2)
                    {
                        if (!ui.gameObject.activeInHierarchy)
                        {
                            Recovery(ui, true);//隐藏动画相关父子节点需要销毁
                        }
                        else 
                        {
                            Recovery(ui);
                        }
                    }
                }
                _loopCheck.Clear();
            }
            if (UIAtlas.atlasLoadCompleteMap.Count > 0)
            {
                foreach (var item in UIAtlas.atlasLoadCompleteMap)
                {
                    item.Value.MarkAsChanged();
                }
                UIAtlas.atlasLoadCompleteMap.Clear();
            }
        }

        /// <summary>
        /// Destroys every placeholder, whether queued, attached or pooled, and empties all caches
        /// and the record pool. With the template cleared, GetUI returns null until SetObject is
        /// called again.
        /// </summary>
        public void DestroyAll()
        {
            _oriUIObject = null;
            _res.Clear();
            _checkList.Clear();
            for (int i = _loopCheck.Count, j = 0; j < i; j++)
            {
                WebLoadingUI ui = _loopCheck[j];
                GameObject.Destroy(ui.gameObject);
            }
            _loopCheck.Clear();
            foreach (KeyValuePair<UISprite, WebLoadingUI> item in _uiDict)
            {
                WebLoadingUI ui = item.Value;
                if (ui != null)
                {
                    GameObject.Destroy(ui.gameObject);
                }
            }
            _uiDict.Clear();
            for (int i = _cache.Count, j = 0; j < i; j++)
            {
                if (_cache[j]!=null)
                {
                    GameObject.Destroy(_cache[j].gameObject);
                }
            }
            _cache.Clear();
            UIAtlasLoadVO.Clear();
        }
    }

    /// <summary>
    /// Carries one GetRes request (path, callback, target atlas, caller param) through the
    /// asynchronous load to CallBackToBusiness; instances are pooled.
    /// </summary>
    class UIAtlasLoadVO
    {
        public UIAtlas targetObject;
        public object param;
        public Action<object, object> callBack;
        public string path;

        public UIAtlasLoadVO() { }

        public void init(string path, Action<object, object> callBack, UIAtlas targetObject, object param = null)
        {
            this.path = path;
            this.callBack = callBack;
            this.targetObject = targetObject;
            this.param = param;
        }

        /* 回收信息 */
        public void recover()
        {
            // Drops every reference so a pooled record keeps no callback or atlas alive.
            this.path = string.Empty;
            this.callBack = null;
            this.targetObject = null;
            this.param = null;
        }

        /// <summary>
        /// Free records, shared by all requests.
        /// </summary>
        static private List<UIAtlasLoadVO> _cache = new List<UIAtlasLoadVO>();

        /// <summary>
        /// Reuses the oldest pooled record when there is one, then overwrites all four fields.
        /// </summary>
        static public UIAtlasLoadVO CreateVO(string path, Action<object, object> callBack, UIAtlas targetObject, object param = null)
        {
            UIAtlasLoadVO ret = null;
            if (_cache.Count > 0)
            {
                ret = _cache[0];
                _cache.RemoveAt(0);
            }
            if (ret == null)
            {
                ret = new UIAtlasLoadVO();
            }
            ret.init(path, callBack, targetObject, param);
            return ret;
        }
        static public void RecoverVO(UIAtlasLoadVO vo)
        {
            vo.recover();
            // Records are pooled only while 50 or fewer are held, so at most 51 are kept.
            if (_cache.Count > 50)
            {
                return;
            }
            _cache.Add(vo);
        }
        static public void Clear()
        {
            _cache.Clear();
        }
    }
}
