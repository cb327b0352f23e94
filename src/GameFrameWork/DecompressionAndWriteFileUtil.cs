using System;
using System.IO;
using System.IO.Compression;

namespace GameFrameWork
{
    /// <summary>
    /// Installs resources in persistent storage: a bundle beside the other unpacked bundles, a custom
    /// file under its own path; a zipped resource (a zip holding the one file) is unpacked on the
    /// way. The callbacks get the resource's guid name.
    /// </summary>
    public class DecompressionAndWriteFileUtil
    {
        public static readonly DecompressionAndWriteFileUtil instance = new DecompressionAndWriteFileUtil();

        /// <summary>
        /// Unpacks a zipped bundle shipped in StreamingAssets, in the bundle folder under its guid
        /// name (where ResVO.isStreamingFile finds it).
        /// </summary>
        public void AddDecompressFile(ResVO resVO, Action<string, ResVO> callback)
        {
            Install(File.ReadAllBytes(StreamingFileUtil.GetWWWStreamFilePath(PathData.URL_UNCOMPRESS_ASSET + "/" + resVO.guidName)), resVO, true);
            callback(resVO.guidName, resVO);
        }

        /// <summary>
        /// Installs downloaded bytes, unpacking them when isZip; error is called when they cannot be
        /// unpacked or written. With isSaveVersion the file is recorded in ResUpdate's version text,
        /// which the hot update's end saves; isDynamic changes nothing here.
        /// </summary>
        public void AddDecompressFile(byte[] bytes, ResVO resVO, bool isSaveVersion, Action<string, ResVO> complete, Action<string, ResVO> error, bool isZip, bool isDynamic)
        {
            try
            {
                Install(bytes, resVO, isZip, isSaveVersion);
            }
            catch (Exception e)
            {
                LogManager.instance.LogWarning("DecompressionAndWriteFileUtil>> " + resVO.guidName + " :: " + e.Message);
                error(resVO.guidName, resVO);
                return;
            }
            complete(resVO.guidName, resVO);
        }

        /// <summary>Installs a downloaded file and deletes it.</summary>
        public void CopyDecompressFile(string fileName, ResVO resVO, bool isSaveVersion, bool isDynamic, Action<string, ResVO> callback)
        {
            Install(File.ReadAllBytes(fileName), resVO, resVO.isZip, isSaveVersion);
            File.Delete(fileName);
            callback(resVO.guidName, resVO);
        }

        /// <summary>Saves the installed version text (ResUpdate.SaveVersionFile) as the version file.</summary>
        public void AddVersionSave(string text)
        {
            PersistentFileUtil.WriteFile(PathData.URL_UNCOMPRESS_ASSET + "/" + GameVersion.VERSION_NAME, text);
        }

        private static void Install(byte[] bytes, ResVO resVO, bool isZip, bool isSaveVersion = false)
        {
            if (isZip)
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes)))
                using (Stream entry = zip.Entries[0].Open())
                using (MemoryStream file = new MemoryStream())
                {
                    entry.CopyTo(file);
                    bytes = file.ToArray();
                }
            }
            string path = PersistentFileUtil.GetPersistentFilePath(resVO.isCustomAsset ? resVO.guidName : PathData.URL_UNCOMPRESS_ASSET + "/" + resVO.guidName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            resVO.ClearRealPathCache();
            if (isSaveVersion && resVO.isCustomAsset)
            {
                ResUpdate.instance.AddNotABResVO(resVO);
            }
            else if (isSaveVersion)
            {
                ResUpdate.instance.AddResVO(resVO);
            }
        }
    }
}
