// Stand-in for the Unity engine (UnityEngine.LayerMask): the layers' numbers by name, those of the
// engine and the one the game adds (NGUI, the first user layer).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "NGUI" };

        /// <summary>The layer's number, or -1 for a name no layer has.</summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(Names, layerName);
        }
    }
}
