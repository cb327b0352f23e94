namespace GameFrameWork
{
    /// <summary>
    /// Folder names and path prefixes that the loaders share.
    /// </summary>
    public class PathData
    {
        /// <summary>
        /// Prefix of asset paths in the Resources mode; LoadResources strips it with its '/' before
        /// Resources.Load, which takes paths relative to the Resources folder.
        /// </summary>
        public static string PC_URL_RESOURCES = "Assets/Resources";
        /// <summary>Prefix of asset paths in bundles: the version table names each resource under it.</summary>
        public static string URL_RESOURCES = "Assets/ResourcesData";
        /// <summary>Prefix of asset paths in the editor mode, the folder the bundles are built from.</summary>
        public static string EDITOR_URL_RESROUCES = "Assets/ResourcesData";
        /// <summary>Folder of the bundles ready to load, in StreamingAssets, in persistent storage and on the resource server.</summary>
        public static string URL_UNCOMPRESS_ASSET = "UnCompressAsset";
        /// <summary>Folder of the zipped bundles, shipped and downloaded, before they are unpacked.</summary>
        public static string URL_COMPRESS_ASSET = "CompressAsset";
        /// <summary>Folder of the custom (not bundle) assets in persistent storage.</summary>
        public static string URL_CUSTOM_ASSET = "CustomAsset";
        /// <summary>Marker file in persistent storage asking the next start to repair the game.</summary>
        public static string URL_FIXGAME_FILE = "FixGame.txt";
        /// <summary>File name of the manifest bundle in the bundle folder (ResVO.wwwPath treats it apart).</summary>
        public static string MAIN_FEAST_NAME = "ABAsset";
        /// <summary>Extension of every bundle file name.</summary>
        private const string BUNDLE_EXTENSION = ".assetbundles";

        /// <summary>
        /// Makes the asset folders in persistent storage, which the writers there expect to exist.
        /// </summary>
        public static void Init()
        {
            foreach (string folder in new[] { URL_UNCOMPRESS_ASSET, URL_COMPRESS_ASSET, URL_CUSTOM_ASSET })
            {
                System.IO.Directory.CreateDirectory(PersistentFileUtil.GetPersistentFilePath(folder));
            }
        }

        /// <summary>
        /// The bundle's guid name from its download name, the inverse of ResVO.wwwPath: the manifest
        /// names bundles as "name_hash.assetbundles", the version table as "name.assetbundles".
        /// </summary>
        public static string GetBundleName(string wwwName)
        {
            string name = wwwName.Replace(BUNDLE_EXTENSION, string.Empty);
            int hash = name.LastIndexOf('_');
            return (hash < 0 ? name : name.Substring(0, hash)) + BUNDLE_EXTENSION;
        }
    }
}
