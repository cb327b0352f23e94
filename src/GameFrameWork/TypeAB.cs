using System.IO;

namespace GameFrameWork
{
    /// <summary>
    /// How a resource path maps to its bundle: a path that the version table names is a bundle of its
    /// own; any other lies in the bundle of its folder, under its file name.
    /// </summary>
    public class TypeAB
    {
        public static bool isOneFile(string path)
        {
            return !string.IsNullOrEmpty(GameVersion.instance.GetGuidName(path));
        }

        /// <summary>The path of the folder bundle that holds the resource.</summary>
        public static string GetFileABPath(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(0, slash);
        }

        /// <summary>The asset's name in its bundle: its file name with the extension.</summary>
        public static string GetFileABName(string path)
        {
            return Path.GetFileName(path);
        }
    }
}
