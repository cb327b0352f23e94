using System.Collections;

/// <summary>
/// The smallest BigDataManager, for the download error report, until BigDataManager.cs joins the
/// build (the game-server connection issue): delete this file then. Until then a report goes nowhere.
/// </summary>
public class BigDataManager
{
    public static readonly BigDataManager instance = new BigDataManager();

    public void Send(Hashtable map)
    {
    }
}

/// <summary>The report type DownLoadResComponent sends, as BigDataManager.cs defines it.</summary>
public class BigDataType
{
    public static string DYNAMIC_DOWN_ERROR = "18";
}
