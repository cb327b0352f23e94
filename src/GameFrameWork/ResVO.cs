namespace GameFrameWork
{
    /// <summary>
    /// Row of the resource version table; a value is keyed by its source file name and its guidName
    /// becomes the unpacked file name.
    /// </summary>
    public class ResVO
    {
        public string guidName;
        public string name;
        public string group;
    }
}
