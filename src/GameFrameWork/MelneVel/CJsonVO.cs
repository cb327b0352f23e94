/*
 * Holds one received message's raw payload and turns it into a typed value. SetBytes copies the
 * content out of a socket buffer into a reusable array, then DoHandler inspects it: payloads
 * starting with '{' or '[' go to the Lua JSON decoder, and anything else is read as UTF-8 text and
 * narrowed to a bool, double or int, or kept as a string. When CJsonPool reuses an instance the
 * array survives, and byteLength marks how much of it belongs to the current message.
 */
using System.Text;
using System;
using System.Globalization;
using UnityEngine;
namespace GameFrameWork.MelneVel
{
    public class CJsonVO
    {
        public int dest;
        public int cmd;
        public object value;
        public byte[] bytes;
        /// <summary>
        /// Count of valid bytes at the start of bytes; after reuse the array itself may be longer.
        /// </summary>
        private int byteLength;
        /// <summary>
        /// When false, CJsonPool.AddVO disposes the object instead of queueing it.
        /// </summary>
        private bool _isPool = true;
        public CJsonVO(int dest,int cmd)
        {
            this.dest = dest;
            this.cmd = cmd;
        }

        public CJsonVO(int dest,int cmd,int byteLength,bool isPool = true)
        {
            this.dest = dest;
            this.cmd = cmd;
            this.byteLength = byteLength;
            _isPool = isPool;
        }

        public int GetByteLength()
        {
            return byteLength;
        }

        public bool isPool
        {
            get
            {
                return _isPool;
            }
            set
            {
                _isPool = value;
            }
        }

        public void Init(int dest, int cmd,int byteLength)
        {
            this.dest = dest;
            this.cmd = cmd;
            this.byteLength = byteLength;
        }

        public void SetBytes(SocketByte data,int contentSize)
        {
			// The first allocation is at least 102400 bytes so later small messages fit without
			// reallocating, and a larger message gets an exact-size array. E.g. 500 bytes first
			// gives a 102400-byte array, then a 200000-byte message replaces it with a 200000-byte
			// one.
			if (bytes == null) {
				if(contentSize<102400){
					bytes = new byte[102400];
				}else{
					bytes = new byte[contentSize];
				}
					
			} else if (bytes.Length < contentSize) {
						
				bytes = new byte[contentSize];
			}
			System.Buffer.BlockCopy (data.srcBuf, data.position, bytes, 0, contentSize);
			byteLength = contentSize;
        }
        

        public void Dispose()
        {
            bytes = null;
        }
        public void DoHandler()
        {
			// Without a prior SetBytes, or after Dispose, there is nothing to parse and value
			// keeps whatever it held before.
			if (bytes == null) 
			{
				LogManager.instance.LogWarning("CsjonVO 的数据源为空 请检查 dest:"+dest+",cmd:"+cmd);
				return;
			}
            bool isJson = CheckIsJson(bytes,byteLength);
            if(isJson)
            {
                value = LuaManager.ByteToCJson(bytes,byteLength);
            }
            else
            {
                // Narrowing order matters: 'true' becomes a bool, '3.5' a double and '42' an int,
                // while '1.2.3' or 'abc' stay strings because every parse fails. Only text
                // containing a dot tries double, so '42' never becomes a double.
                string str = Encoding.UTF8.GetString(bytes,0,byteLength);
                bool boolValue = true;
                value = str;
                if(bool.TryParse(str,out boolValue))
                {
                    value = boolValue;
                }
                else
                {
                    if(str.IndexOf(".")>=0)
                    {
                        double doubleValue;
                        // The payload's decimal point is a dot whatever the device's culture.
                        if(double.TryParse(str,NumberStyles.Float | NumberStyles.AllowThousands,CultureInfo.InvariantCulture,out doubleValue))
                        {
                            value = doubleValue;
                        }
                        else
                        {
                            value = str;
                        }
                    }
                    else
                    {
                        int intValue;
                        if(int.TryParse(str,out intValue))
                        {
                            value = intValue;
                        }
                        else
                        {
                            value = str;
                        }                        
                    }
                }         
            }
        }
        
        /// <summary>
        /// UTF-8 encodings of '{' and '[', built on first use and shared by all instances.
        /// </summary>
        private static byte[] objectSign;
        private static byte[] arraySign;
        static bool CheckIsJson(byte[] bytes,int byteLength)
        {
            if(objectSign == null)
            {
                char[] signArray = new char[]{'{'};
                objectSign = Encoding.UTF8.GetBytes(signArray);
            }
            if (arraySign == null)
            {
                char[] signArray = new char[] { '[' };
                arraySign = Encoding.UTF8.GetBytes(signArray);
            }
            int objectSignLength = objectSign.Length;
            int arraySignLength = arraySign.Length;
            // Only the leading bytes are compared, so JSON is detected purely from the first
            // character; an empty payload returns false.
            if(byteLength<objectSignLength && byteLength <arraySignLength)
            {
                return false;
            }
            bool isObject = true;
            for(int i=0;i<objectSignLength;i++)
            {
                if(objectSign[i] !=bytes[i])
                {
                    isObject = false;
                    break;
                }
            }
            if (isObject)
                return isObject;
            bool isArray = true;
            for (int i=0;i<arraySignLength;i++)
            {
                if(arraySign[i]!=bytes[i])
                {
                    isArray = false;
                    break;
                }
            }
            return isArray;
        }
    }
}
