/*
 * Works out a hot update by comparing the locally stored version list with the server's, then
 * cleans up once the update is done. GetServerVersionTime fetches the server's version time, and
 * GetServerVersion fetches the matching server list. CheckHotUpdateRes then sorts each record into
 * the download map handed to the caller or the delete map, while dynamic records go straight into
 * the local list. HotUpdateEnd deletes the stale files and writes the new list and version time to
 * persistent storage. The local list text must be loaded through InitPersistentVersionData before
 * the server list is compared.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace GameFrameWork
{
	public class ResUpdate  {
		
		/// <summary>
		/// Single shared instance; the two maps and the coroutine callbacks are held here between
		/// the asynchronous steps.
		/// </summary>
		public static readonly ResUpdate instance = new ResUpdate();
		//需要更新的资源列表
		private Dictionary<string,ResVO> _resList = new Dictionary<string,ResVO > ();
		//需要删除的资源列表
		private Dictionary<string,ResVO> _delList = new Dictionary<string, ResVO>();
		/// <summary>
		/// Holds the local version list; the comparison adds and removes records in it, and its
		/// text is what SaveVersionFile writes.
		/// </summary>
		private ResText _resText = new ResText ();
		private string _serverVersionTimeUrl;
		private Action<string>  _completeServerVersion;
		private string _serverVersionPath;
		private Action<Dictionary<string,ResVO>> _serverVersionPathBack;
		public ResUpdate(){
		}
		/// <summary>
		/// 初始化
		/// </summary>
		public void  Init(){
			// The existing map objects are kept but emptied, and the version list is replaced with
			// a fresh empty one.
			_resList.Clear();
			_delList.Clear();
			_resText = new ResText ();
		}
		///<summary>
		///初始化游戏启动内容
		///</summary>
		public void InitPersistentVersionData(string versionStr){
			_resText.SetData (versionStr);
		}
		/// <summary>
		/// 更新当前版本配置
		/// </summary>
		public void  UpdateCurVersioConfig(){
			GameVersion.instance.InitCurVersionVO (_resText.text);
		}
		/// <summary>
		/// 热更新资源完毕调用
		/// </summary>
		public void HotUpdateEnd(){
			if (_delList != null && _delList.Count > 0) {
				foreach (string key in _delList.Keys) {
					ResVO resVO = _delList[key];
					if(resVO != null)
					{
						// Custom assets are deleted by their name, other records by their guid
						// name under the uncompressed asset folder; a record stored as null is
						// skipped.
						if(resVO.isCustomAsset)
						{
							if(!String.IsNullOrEmpty(resVO.name))
							{
								PersistentFileUtil.DeleteFile (resVO.name);
							}
						}
						else if(!string.IsNullOrEmpty(resVO.guidName))
						{
							PersistentFileUtil.DeleteFile(PathData.URL_UNCOMPRESS_ASSET+"/"+resVO.guidName);
						}
					}
				}
			}
			// The compressed asset folder is removed, then the list is written at once rather than
			// queued.
			PersistentFileUtil.DeleteFile (PathData.URL_COMPRESS_ASSET);
			SaveVersionFile(true);
			//更新版本包信息
			UpdateCurVersioConfig(); 
			//写入资源配置文件的版本时间
			PersistentFileUtil.WriteFile (PathData.URL_UNCOMPRESS_ASSET+"/"+GameVersion.VERSION_TIME_NAME,GameVersion.instance.serverVersionTime);
			Debug.Log("热更新完毕");
		}
		/// <summary>
		/// 添加资源信息
		/// </summary>
		public void AddResVO(ResVO resVO){
			_resText.AddResVO (resVO);
		}
		/// <summary>
		/// 添加资源信息
		/// </summary>
		public void AddNotABResVO(ResVO resVO){
			_resText.AddNotABResVO (resVO);
		}
		/// <summary>
		/// 存储当前资源配置文件
		/// </summary>
		public void SaveVersionFile(bool isRightNow = false){
			if (_resText != null) {
				string text = _resText.text;
				// An empty version text is never written, so a blank list cannot overwrite the
				// stored file.
				if (string.IsNullOrEmpty (text)) {
					return;
				}
				// isRightNow writes the file directly; otherwise the text is handed to the
				// decompression writer's save queue.
				if(isRightNow)
				{
					PersistentFileUtil.WriteFile (PathData.URL_UNCOMPRESS_ASSET+"/"+GameVersion.VERSION_NAME, text);
				}else
				{
					DecompressionAndWriteFileUtil.instance.AddVersionSave(text);
				}
			}
		}
		#region 增量式更新
		/// <summary>
		///服务器版本时间地址
		/// </summary>
		public void GetServerVersionTime(string url,Action<string> completeFunc){
			_completeServerVersion = completeFunc;
			_serverVersionTimeUrl = url;
			if(!string.IsNullOrEmpty(_serverVersionTimeUrl))
			{
				AssetManager.gameStartMono.StartCoroutine(WWWVersionTime());
			}else
			{
				// With no URL no request is made, and the callback, when set, runs at once with
				// null.
				if(_completeServerVersion != null)
				{
					_completeServerVersion(null);
				}
			}
		}
		IEnumerator WWWVersionTime(){
			// The tick count makes each request URL different, so a cached response is not reused.
			WWW www = new WWW(_serverVersionTimeUrl+"?version="+DateTime.Now.Ticks);//文件名+唯一值
			yield return www;
			if (string.IsNullOrEmpty(www.error) && www.bytes.Length > 0){
				string content = System.Text.Encoding.UTF8.GetString(www.bytes);
				www.Dispose();
				www = null;
				if(_completeServerVersion != null)
				{
					_completeServerVersion(content);
				}
			}else{
				string error = www.error;
				if(string.IsNullOrEmpty(error)){error = string.Empty;
				}else{error = "version:"+error;
				}
				// Known network failures are reduced to short codes: an unresolved host becomes
				// "-10" and a timeout "-9"; any other error is sent with the "version:" prefix
				// added above.
				if(error.IndexOf("Unable to resolve host")>=0){error = "-10";}
				else if(error.IndexOf("Connection time out")>=0){error = "-9";}
				www.Dispose();
				www = null;
				EventManager.instance.SendEvent("GAME_UPDATE_ERROR",null,error);
			}
		}
		

		/// <summary>
		/// 服务端资源地址
		/// </summary>
		/// <param name="serverVersionPath">Server version path.</param>
		public void GetServerVersion(string serverVersionPath,Action<Dictionary<string,ResVO>> serverVersionPathBack){
			_serverVersionPath = serverVersionPath;
			_serverVersionPathBack = serverVersionPathBack;
			// This tests the version time URL stored by GetServerVersionTime, so that call must
			// come first with a non-empty URL, or the callback receives null.
			if(!string.IsNullOrEmpty(_serverVersionTimeUrl))
			{
				AssetManager.gameStartMono.StartCoroutine(WWWServerVersion());
			}else
			{
				if(_serverVersionPathBack != null)
				{
					_serverVersionPathBack(null);
				}
			}
		}
		IEnumerator WWWServerVersion(){
			// The server time number is inserted before ".txt": for a number N, "res.txt" becomes
			// "res_N.txt".
			string serverVersionZip = _serverVersionPath.Replace(".txt","_"+GameVersion.instance.vesionForNum(GameVersion.instance.serverVersionTime)+".txt");
			WWW resWWW = new WWW( serverVersionZip+"?version="+DateTime.Now.Ticks);//文件名+唯一值
			yield return resWWW;
			if (string.IsNullOrEmpty(resWWW.error) && resWWW.bytes.Length > 0){
				GameVersion.instance.InitServerVersionVO(resWWW.text);
				// Both lists are loaded into GameVersion before the comparison reads them by key.
				GameVersion.instance.InitCurVersionVO(_resText.text);
				CheckHotUpdateRes();
				resWWW.Dispose();
				resWWW = null;
				_serverVersionPathBack(_resList);
			}else{
				string error = resWWW.error;
				if(string.IsNullOrEmpty(error)){error = string.Empty;
				}else{
					error = "versionTime:"+error;
				}
				resWWW.Dispose();
				resWWW = null;
				if(error.IndexOf("Unable to resolve host")>=0){error = "-11";}
				EventManager.instance.SendEvent("GAME_UPDATE_ERROR",null,error);
			}
		}
		
		/// <summary>
		/// 检测术要更新的资源
		/// </summary>
		private void CheckHotUpdateRes(){
			// New maps are made, so a map returned earlier through the callback is not changed by
			// a later comparison.
			_resList = new Dictionary<string, ResVO>();
			_delList = new Dictionary<string, ResVO>();
			//先unity资源
			foreach(string key in GameVersion.instance.GetServerResVOKeys())
			{
				ResVO curResVO = GameVersion.instance.GetCurResVO(key);
				ResVO serverResVO = GameVersion.instance.GetServerResVO(key);
				//这里判断当前需要更新的资源
				if(curResVO!= null)
				{
					if(serverResVO.abHashStr != curResVO.abHashStr)
					{
						// A changed static record goes to the download map. A changed dynamic
						// record is not downloaded here: its old file is queued for deletion and
						// the server record replaces it in the local list.
						if(serverResVO.dynamic == false)
						{
							_resList[key] = serverResVO;
						}else
						{
							_delList[key] = curResVO;
							AddResVO(serverResVO);
						}
					}else
					{
						if(serverResVO.dynamic == false)
						{
							// With the same hash, a static record is still downloaded when the
							// local copy is neither a streaming nor a persistent file.
							if(!curResVO.isStreamingFile && !curResVO.isPersistentFile)
							{
								_resList[key] = serverResVO;
							}
						}else
						{
							// A dynamic record with the same hash but a different md5 only updates
							// the local list entry.
							if(serverResVO.dynamic == true && curResVO.abHashStr == serverResVO.abHashStr && curResVO.md5 != serverResVO.md5)
							{
								AddResVO(serverResVO);
							}
						}
					}
				}else
				{
					if(serverResVO.dynamic == false)
					{
						_resList[key] = serverResVO;
					}else
					{
						// A dynamic record that is new on the server stores null in the delete
						// map, which HotUpdateEnd skips, and is added to the local list.
						_delList[key] = curResVO;
						AddResVO(serverResVO);
					}
				}
			}
			//非unity资源
			foreach(string key in GameVersion.instance.GetServerNotABResVOKeys())
			{
				// Records that are not asset bundles follow the same rules, except that a dynamic
				// record with an unchanged hash is left alone.
				ResVO curResVO = GameVersion.instance.GetCurNotABResVO(key);
				ResVO serverResVO = GameVersion.instance.GetServerNotABResVO(key);
				//这里判断当前需要更新的资源
				if(curResVO!= null)
				{
					if(serverResVO.abHashStr != curResVO.abHashStr)
					{
						if(serverResVO.dynamic == false)
						{
							_resList[key] = serverResVO;
						}else
						{
							_delList[key] = curResVO;
							AddNotABResVO(serverResVO);
						}
					}else
					{
						if(serverResVO.dynamic == false)
						{
							if(!curResVO.isStreamingFile && !curResVO.isPersistentFile)//不是流文件
							{
								_resList[key] = serverResVO;
							}
						}
					}
				}else
				{
					if(serverResVO.dynamic == false)
					{
						_resList[key] = serverResVO;
					}else
					{
						_delList[key] = curResVO;
						AddNotABResVO(serverResVO);
					}
				}
			}
			//检测当前资源哪些服务器上没有，如果有，就重新删除
			ResetDeleteFile();
			
		}
		
		/// <summary>
		/// 这里检测当前资源哪些服务器上没有，如果有，就重新删除
		/// </summary>
		private void ResetDeleteFile()
		{
			// Any local record the server no longer lists is queued for deletion and dropped from
			// the local list.
			foreach(string key in GameVersion.instance.GetCurResVOKeys())
			{
				ResVO serverResVO = GameVersion.instance.GetServerResVO(key);
				if(serverResVO == null)
				{
					ResVO curResVO = GameVersion.instance.GetCurResVO(key);
					_delList[key] = curResVO;
					_resText.RemoveResVO(curResVO);
				}
			}
			foreach(string key in GameVersion.instance.GetCurNotABResVOKeys())
			{
				ResVO serverResVO = GameVersion.instance.GetServerNotABResVO(key);
				if(serverResVO == null)
				{
					ResVO curResVO = GameVersion.instance.GetCurNotABResVO(key);
					_delList[key] = curResVO;
					_resText.RemoveNotABResVO(curResVO);
				}
			}
		}
		#endregion
	}	
	
}
