/*
 * Downloads one URL with Unity's WWW inside a coroutine run on AssetManager.gameStartMono and
 * reports the result through three callbacks. The coroutine polls progress every frame and
 * restarts itself when progress has not moved for over ten seconds. After two restarts it gives up
 * with a timeout error. On success the bytes are kept in model, custom assets are first checked
 * against resVO.md5, and each run ends with at most one call to completeFunction or errorFunction.
 */
using System;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;
using DG.Tweening;

namespace GameFrameWork
{
    public class DownRequest
    {
        public Action<DownRequest> completeFunction;
        public Action<DownRequest, RequestErorr> errorFunction;
        public Action<DownRequest, float, int> processFunction;

        /// <summary>
        /// Unscaled time of the last progress change; 0 means the stall timer has not started for
        /// the current attempt.
        /// </summary>
        private float _lastUpdateTime = 0;
        private float _lastProgress = 0;

        /// <summary>
        /// Restarts made so far; it is never reset, so a request gets at most three attempts in
        /// total.
        /// </summary>
        private int _restartTimeCount = 0;

        private Coroutine _curCoroutine;

        public string requestURL;
        public ResVO resVO;

        private byte[] _model;

        /// <summary>
        /// Leaves every field empty and does not start loading; the owner sets the fields and then
        /// calls StartLoad.
        /// </summary>
        public DownRequest()
        {
        }

        public DownRequest(string url, ResVO res, Action<DownRequest> completeFunc = null,
            Action<DownRequest, RequestErorr> errorFunc = null, Action<DownRequest, float, int> processFunc = null)
        {
            this.requestURL = url;
            this.resVO = res;
            this.completeFunction = completeFunc;
            this.errorFunction = errorFunc;
            this.processFunction = processFunc;
            // Loading starts inside the constructor, and the progress callback can already run
            // during construction, so callbacks belong in the arguments rather than being set
            // afterwards.
            StartLoad();
        }

		public byte[] model
		{
			get{ return this._model;}
		}
		
        public void StartLoad()
        {
            _curCoroutine = AssetManager.gameStartMono.StartCoroutine(WWWDown());
        }

        IEnumerator WWWDown()
        {

            WWW wwwObject = null;
            if (resVO != null && resVO.isCustomAsset)
            {
                // Custom assets get the server version time as a query string, so each server
                // version requests a distinct URL.
                wwwObject = new WWW(this.requestURL + "?version=" + GameVersion.instance.serverVersionTime);
            }
            else
            {
                wwwObject = new WWW(this.requestURL);
            }
            while (!wwwObject.isDone)
            {
                float curProcess = wwwObject.progress;
                float curTime = Time.unscaledTime;

                // Unchanged progress keeps the old timestamp, e.g. progress stuck at 0.4 since
                // unscaled time 20 triggers the stall check once time passes 30.
                bool isProcessChange = (_lastProgress == curProcess) ? false : true;
                if(isProcessChange == true)
                {
                    _lastProgress = curProcess;
                }
                if(_lastUpdateTime <= 0 || isProcessChange == true)
                {
                    _lastUpdateTime = curTime;
                }
                if(curTime - _lastUpdateTime > 10)
                {
                    // Stops this very coroutine and, for a retry, starts a fresh one;
                    // _lastUpdateTime is reset to 0 so the new attempt starts its own timer.
                    AssetManager.gameStartMono.StopCoroutine(_curCoroutine);
                    wwwObject.Dispose();
                    wwwObject = null;
                    if (_restartTimeCount < 2)
                    {
                        _restartTimeCount++;
                        _lastUpdateTime = 0;
                        _curCoroutine = AssetManager.gameStartMono.StartCoroutine(WWWDown());
                    }
                    else
                    {
                        if(errorFunction != null)
                        {
                            RequestErorr error = new RequestErorr(string.Empty, "下载超时");
                            error.isOverTime = true;
                            errorFunction(this, error);
                        }
                    }
                    
                    // Leaving the loop with wwwObject null makes the check below end this run
                    // without a callback; the retry, if there is one, reports instead.
                    break;
                }

                if (processFunction != null)
                {
                    processFunction(this, wwwObject.progress, 1);
                }
                yield return 1;
            }
            if (wwwObject == null)
            {
                yield break;
            }
            // A response without an error but with no bytes also counts as a failure.
            if (string.IsNullOrEmpty(wwwObject.error) == true && wwwObject.bytes.Length > 0)
            {
                _model = wwwObject.bytes;
                wwwObject.Dispose();
                wwwObject = null;

                bool isError = false;
                if (resVO != null && resVO.isCustomAsset == true)
                {
                    MD5 md5 = new MD5CryptoServiceProvider();
                    byte[] retVal = md5.ComputeHash(_model);
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < retVal.Length; i++)
                    {
                        sb.Append(retVal[i].ToString("x2"));
                    }
                    // The hash is compared as 32 upper-case hex digits, so resVO.md5 only matches
                    // in that form; other resources are not checked at all.
                    string md5Str = sb.ToString().ToUpper();
                    if (md5Str != resVO.md5)
                    {
                        isError = true;
                    }
                }
                if (isError == true)
                {
                    if (errorFunction != null)
                    {
                        errorFunction(this, new RequestErorr(string.Empty, "MD5校验不一致"));
                    }
                }
                else
                {
                    if (completeFunction != null)
                    {
                        completeFunction(this);
                    }
                }
            }
            else
            {
                // A null WWW error becomes "ErrorNull" inside RequestErorr.
                RequestErorr error = new RequestErorr(wwwObject.error, string.Empty);
                wwwObject.Dispose();
                wwwObject = null;
                if (errorFunction != null)
                {
                    errorFunction(this, error);
                }
            }
        }
    }
}
