using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;

namespace GameFrameWork
{
	/// <summary>
	/// assetbundle 适配器
	/// </summary>
	public class ABAdapter
	{
		//管理一帧加载资源数据量
		private const int MAX_START_AB_ONE_FRAME = 999;
		//每帧准备加载的ab资源:采用立即返回的AB引用
		private List<string> _readyStartABAsync ;
		//ab管理
		private Dictionary<string,ABAsset> _abAssets ;
		//返回队列(用下标0的的判断该资源是否加载完成错误)
		private List<string> _backListAsset ;
		/// <summary>
		///是否是同步加载 true:使用： LoadFromFile(url) false:使用：LoadFromFileAsync(url).assetBundle
		/// </summary>
		public bool isSyncLoadAB = true;
		
		public ABAdapter()
		{
			_abAssets = new Dictionary<string, ABAsset>();
			_backListAsset = new List<string>();
			_readyStartABAsync = new List<string>();
		}
		
		/// <summary>
		/// 初始化
		/// </summary>
		public void Init(){
			_abAssets = new Dictionary<string, ABAsset>();
			_backListAsset = new List<string>();
			_readyStartABAsync = new List<string>();
		}
		

		
		internal void AddReadyStartAb(string abPath)
		{
			if(_readyStartABAsync.Contains(abPath)){return;}
			_readyStartABAsync.Add(abPath);
		}
		
		internal void removeReadyStartAb(string abPath){
			_readyStartABAsync.Remove (abPath);
		}
		
		internal bool isReadyStartAb(string abPath){
			return _readyStartABAsync.Contains(abPath);
		}
		/// <summary>
		/// 这里是一帧要处理事情
		/// </summary>
		public void Update(){
			//开始真实加载地址
			if (isSyncLoadAB)
			{
				//同步加载
				int count = 0;
				// Sync mode loads up to MAX_START_AB_ONE_FRAME (999) bundles per frame. Async mode
				// starts only one per frame.
				while(_readyStartABAsync.Count > 0 && count < MAX_START_AB_ONE_FRAME ) {
					//检测加载真实资源
					string resUrl = _readyStartABAsync[0];
					_readyStartABAsync.RemoveAt(0);
					count++;
					AssetBundle ab = AssetBundle.LoadFromFile(resUrl);
					ABAsset aba = GetAB(resUrl);
					// GetAB can return null if the entry was removed after it was queued.
					aba.InitAssetData(null, ab);
					// A file that fails to load is done all the same, as a failed async request is.
					if(ab == null){aba.abState = ABAsset.ABState.LoadOk;}
				}
			}
			else
			{
				//异步加载
				if(_readyStartABAsync.Count > 0)
				{
					//检测加载真实资源
					string resUrl = _readyStartABAsync[0];
					_readyStartABAsync.RemoveAt(0);
					AssetBundleCreateRequest abRequest = AssetBundle.LoadFromFileAsync(resUrl);
					ABAsset aba = GetAB(resUrl);
					aba.InitAssetData(abRequest, null);
				}
			}
			//获取所有未返回的资源
			if (_backListAsset.Count > 0){
				// Only the head of the return queue is served each frame, so a bundle that is
				// still loading holds up every entry behind it.
				string assetPath = _backListAsset[0];//第0位返回信息
				if(!_abAssets.ContainsKey(assetPath))
				{
					_backListAsset.RemoveAt(0);
					return;
				}
				ABAsset aba = _abAssets[assetPath];
				if(aba == null){
					_backListAsset.RemoveAt(0);
					return ;
				}
				//判断该AB自己成功了没有
				if(aba.abState == ABAsset.ABState.Loading)
				{
					aba.Update();
					return;
				}
				//如果成功了，就要判断他的依赖资源是否返回了
				bool isLoadChild = false;
				if(aba.childList != null)
				{
					int childLength = aba.childList.Length;
					// Finds the first dependency that has not finished loading, updates it, and
					// stops. The parent's callbacks wait until all of its dependencies are LoadOk.
					for(int i = 0; i < childLength; i ++ )
					{
						string childPath = aba.childList[i];
						if(_abAssets.ContainsKey(childPath))
						{
							ABAsset childAba = _abAssets[childPath];
							if(childAba == null){
								LogManager.instance.LogWarning(aba.path + "的依赖资源在加载过程中被置空了：：" + childPath);
							}else{
								if(childAba.abState != ABAsset.ABState.LoadOk)
								{
									childAba.Update();
									isLoadChild = true;
									break;
								}
							}
						}else
						{
							// A dependency that is missing from the table is logged and then
							// treated as loaded.
							LogManager.instance.LogWarning(aba.path + "的依赖资源在加载过程中被销毁了：：" + childPath);
						}
					}
				}
				if(!isLoadChild){
					aba.UpdateBack();
					_backListAsset.RemoveAt(0);
				}
			}
		}
		
		
		#region 外部接口
		
