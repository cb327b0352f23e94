// Stand-in for the Unity engine (UnityEngine.AnimationCurve): a curve that a tween's ease or a
// component can hold. The stand-in keeps no keys.
namespace UnityEngine
{
    public class AnimationCurve
    {
    }
}
