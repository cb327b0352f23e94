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
                if (wwwError == string.Empty)
                {
                    return otherErorr;
                }
                return wwwError;
            }
        }

        /// <summary>
        /// Counts timeouts in LocalData. The first call stores 0, so the value reached after n
        /// calls is n-1; failures are only logged and return 0.
        /// </summary>
        public int SetOverTimeCount()
        {
            int c = 0;
            try
            {
                object objC = LocalData.data["DownOverTimeCount"];
                if (objC == null)
                {
                    LocalData.data["DownOverTimeCount"] = 0;
                    c = 0;
                }
                else
                {
                    // This unboxing cast throws if the stored value is not a boxed int, for
                    // example a number loaded back as long; the catch then returns 0.
                    c = (int)objC;
                    c++;
                    LocalData.data["DownOverTimeCount"] = c;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e.Message + "," + e.StackTrace);
            }
            return c;
        }


    }
}
