/*
 * When the chunk wakes, each listed decoration is switched on or off with a fifty-fifty chance, so
 * otherwise identical chunks vary.
 */
using UnityEngine;

public class ChunkDecorations : MonoBehaviour
{

	public GameObject[] toggleableGOs;

    void Awake()
    {
        if (toggleableGOs != null && toggleableGOs.Length > 0)
        {
            foreach (GameObject go in toggleableGOs)
            {
                go.SetActive(Rennotra.Math.Rand.Bool(0.5f));
            }
        }
    }
}