		/// <summary>
		/// 添加资源到需要返回处理队列
		/// </summary>
		/// <param name="assetPath">资源地址</param>
		internal void AddLoadAsset(string assetPath){
			if(string.IsNullOrEmpty(assetPath)){return;}
			if(_backListAsset == null){
				_backListAsset = new List<string>();
			}
			// An already queued path is not added again, so its callbacks are delivered once per
			// queue entry.
			if(!_backListAsset.Contains(assetPath))
			{
				_backListAsset.Add(assetPath);
			}
		}
		
		/// <summary>
		/// 判断是否有该资源
		/// </summary>
		/// <returns><c>true</c>, if AB was hased, <c>false</c> otherwise.</returns>
		/// <param name="path">Path.</param>
		public bool HasAB(string path)
		{
			return _abAssets.ContainsKey(path);
		}
		
		/// <summary>
		/// 获取AB的管理资源
		/// </summary>
		/// <returns>The AB.</returns>
		/// <param name="path">Path.</param>
		public ABAsset GetAB(string path)
		{
			return _abAssets.ContainsKey(path) ? _abAssets[path] : null;
		}
		
		/// <summary>
		/// 添加AB资源管理
		/// </summary>
		/// <param name="allUrl">All URL.</param>
		/// <param name="aba">Aba.</param>
		internal void AddAB(string allUrl,ABAsset aba)
		{
			_abAssets[allUrl] = aba;
		}
		
		/// <summary>
		/// 中断这个资源加载
		/// </summary>
		/// <param name="path">Path.</param> 资源路径
		public void StopLoadAsset(string path)
		{
			if(string.IsNullOrEmpty(path)){return;}
			//判断是不是需要加上首位数据
			if(!path.Contains(PathData.URL_RESOURCES)){
				// Path.Combine can insert a backslash on Windows, which is why the slashes are
				// normalised next.
				path = Path.Combine(PathData.URL_RESOURCES,path);
			}
			//将\变成/
			path  = path.Replace("\\","/");//需要这个替换
			//获取AB别名名称
			string guidName = GameVersion.instance.GetGuidName (path);
			//获取真实AB路径
			if(string.IsNullOrEmpty(guidName)){return;}
			ResVO resVO = GameVersion.instance.GetGameResVOByGuid (guidName);
			if( resVO == null){return;}
			string realPath = resVO.realPath;
			//检测加载真实资源并等待资源加载完成
			if(_abAssets.ContainsKey(realPath))
			{
				ABAsset aba = _abAssets[realPath];
				//检测从返回的里面删除掉ab资源
				if(_backListAsset.Contains(realPath)){
					// Only removes the path from the return queue. The bundle stays in the table
					// and its pending callbacks are never called.
					_backListAsset.Remove(realPath);
				}
			}
		}
		
