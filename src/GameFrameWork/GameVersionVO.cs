namespace GameFrameWork
{
    /// <summary>
    /// One bundle's row in a version file (the Serialization JSON of Package.cs).
    /// </summary>
    [System.Serializable]
    public class GameVersionABVO
    {
        /// <summary>The resource path the game asks for, the row's key.</summary>
        public string pathName;
        /// <summary>The bundle's file name.</summary>
        public string guidName;
        public string abHash;
        public string md5;
        public int size;
        /// <summary>Downloaded on demand rather than at the hot update.</summary>
        public bool dynamic;
    }

    /// <summary>
    /// One custom (not bundle) file's row in a version file; the file keeps its path as its name.
    /// </summary>
    [System.Serializable]
    public class GameVersionNotABVO
    {
        public string pathName;
        public string md5;
        public int size;
        public bool dynamic;
    }
}
