// Stand-in for the GPU skinning plug-in's player: skinned animation played on the graphics card.
// The stand-in renders nothing, so its once-a-frame update has no player to advance.
using UnityEngine;

public class GPUSkinningPlayerMono : MonoBehaviour
{
    /// <summary>Advances every playing animation by a frame; there are none.</summary>
    public static void StaticUpdate()
    {
    }
}