		/// <summary>
		/// 销毁指定的AB资源:(不常用)
		/// </summary>参数写：BkZip/bth/leibie_prefab/prefab/z_bt_1_101_1.prefab
		/// 参数：URL_RESOURCES/bk/bk_10.ab 或bk_10.ab 或 URL_RESOURCES/bk/bk_10 或 bk_10
		/// <param name="path">Path.</param>
		internal void DestroyAB(string abPath)
		{
			if(_abAssets.ContainsKey(abPath))
			{
				_abAssets.Remove(abPath);
			}
		}
		
		/// <summary>
		/// 销毁指定资源
		/// </summary>
		/// <param name="packName">Name.</param>资源路径或者包名
		public void DestroyAsset(string path)
		{
			if(string.IsNullOrEmpty(path)){return;}
			//判断是不是需要加上首位数据
			if(!path.Contains(PathData.URL_RESOURCES)){
				path = Path.Combine(PathData.URL_RESOURCES,path);
			}
			//将\变成/
			path  = path.Replace("\\","/");//需要这个替换
			//判断资源的类型,如果不是独立一个包的资源，就根据文件名返回AB地址
			bool isOne = TypeAB.isOneFile (path);
			string newPath = path;
			if (!isOne)
			{
				// A bundle that holds several assets is looked up by its bundle path, but the
				// asset path is still passed to Destory so only that asset is removed.
				newPath=TypeAB.GetFileABPath (path);
			}
			//获取AB别名名称
			string guidName = GameVersion.instance.GetGuidName (newPath);
			//获取真实AB路径
			if(string.IsNullOrEmpty(guidName)){return;}
			ResVO resVO = GameVersion.instance.GetGameResVOByGuid (guidName);
			if( resVO == null){return;}
			string realPath = resVO.realPath;//这里判断没有的问题
			ABAsset aba = null;
			if (_abAssets.ContainsKey (realPath))
			{
				aba = _abAssets [realPath];
			}
			if (aba != null) {
				aba.Destory(path);//注意这里有废弃标志
				aba = null;
			}
		}
		
		/// <summary>
		/// 销毁所有
		/// </summary>
		public void DestroyAll(){
			_readyStartABAsync.Clear();
			// Values are copied to an array first, because Destory removes entries from _abAssets
			// during the loop.
			ABAsset[] abAssets = new ABAsset[_abAssets.Count];
			int index = 0;
			foreach(KeyValuePair<string,ABAsset> item in _abAssets) 
			{
				abAssets[index] = item.Value;
				index++;
			}
			//销毁AB
			foreach(ABAsset aba in abAssets)
			{
				if(aba == null){continue;}
				//将依赖数据删除掉
				aba.Destory(null);
			}
			//清理内存
			Resources.UnloadUnusedAssets();
		}
		#endregion
	}
	
	/// <summary>
	/// assetbundle 对象
	/// </summary>
	public class  ABAsset
	{
		//状态类型
		internal enum ABState
		{
			Decompress,Loading,LoadOk
		}
		//资源加载完成后返回
		private AssetBundle _assetbundle;
		//请求加载
		private AssetBundleCreateRequest _abRequest;
		//状态
		internal ABState abState;
		//依赖资源
		private string[] _childList;
		//资源列表
		private Dictionary<string,object> _assets = new Dictionary<string, object>();
		//父元素列表
		private Dictionary<string,string> _parentMap = new Dictionary<string,string>();
		//路径
		private string _path = string.Empty;
		
		//资源获取队列
		private List<string> _assetNames = new List<string>();
		private List<Action<object,object>> _actionBacks = new List<Action<object,object>>();
		//参数列表
		private List<object> _parms = new List<object>();

		/// <summary>
		/// 是废弃的
		/// </summary>
		internal  bool isDiscard;


		/// <summary>
		/// 是AB包文件，所有资源加载
		/// AB中加载资源的类型，现在有两种，一种是：一个AB只有一个资源，这样的AB设置isABPackage = false；一种是包里有很多资源，这样的AB包需要设置isABPackage = true；
		/// 默认为false，对于AB包里有很多资源的情况，也可也将isABPackage设置成false进行加载
		/// 但是对于加载一个AB包，包含多个资源的情况，需要设置成ture
		/// </summary>
		internal bool isABPackage;
		
