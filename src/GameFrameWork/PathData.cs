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
    }
}
