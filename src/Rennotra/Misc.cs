using System;
using UnityEngine;

namespace Rennotra.Misc
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Copies the prefab without waking the copy, so that setup runs on it before any Awake; the copy stays inactive.
        /// </summary>
        public static GameObject Instantiate(this GameObject original, Action<GameObject> setup)
        {
            bool wasActive = original.activeSelf;
            original.SetActive(false);
            GameObject instance = UnityEngine.Object.Instantiate(original);
            original.SetActive(wasActive);
            setup(instance);
            return instance;
        }
    }
}