		/// <summary>
		/// Starts in Decompress. That state is neither Loading nor LoadOk, so ActionLoading and
		/// UpdateBack do nothing until InitAssetData is called.
		/// </summary>
		public ABAsset(string path){
			_path = path;
			abState = ABState.Decompress;
		}
		/// <summary>
		/// 类型
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="isDependencies">Is dependencies.</param>
		/// <param name="request">Request.</param>
		public ABAsset(string path,bool isDependencies,AssetBundleCreateRequest request)
		{
			_path = path;
			InitAssetData(request, null);
			SetIsDependencies(isDependencies);
		}
		
		public ABAsset(string path,AssetBundle ab,bool isDependencies)
		{
			_path = path;
			InitAssetData(null, ab);
			SetIsDependencies(isDependencies);
		}
		
		#region 设置属性
		/// <summary>
		/// 所有依赖标资源的地址
		/// </summary>
		/// <value>The child list.</value>
		internal string[] childList {
			get {
				return _childList;
			}
			set {
				_childList = value;
			}
		}
		/// <summary>
		/// 对象的资源地址
		/// </summary>
		/// <value>The path.</value>
		public string path {
			get {
				return _path;
			}
		}
		/// <summary>
		/// 获取加载进度
		/// </summary>
		/// <value>The progress.</value>
		public float progress{
			get{
				if(_abRequest != null){
					return _abRequest.progress;
				}
				return 0;
			}
		}
		#endregion
		
		#region 对外方法
		/// <summary>
		/// 设置是否是依赖标志
		/// </summary>
		/// <param name="isDependencies">Is dependencies.</param>
		public void SetIsDependencies(bool isDependencies){
			// Only a top-level bundle refers to itself as a parent. A dependency stays alive
			// through the parents that reference it.
			if (!isDependencies) {
				//如果是独立资源，如果不是独立资源，在判断父元素是否为空
				AddParent (_path);
			}
		}
		/// <summary>
		/// 初始化对象
		/// </summary>
		/// <param name="request">Request.</param>
		/// <param name="ab">Ab.</param>
		internal void InitAssetData(AssetBundleCreateRequest request, AssetBundle ab){
			_assetbundle = ab;
			_abRequest = request;
			// A null bundle means Loading, even when the request has already finished.
			// InitAssetBundle picks up the result later.
			if (_assetbundle == null)//没有加载完之前，在获取一个资源
			{
				abState = ABState.Loading;
			}else
			{
				abState = ABState.LoadOk;
			}
		}
		
		/// <summary>
		/// 这里，主要处理出去assetbundle 是同步加载，资源还没有加载的情况---获取资源的小更新
		/// </summary>
		private void InitAssetBundle()
		{
			if(_assetbundle == null)
			{
				if(_abRequest != null)
				{
					//还有一种情况是，就是同步加载，直接读取assetbundle==>这个判断检测异步加载的情况
					if(_abRequest.isDone)
					{
						_assetbundle = _abRequest.assetBundle;
					}
				}
			}
		}

		
		/// <summary>
		/// 添加该资源的父元素,将父元素的key和value都赋值为一个，方便删除
		/// </summary>
		/// <param name="parentName">Parent name.</param>
		internal void AddParent(string parentName){
			// Key and value are the same string, so this map works as a set, and adding the same
			// parent twice has no effect.
			_parentMap[parentName] = parentName;
		}
		
		/// <summary>
		/// 清理该AB父类资源
		/// </summary>
		public void ClearParent(){
			_parentMap.Clear();
		}
		
		/// <summary>
		/// 清理资源
		/// </summary>
		public void ClearAssets(){
			_assets.Clear();
		}
		
