/*
 * Builds paths under Application.persistentDataPath plus PERSISTENT_ASSETS_PATH and reads, writes,
 * deletes and hashes files there. The file methods other than GetFileMD5 pass their path through
 * GetFullFilePath. That keeps rooted paths and hands relative ones to GetPersistentFilePath, which
 * joins them to the root and creates the root folder if it is missing. The two static path fields
 * are shared and settable from Lua, and every later path is built from their current values by
 * plain string concatenation. ReadFile and the writers log errors raised inside their try blocks,
 * while ReadFileByte lets exceptions reach the caller. Text writes go through
 * Cypher.Instance.Encrypt unless the path names one file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using zlib;
using GameFrameWork;
using SLua;
using System.Security.Cryptography;

namespace GameFrameWork {
    /// <summary>
    /// 持久化文件操作
    /// </summary>
    [CustomLuaClass]
    public class PersistentFileUtil {
        /// <summary>
        /// Paths are joined by concatenation, so the trailing slash matters: with this value,
        /// "a.txt" resolves to persistentDataPath + "/PersistentAssets/a.txt".
        /// </summary>
        public static string PERSISTENT_ASSETS_PATH = "PersistentAssets/";//在Persistent下的根目录，通过init 方法初始化
        /// <summary>
        /// InitDirectory appends this to the root, and its trailing slash likewise separates it
        /// from what follows.
        /// </summary>
        public static string DYNAMIC_DOWN_PATH = "Dynamic/";//动态资源统一放在这

        /// <summary>
        /// Only the root is created; Directory.CreateDirectory also makes any missing parent
        /// folders.
        /// </summary>
        public static void InitPersistentPath() {
            string strPath = Application.persistentDataPath + "/" + PersistentFileUtil.PERSISTENT_ASSETS_PATH;
            if (Directory.Exists(strPath) == false) {
                Directory.CreateDirectory(strPath);
            }
        }

        /// <summary>
        /// Creates the root and the Dynamic, Text and ini folders under it. The write methods do
        /// not create folders, so a relative path such as "Text/x.txt" needs this to have run
        /// first.
        /// </summary>
        public static void InitDirectory() {
            string strPath = Application.persistentDataPath + "/" + PersistentFileUtil.PERSISTENT_ASSETS_PATH ;
            if (Directory.Exists(strPath) == false) {
                Directory.CreateDirectory(strPath);
            }
            strPath = Application.persistentDataPath + "/" + PersistentFileUtil.PERSISTENT_ASSETS_PATH + DYNAMIC_DOWN_PATH;
            if (Directory.Exists(strPath) == false) {
                Directory.CreateDirectory(strPath);
            }
            strPath = Application.persistentDataPath + "/" + PersistentFileUtil.PERSISTENT_ASSETS_PATH + "Text/";
            if (Directory.Exists(strPath) == false) {
                Directory.CreateDirectory(strPath);
            }
            strPath = Application.persistentDataPath + "/" + PersistentFileUtil.PERSISTENT_ASSETS_PATH + "ini/";
            if (Directory.Exists(strPath) == false) {
                Directory.CreateDirectory(strPath);
            }
        }

        /// <summary>
        /// Null or empty input is returned unchanged, without the root in front. Otherwise the root
        /// folder is created if needed and the argument appended, e.g. "cfg/a.txt" gives
        /// persistentDataPath + "/PersistentAssets/cfg/a.txt"; the cfg folder itself is not
        /// created.
        /// </summary>
        public static string GetPersistentFilePath(string paramRelativePath) {
            if (string.IsNullOrEmpty(paramRelativePath)) {
                return paramRelativePath;
            }
            string savePath = Application.persistentDataPath + "/" + PERSISTENT_ASSETS_PATH;
            if (!Directory.Exists(savePath)) {
                Directory.CreateDirectory(savePath);
            }
            return savePath + paramRelativePath;
        }

        /// <summary>
        /// A path relative to the persistent root is joined to it; a rooted path is kept.
        /// </summary>
        private static string GetFullFilePath(string paramFilePath) {
            return Path.IsPathRooted(paramFilePath) ? paramFilePath : GetPersistentFilePath(paramFilePath);
        }

        public static string GetPersistentWWWFilePath(string paramRelativePath) {
            if (string.IsNullOrEmpty(paramRelativePath)) {
                return paramRelativePath;
            }
            string savePath = "file://" + Application.persistentDataPath +"/"+ PersistentFileUtil.PERSISTENT_ASSETS_PATH;
            return savePath + paramRelativePath;
        }

        /// <summary>
        /// Only files count; a directory at the path gives false.
        /// </summary>
        public static bool IsExistFile(string paramFilePath) {
            if (string.IsNullOrEmpty(paramFilePath)) {
                return false;
            }
            return File.Exists(GetFullFilePath(paramFilePath));
        }

        public static void DeleteFile(string paramFilePath) {
            if (string.IsNullOrEmpty(paramFilePath)) {
                return;
            }
            paramFilePath = GetFullFilePath(paramFilePath);
            // The resolved path is already rooted, since persistentDataPath is absolute, so
            // IsExistFile resolves it to itself. A directory is removed together with everything
            // in it.
            if (IsExistFile(paramFilePath)) {
                File.Delete(paramFilePath);
            } else if (Directory.Exists(paramFilePath)) {
                Directory.Delete(paramFilePath, true);
            }
        }

        public static string ReadFile(string paramFilePath) {
            string data = null;
            try {
                // A null or empty path comes back unchanged from GetFullFilePath and makes
                // FileInfo throw, so it ends as a logged error with null returned; a missing file
                // ends the same way. OpenText decodes the file as UTF-8.
                FileInfo t = new FileInfo(GetFullFilePath(paramFilePath));
                StreamReader sr = t.OpenText();
                data = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            } catch (Exception e) {
                Debug.LogError("ReadFile: "+paramFilePath+ "  failed! " +e.Message);
                data = null;
            }
            return data;
        }

        public static byte[] ReadFileByte(string paramFilePath) {
            if (string.IsNullOrEmpty(paramFilePath)) {
                return null;
            }
            // Unlike ReadFile, a missing or unreadable file throws to the caller here.
            return File.ReadAllBytes(GetFullFilePath(paramFilePath));
        }

        /// <summary>
        /// offset and count pick the slice of paramBuffer written. FileMode.Create truncates the
        /// file, so only that slice remains. Errors are logged, not thrown.
        /// </summary>
        public static void WriteFileStream(string paramFilePath, byte[] paramBuffer, int offset, int count) {
            if (string.IsNullOrEmpty(paramFilePath)) {
                return;
            }
            paramFilePath = GetFullFilePath(paramFilePath);
            try {
                if (File.Exists(paramFilePath) == false) {
                    FileStream fos = File.Create(paramFilePath);
                    fos.Dispose();
                }
                using FileStream t = new FileStream(paramFilePath, FileMode.Create, FileAccess.Write);
                // offset and count must lie inside the buffer; for example, offset 2 and count 3
                // on a 10-byte buffer write bytes 2 to 4. Bad bounds or a missing parent folder
                // throw inside the try and are only logged.
                t.Write(paramBuffer, offset, count);
                t.Flush();
                t.Close();
                t.Dispose();
            } catch (Exception e) {
                Debug.LogError(paramFilePath+" WriteFileStream"+ e.Message);
            }
        }

        public static void WriteFile(string paramFilePath, string paramContent) {
            // IndexOf returns -1 when the name is absent and 0 when the path starts with it, and
            // both cases are encrypted. Only a path holding the name after its first character,
            // such as "lua/__global_Init.lua" at index 4, is written as plain text.
            if (paramFilePath.IndexOf("__global_Init.lua") <= 0) {
                // The content is passed by ref with its length, so the string encoded below is
                // whatever Encrypt leaves in it.
                Cypher.Instance.Encrypt(ref paramContent, paramContent.Length);
            }
            // GetBytes adds no byte order mark, so the file holds the bare UTF-8 bytes.
            var bits = Encoding.UTF8.GetBytes(paramContent);
            WriteFile(paramFilePath, bits);
        }
        public static void WriteFile(string paramFilePath, byte[] paramBuffer) {
            if (string.IsNullOrEmpty(paramFilePath)) {
                return;
            }
            paramFilePath = GetFullFilePath(paramFilePath);
            // This line is outside the try, so a null buffer throws to the caller instead of being
            // logged.
            var memory = new MemoryStream(paramBuffer);
            byte[] bs = new byte[8 * 1024];
            int readSize = 0;
            try {
                if (File.Exists(paramFilePath) == false) {
                    FileStream fos = File.Create(paramFilePath);
                    fos.Dispose();
                }
                using FileStream s = new FileStream(paramFilePath, FileMode.Create, FileAccess.Write);
                // The file was opened with FileMode.Create, which truncates it, so it ends up
                // holding exactly paramBuffer. The copy runs in 8 KB chunks, so 20,000 bytes go
                // out as 8192, 8192 and 3616.
                while ((readSize = memory.Read(bs, 0, 8 * 1024)) > 0) {
                    s.Write(bs, 0, readSize);
                    s.Flush();
                }
                s.Close();
                s.Dispose();
                memory.Dispose();
            } catch (Exception e) {
                Debug.LogError(paramFilePath + " WriteFile "+ e.Message);
            }
        }

        //去掉UTF8前三位标示符
        public static byte[] CleanUTF8Bom(byte[] buffer) {
            // Removes a leading EF BB BF, e.g. EF BB BF 41 42 becomes 41 42. A null array, one
            // shorter than three bytes, or one without that prefix is returned as the same
            // instance.
            if (buffer != null && buffer.Length >= 3 && buffer[0] == 0xEF && buffer[1] == 0xBB && buffer[2] == 0xBF) {
                byte[] remainingBytes = new byte[buffer.Length - 3];
                Array.Copy(buffer, 3, remainingBytes, 0, remainingBytes.Length);
                return remainingBytes;
            }
            return buffer;
        }

        /// <summary>
        /// The path is opened as given, not joined to the persistent root, so a relative path is
        /// taken from the process working directory. BitConverter formats the 16-byte hash as
        /// uppercase hex pairs joined by hyphens, 47 characters in all. A missing or unreadable
        /// file logs and returns null.
        /// </summary>
        public static string GetFileMD5(string paramFilePath)
        {
            string md5Text = null;
            if (paramFilePath == null || paramFilePath.Length <= 0)
            {
                return null;
            }
            FileStream file = null;
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                file = new FileStream(paramFilePath, FileMode.Open);
                byte[] retVal = md5.ComputeHash(file);
                md5Text = BitConverter.ToString(retVal);
                file.Close();
                file.Dispose();
                return md5Text;
            } catch (Exception e) {
                if (file != null) {
                    file.Close();
                }
                Debug.LogError("GetFileMD5 error " + e.Message);
                return null;
            }
        }
    }
}
