using UnityEngine;
using System.Collections.Generic;
using System;

namespace GameFrameWork
{
	/// <summary>
	/// 通用资源调用管理
	/// </summary>
	public class  CompressVO{
		private bool _isDependencies;
		/// <param name="pathGUId">GUID加后缀【bundle.u3d】</param>
		/// <param name="list">List.</param>
		/// <param name="action">Action.</param>
		/// <param name="parm">Parm.</param>
		public CompressVO(string pathGUId, string name,string[] list,Action<object,object> action,object parm){//唯一标识解压
			// A request made for its own sake carries a callback. A dependency request (the other
			// constructor) carries none.
			_isDependencies = false;
			this.pathGUId = pathGUId;
			this.childList = list;
			actions.Add(action);
			parms.Add(parm);
			names.Add(name);
		}
		
		public CompressVO(string pathGUId, string parentUrl,string[] list){
			_isDependencies = true;
			this.pathGUId = pathGUId;
			this.parentUrl = parentUrl;
			this.childList = list;
		}
		
		public bool isDependencies{
			get{return _isDependencies;}
		}
		/// <summary>
		/// 新的压缩资源也加入里面
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="action">Action.</param>
		/// <param name="parm">Parm.</param>
		public void AddAction(string name,Action<object,object> action,object parm){
			actions.Add(action);
			parms.Add(parm);
			names.Add(name);
		}
		public string[] childList = null;//依赖资源列表
		public string pathGUId = String.Empty;//GUID唯一标识地址
		/// <summary>
		/// Set only by the dependency constructor; the other leaves it empty.
		/// </summary>
		public string parentUrl = String.Empty;//如果是依赖标志，就需要这个完整地址==》仅仅只有：GUID唯一标识【bundle.u3d】

		/// <summary>
		/// 名称：指定的唯一标识【bundle.u3d】
		/// 		外加/interface/panel/map/item.prefab	(完整路径)	pathGUId+path
		/// 						 panel/map/item.prefab
		/// 						 item.prefab
		/// 						 item
		/// </summary>
		public List<string> names = new List<string>();//名称
		/// <summary>
		/// pathGUId外加path/item    bundle.u3d/path/item
		/// </summary>
		public List<Action<object,object>> actions = new List<Action<object, object>>();
		/// <summary>
		/// Matched by index with names and actions, so every add must append to all three lists.
		/// </summary>
		public List<object> parms = new List<object>();
	}
	
	/// <summary>
	/// Fetches a dynamic asset on demand and reports the result through events named after
	/// resVO.name.
	/// </summary>
	public class DownLoadDynResComponent
	{
		public DownLoadDynResComponent(){
		}
		/// <summary>
		/// 检测动态资源，异步加载
		/// </summary>
		/// <param name="resVO">res VO.</param>
		public void DownLoadAsset(ResVO resVO){
			bool isLoad = AssetManager.CheckResExists(resVO);
			if(isLoad)
			{
				//old数据直接发送消息返回
				string eventType = "DYNAMIC_RES_DOWN_LOAD_COMPLETE_"+resVO.name;
				// The final true marks an asset that was already on disk; the decompress callback
				// sends false.
				EventManager.instance.SendEvent(eventType,ResManager.instance,resVO.name,resVO,true);
			}else{
				//new 从服务器下载
				string url = GetUrl(resVO);
				DynamicDownManager.instance.AddData(url,resVO,OnComplete,OnProgress,OnError);
			}
		}
		/// <summary>
		/// 获取url地址
		/// </summary>
		/// <returns>The URL.</returns>
		/// <param name="resVO">res VO.</param>
		private string GetUrl (ResVO resVO){
			string host = ResManager.instance.resIPAddress;//获取远端地址
			string url;
			if(resVO.isCustomAsset)
			{
				// Custom assets sit directly under the host with no folder.
				url = host + resVO.name;//没有子目录
			}else{
				string guidStr = string.Empty;
				if(resVO.isZip)
				{
					string extStr = System.IO.Path.GetExtension(resVO.guidName);
					if(!string.IsNullOrEmpty(extStr))
					{
						// Only the extension at the end of wwwPath becomes ".zip".
						guidStr = System.IO.Path.ChangeExtension(resVO.wwwPath,".zip");
					}else{
						guidStr = resVO.wwwPath+".zip";
					}
					// Zipped assets come from the compressed folder and are unpacked after
					// download in OnComplete.
					url = host + PathData.URL_COMPRESS_ASSET + "/"+ guidStr;
				}else{
					guidStr = resVO.wwwPath;
					url = host + PathData.URL_UNCOMPRESS_ASSET + "/"+ guidStr;
				}
			}
			return url;
		}
		
		private void OnComplete(ResVO resVO,string fileName){
			//如果资源存在就返回
			bool isLoad = AssetManager.CheckResExists(resVO);
			//这里不应该出现的问题,下载完成的
			if(isLoad)
			{
				//old数据直接发送消息返回
				string eventType = "DYNAMIC_RES_DOWN_LOAD_COMPLETE_"+resVO.name;
				EventManager.instance.SendEvent(eventType,ResManager.instance,resVO.name,resVO,true);
			}else{
				//如果不是自定义的putriate文件
				DecompressionAndWriteFileUtil.instance.CopyDecompressFile(fileName,resVO,false,true,DecompressCallBack);
			}
		}
		/// <summary>
		/// 解压单个动态资源回调处理
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="resVO">res VO.</param>
		private void DecompressCallBack(string fileName,ResVO resVO){
			//发送消息返回
			string eventType = "DYNAMIC_RES_DOWN_LOAD_COMPLETE_"+resVO.name;
			EventManager.instance.SendEvent(eventType,ResManager.instance,resVO.name,resVO,false);
		}
		private void OnProgress(ResVO resVO){
		}
		/// <summary>
		/// Raises the error event.
		/// </summary>
		/// <param name="resVO">res VO.name</param>
		/// <param name="requestError">Request error.</param>
		private void OnError(ResVO resVO ,RequestErorr requestError){
			AsynErrorVO vo = new AsynErrorVO ();
			if(resVO != null){
				string url = GetUrl (resVO);
				vo.msg = "动态资源下载失败：error:"+requestError.error+",name:"+resVO.name+",url:"+url;
			}else{
				vo.msg = "动态资源下载失败：error:"+requestError.error;
			}
			LogManager.instance.LogInfo (vo.msg);
			// resVO is used here without the null check made above, so a null resVO fails at this
			// line.
			string eventType = "DYNAMIC_RES_DOWN_LOAD_ERROR_"+resVO.name;
			EventManager.instance.SendEvent (eventType, ResManager.instance, resVO.name,resVO,vo);
		}
		
	}

	/// <summary>
	/// The bundles in use: ABAsset reports each one that has loaded and each one that no parent
	/// holds any more; the restart forgets them all.
	/// </summary>
	public class CommonAssetManager
	{
		private static readonly Dictionary<string, ABAsset> _abAssets = new Dictionary<string, ABAsset>();

		public static void AbAssetLoad(ABAsset aba)
		{
			_abAssets[aba.path] = aba;
		}

		public static void AbAssetFree(ABAsset aba)
		{
			_abAssets.Remove(aba.path);
		}

		public static void DestroyAll()
		{
			_abAssets.Clear();
		}
	}
}