		/// <summary>
		/// 添加子资源
		/// </summary>
		/// <param name="childPath">Child path.</param>
		public void AddChild(string childPath){
			if(childList == null){
				childList = new string[1];
				childList[0] = childPath;
			}else{
				int count = childList.Length;
				string[] newStrs = new string[count+1];
				// The array grows by one element per call, so adding n children copies O(n²)
				// elements in total.
				childList.CopyTo(newStrs,0);
				newStrs[count] = childPath;
				childList = newStrs;
			}
		}
		
		/// <summary>
		/// 这里对于异步的情况，没有资源的时候，需要查询该AssetBundle的父类别资源
		/// </summary>
		/// <param name="wwwPath">Www path.</param>
		internal void AddParentSelf(string wwwPath)
		{
			_parentMap[_path] = _path;
			if(childList == null){
				//这里可以保存起来，记录子类的依赖资源,方便下次获取
				//废弃掉的资源就不需要检测了
				string[] strList = AssetManager.GetAllDependencies(wwwPath);
				// Dependency names are turned into real bundle paths, and each dependency already
				// loaded records this bundle as a parent.
				for(int i = 0; i < strList.Length; i ++)
				{
					//最后再次获取url地址
					string guidPath = strList[i];
					//这里防止一种情况：就是BundleMe/prefab/component/tianqicaidan.prefab	guidPath:material/hanyu/suoyou.mat
					guidPath = PathData.GetBundleName(guidPath);
					ResVO resVO = GameVersion.instance.GetGameResVOByGuid(guidPath);
					strList [i] = resVO.realPath;
					if (AssetManager.HasAB(strList [i]))//释放多次出现问题
					{
						ABAsset abAssset = AssetManager.GetAB(strList [i]);
						abAssset.AddParent(_path);
					}
				}
				childList = strList;
			}
		}
		
		/// <summary>
		/// 资源删除
		/// </summary>
		/// <param name="parentName">Parent name.</param>
		private void RemoveParent(string parentName){
			//移除父类标记
			if (_parentMap.ContainsKey(parentName)) {
				// Removing the last parent reports this bundle as free to CommonAssetManager.
				// Actually destroying it is left to the caller.
				_parentMap.Remove (parentName);
			}
			//主要针对需要手动加载信息进行加载，主要就是删除化妆模型地址
			if (!HasDependencies ()) {
				//记录发送AB本身的地址引用为空
				CommonAssetManager.AbAssetFree(this);
			}
		}
		/// <summary>
		/// 判断是否你还有依赖
		/// </summary>
		public bool HasDependencies(){
			return (_parentMap.Count > 0);
		}
		
		/// <summary>
		/// 检测数据
		/// </summary>
		internal void Update(){
			
			ActionLoading();
		}
		/// <summary>
		/// 所有路径加载完成后返回
		/// </summary>
		internal void UpdateBack(){
			//现将当初删除掉
			if(abState != ABState.LoadOk){
				return;
			}
			// Copied and cleared before the callbacks run, so a callback that queues a new request
			// does not change the list being walked. The three lists are matched by index.
			Action<object,object>[] actionBacks = _actionBacks.ToArray();
			_actionBacks.Clear();
			object[] parms = _parms.ToArray();
			_parms.Clear();
			string[] assetNames = _assetNames.ToArray();
			_assetNames.Clear();

			for(int i = 0;i < actionBacks.Length ; i ++){
				Action<object,object> action = actionBacks[i];
				object parm = parms[i];
				string assetName = assetNames[i];
				action(GetAssetByName(assetName),parm);
			}

		}
		
		/// <summary>
		/// 真实加载处理,主要用在同步更新方式
		/// </summary>
		private void ActionLoading(){
			//这一步做安全性判断
			if (abState != ABState.Loading) {
				return;
			}
			//如果有真正中间的内存资源，才返回成功
			if (_assets != null && _assets.Count > 0)
			{
				abState = ABState.LoadOk;
				CommonAssetManager.AbAssetLoad(this);
				//当AB加载后，如果废弃就删除ab包
				if(isDiscard){Destory (null);}
			}
			else
			{
				//这里要记录资源是否都返回了，如果都返回了就发送消息。
				if(_abRequest != null)
				{
					//异步获取资源的方式
					if(_abRequest.isDone)
					{
						abState = ABState.LoadOk;
						//现在_abRequest还起作用的话，而且现在是可能主线程在说
						//现在是在运行主线程
						//如果只是运行协同程序出现这个错误
						//解决方案，再次进行同步加载，发送消息
						//主要是在主线程执行发送消息
						CommonAssetManager.AbAssetLoad(this);
						//当AB加载后，如果废弃就删除ab包
						if(isDiscard){Destory (null);}
					}
				}
			}
		}
		
