// Part of the Unity engine stand-in: LayerMask.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }

        public static int NameToLayer(string layerName)
        {
            // Only the built-in layer names resolve here; a layer named in the project settings
            // gives -1, while Unity returns its index.
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }
}
