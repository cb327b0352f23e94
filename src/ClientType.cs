/// <summary>
/// Names the client platforms as string constants whose values match their names.
/// </summary>
public class ClientType {
    public const string IOS = "IOS";
    public const string ANDROID = "ANDROID";
    public const string WEB = "WEB";
    public const string H5 = "H5";
}