		/// <summary>
		/// 获取资源
		/// </summary>
		/// <returns>The asset by name.</returns>
		/// <param name="name">Name.</param>
		internal IEnumerator GetAssetByNameAsync(string name,Action<object,object> action,object parm){
			object backAsset = null;
			if(string.IsNullOrEmpty(name)) { 
				LogManager.instance.LogWarning("从ABAsset中获取的资源名称为空！");
				yield break;
			}
			//如果有获取该资源对象
			if(_assets.ContainsKey(name))
			{
				backAsset = _assets[name];
			}
			if (isDiscard)
			{
				LogManager.instance.LogWarning("请不要重被废弃的ABAsset中获取资源："+name);
				yield break;
			}
			//这个是异步加载情况的小更新
			InitAssetBundle();

			// A cached asset is returned as it is. Scene bundles (".unity") and a bundle that failed
			// to load cannot load assets, so for them the callback receives whatever was cached or null.
			if(backAsset == null && _assetbundle != null && !name.Contains(".unity"))
			{
				AssetBundleRequest abRequest;
				if(isABPackage){
					abRequest = _assetbundle.LoadAllAssetsAsync();

				}else{
					abRequest = _assetbundle.LoadAssetAsync(name);
				}
				//这一步，在没有加载的时候，就会出现二次加载的问题
				yield return abRequest;
				if(isABPackage){
					backAsset = abRequest.allAssets;
				}else{
					backAsset = abRequest.asset;
				}
			}
			//这里可能会出现回调小问题
			if(backAsset!=null){
				//如果返回null，就不能添加
				_assets[name] = backAsset;
			}
			action(backAsset,name);
		}
		
		/// <summary>
		/// 立即让他们加载
		/// </summary>
		/// <returns>The asset by name.</returns>
		/// <param name="name">Name.</param>
		internal object GetAssetByName(string name){
			if(string.IsNullOrEmpty(name)) { 
				LogManager.instance.LogWarning("从ABAsset中获取的资源名称为空！");
				return null;
			}
			object backAsset = null;//资源路径错误非法
			//如果有获取该资源对象
			if(_assets.ContainsKey(name))
			{
				backAsset = _assets[name];
				return backAsset;
			}
			if (isDiscard)
			{
				LogManager.instance.LogWarning("请不要重被废弃的ABAsset中获取资源："+name);
				return null;
			}
			
			//这个是异步加载情况的小更新
			InitAssetBundle();
			//尽量保持中为加载
			//主要处理动态添加脚本的方式
			if(_assetbundle != null && !name.Contains(".unity"))
			{
				if(isABPackage){
					backAsset = _assetbundle.LoadAllAssets();
				}else{
					backAsset = _assetbundle.LoadAsset(name);
				}
			}
			//根本不存在
			if (backAsset is TextAsset) {
				return backAsset;
			}
			//如果掉入没有生成的捕获中，直接返回默认值
			_assets.Add(name,backAsset);
			return backAsset;
		}
		
		/// <summary>
		/// 获取资源
		/// </summary>
		/// <returns>The asset by name.</returns>
		/// <param name="name">Name.</param>
		internal void GetAssetByName(string name,Action<object,object> action,object parm){
			if(abState == ABState.LoadOk)
			{
				//立即返回资源
				if(action == null){return;}
				action(GetAssetByName(name),parm);
			}else{
				//还没有得到的，加入的获取队列中
				_actionBacks.Add(action);
				_parms.Add(parm);
				_assetNames.Add(name);
				//检测数据加载
				ActionLoading();
			}
		}
		
