/*
 * Describes a failed download, keeping the transport error and a local reason apart and merging
 * them in the error property, and keeps a timeout counter in LocalData.
 */
using System;
using GameFrameWork;

namespace GameFrameWork
{
    public class RequestErorr
    {
        public bool isOverTime = false;
        public string wwwError = string.Empty;
        public string otherErorr = string.Empty;

        public RequestErorr(string wwwError, string otherError)
        {
            // A null transport message becomes "ErrorNull", so error never falls back to
            // otherErorr in that case.
            if (wwwError == null)
            {
                wwwError = "ErrorNull";
            }
            this.wwwError = wwwError;
            this.otherErorr = otherError;
        }

        public string error
        {
            get
            {
                // E.g. ("", "some reason") yields "some reason", while ("404", "some reason")
                // yields "404".
                if (wwwError == string.Empty)
                {
                    return otherErorr;
                }
                return wwwError;
            }
        }

        public int SetOverTimeCount()
        {
            int count = 0;
            try
            {
                // The first call stores 0 and returns 0, and each later call adds one and returns
                // the new count, e.g. 0, 1, 2. The cast needs a boxed int; any exception is logged
                // and the count reached so far is returned.
                object stored = LocalData.data["DownOverTimeCount"];
                if (stored == null)
                {
                    LocalData.data["DownOverTimeCount"] = 0;
                    count = 0;
                }
                else
                {
                    count = (int)stored;
                    count++;
                    LocalData.data["DownOverTimeCount"] = count;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e.Message + "," + e.StackTrace);
            }
            return count;
        }


    }
}
