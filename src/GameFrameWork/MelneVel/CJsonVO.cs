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
        private int byteLength;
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

        /// <summary>
        /// Buffers start at 100 KB so pooled objects seldom need to reallocate; a buffer is only
        /// replaced when the content is larger.
        /// </summary>
        public void SetBytes(SocketByte data,int contentSize)
        {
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
			// The buffer may be longer than the data, so byteLength marks the valid end.
			byteLength = contentSize;
        }
        

        public void Dispose()
        {
            bytes = null;
        }
        /// <summary>
        /// Turns the payload into a value: JSON goes to Lua, otherwise bool, then double if it
        /// contains '.', then int, else the raw string.
        /// </summary>
        public void DoHandler()
        {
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
                string str = Encoding.UTF8.GetString(bytes,0,byteLength);
                bool boolValue = true;
                value = str;
                if(bool.TryParse(str,out boolValue))
                {
                    value = boolValue;
                }
                else
                {
                    // Example: "3.5" gives a double, "42" gives an int, "abc" stays a string.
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
        
        private static byte[] signByte;
        private static byte[] signByte1;
        /// <summary>
        /// A payload counts as JSON only if its first byte is '{' or '['; leading whitespace makes
        /// it plain text.
        /// </summary>
        static bool CheckIsJson(byte[] bytes,int byteLength)
        {
            if(signByte == null)
            {
                char[] signArray = new char[]{'{'};
                signByte = Encoding.UTF8.GetBytes(signArray);
            }
            if (signByte1 == null)
            {
                char[] signArray = new char[] { '[' };
                signByte1 = Encoding.UTF8.GetBytes(signArray);
            }
            int length = signByte.Length;
            int length2 = signByte1.Length;
            // Both marks are one byte, so only an empty payload returns false here.
            if(byteLength<length && byteLength <length2)
            {
                return false;
            }
            bool canP = true;
            for(int i=0;i<length;i++)
            {
                if(signByte[i] !=bytes[i])
                {
                    canP = false;
                    break;
                }
            }
            if (canP)
                return canP;
            bool canP2 = true;
            for (int i=0;i<length2;i++)
            {
                if(signByte1[i]!=bytes[i])
                {
                    canP2 = false;
                    break;
                }
            }
            return canP2;
        }
    }
}