		/// <summary>
		/// 销毁资源
		/// </summary>
		/// <param name="name">Name.</param> 包名或者资源路径，带后缀和URL_RESOURCES 或者不带
		internal void Destory(string assetPath){
			
			// null clears every cached asset. An empty string removes none, but the bundle can
			// still be torn down if its cache is already empty.
			if (assetPath == null) {
				_assets.Clear();
				//如果Destory全部，什么都不传
			}else
			{
				if(assetPath != string.Empty)
				{
					//获取文件名称名称
					string fileName = TypeAB.GetFileABName(assetPath);
					_assets.Remove (fileName);
				}
			}
			
			//记得将asset缓存的资源也要销毁
			//主要判断是否上面的资源destroy完毕
			if (_assets.Count > 0) {
				// The bundle is kept while any asset from it is still cached.
				return;
			}
			//资源destroy完毕后的操作
			//标记废弃的资源
			//***该过程是算法优化问题,将返回计数变成一个废弃后直接返回，将所有的废弃代码写一起，让所有废弃资源只需要判断abState这一样代码***
			isDiscard = true;

			//移除
			if (AssetManager.abAdapter.isReadyStartAb (_path)) {
				AssetManager.abAdapter.removeReadyStartAb (_path);
				// A bundle that was queued but never started is removed from the queue and marked
				// LoadOk, so the teardown below runs at once.
				abState = ABState.LoadOk;
			}
			//判断状态
			if (abState != ABState.LoadOk) {
				// A bundle that is still loading stays discarded but is not torn down;
				// ActionLoading finishes the job once it loads.
				return;
			}
			//加载完了
			//如果资源加载完了，就变成brokey状态
			InitAssetBundle();//没有这句会出现重复资源的情况
			
			//移除资源信息表
			AssetManager.abAdapter.DestroyAB(_path);
			
			//已经卸载完成的AB包，只有断掉与父类资源的关系
			//清理ab资源===》如果存在预设，删除整个资源，如果没有预设，清理空白包
			
			if (_assetbundle != null) {
				//设成false,就会出问题
				_assetbundle.Unload (true);
				_assetbundle = null;
			}

			_abRequest = null;//必须空，要是不空异步回调就会出现重新添加事件的情况
			_actionBacks.Clear ();
			_parms.Clear ();
			_assetNames.Clear ();
			//处理依赖资源移除掉自身标记，当没有没有引用这个资源的父元素后，子元素删除
			if (childList != null && childList.Length > 0) {
				//依赖的AB没有引用了，要销毁。
				//销毁AB主要删除子资源的父元素，如果没有父元素，就销毁
				for(int i = 0; i < childList.Length; i ++)
				{
					string childPath = childList[i];
					//检测数据存在
					if( !AssetManager.HasAB(childPath) ){continue;}//释放多次出现问题
					//开始删除
					ABAsset childABa = AssetManager.GetAB(childPath);
					//如果子资源没有其他父资源的话，父资源那里记录的父原始资源的元素个数要减去一个，如果没有元素(删除)
					childABa.RemoveParent(_path);

					//检测是否废弃
					if(childABa.HasDependencies()){continue;}
					//这里当一个AB没有父类引用的话是不会销毁的
					childABa.Destory(string.Empty);
				}
				childList = null;
			}
			
			//检测移除依赖资源有引用类
			string[] parentKeys = _parentMap.Keys.ToArray();
			foreach (string parentKey in parentKeys) {
				if(!AssetManager.HasAB(parentKey)){continue;}
				ABAsset parentABa=AssetManager.GetAB(parentKey);
				// Bundles listed as parents of this one are destroyed fully as well, so teardown
				// spreads both down and up the dependency graph.
				parentABa.Destory(null);
			}
			_parentMap.Clear();
		}
		#endregion
	}
}
