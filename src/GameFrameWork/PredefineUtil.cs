namespace GameFrameWork
{
    /// <summary>
    /// The build's mode switches. The defaults are the Resources mode: assets come from the
    /// Resources folder, the build is a release one, and scripts are read from disk.
    /// </summary>
    public class PredefineUtil
    {
        /// <summary>Assets load from the Resources folder rather than from asset bundles.</summary>
        public static bool IS_RESOURCES = true;
        /// <summary>A release build; false is the editor, which loads through EditorLoadResources.</summary>
        public static bool IS_RELEASE = true;
        /// <summary>Lua scripts and text files are read from disk rather than from bundles.</summary>
        public static bool IS_SCRIPT_RESOURCE = true;
    }
}
