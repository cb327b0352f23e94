using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// Loads an asset from its bundle at once: a bundle the adapter does not hold yet is read from
    /// its file with its dependencies and registered there, as LoadAsynAB registers them; a zipped
    /// shipped bundle is unpacked first, as LoadAsynAB unpacks it.
    /// </summary>
    public class LoadSyncAB
    {
        private ABAdapter _abAdapter;

        public LoadSyncAB(ABAdapter abAdapter)
        {
            _abAdapter = abAdapter;
        }

        /// <summary>
        /// The asset at pathName (URL_RESOURCES included), or null when no bundle holds it or its
        /// bundle is still being loaded asynchronously.
        /// </summary>
        public object JLoadSyncFromFile(string pathName, bool isABPackage)
        {
            string path = TypeAB.isOneFile(pathName) ? pathName : TypeAB.GetFileABPath(pathName);
            ResVO resVO = GameVersion.instance.GetResVOByResourcePath(path);
            if (resVO == null)
            {
                LogManager.instance.LogWarning(pathName + "  == 找不到对应ab资源");
                return null;
            }
            ABAsset aba = _abAdapter.GetAB(resVO.realPath);
            if (aba == null)
            {
                aba = LoadAB(resVO, false);
                if (aba == null)
                {
                    return null;
                }
                string[] dps = AssetManager.GetAllDependencies(resVO.wwwPath);
                for (int i = 0; i < dps.Length; i++)
                {
                    ResVO dpsResVO = GameVersion.instance.GetGameResVOByGuid(PathData.GetBundleName(dps[i]));
                    dps[i] = dpsResVO.realPath;
                    ABAsset child = _abAdapter.GetAB(dps[i]) ?? LoadAB(dpsResVO, true);
                    if (child != null)
                    {
                        child.AddParent(resVO.realPath);
                    }
                }
                aba.childList = dps;
            }
            if (aba.abState != ABAsset.ABState.LoadOk)
            {
                LogManager.instance.LogWarning("LoadSyncAB>> 资源正在异步加载中 :: " + pathName);
                return null;
            }
            aba.isABPackage = isABPackage;
            aba.isDiscard = false;
            return aba.GetAssetByName(TypeAB.GetFileABName(pathName));
        }

        private ABAsset LoadAB(ResVO resVO, bool isDependencies)
        {
            if (resVO.isZip && !resVO.isPersistentFile && resVO.isStreamingFile)
            {
                DecompressionAndWriteFileUtil.instance.AddDecompressFile(resVO, delegate { });
            }
            string realPath = resVO.realPath;
            AssetBundle ab = AssetBundle.LoadFromFile(realPath);
            if (ab == null)
            {
                LogManager.instance.LogWarning("LoadSyncAB>> 读取AB失败 :: " + realPath);
                return null;
            }
            ABAsset aba = new ABAsset(realPath, ab, isDependencies);
            _abAdapter.AddAB(realPath, aba);
            return aba;
        }
    }
}
