// Stand-in for DOTween (DG.Tweening): the path options that ExGameFramework names.
namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom,
    }

    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
        Sidescroller2D,
    }
}
