using UnityEngine;

/// <summary>
/// Spawns one of its prefabs in its own place, as a child, when its chunk is set up.
/// </summary>
public class PrefabSpawner : MonoBehaviour
{
    public GameObject[] prefabs;

    public void Spawn()
    {
        if (prefabs.Length > 0)
        {
            Instantiate(prefabs[Random.Range(0, prefabs.Length)], transform);
        }
    }
}
