// Stand-in for the MediaPlayerCtrl video plug-in: the members the start-up screen names. It plays
// no video.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_ERROR
    {
        MEDIA_ERROR_UNKNOWN,
        MEDIA_ERROR_IO,
    }

    public delegate void VideoEnd();

    /// <summary>Called when the video has played to its end.</summary>
    public VideoEnd OnEnd;
}
