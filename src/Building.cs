/*
 * When the object wakes, each assigned toggleable object is shown or hidden at even odds, and
 * empty slots are skipped, so copies of one building look different.
 */
using UnityEngine;

public class Building : Prop
{

	public GameObject[] toggleableObjects;

    void Awake()
    {
        if (toggleableObjects != null && toggleableObjects.Length > 0)
        {
            foreach (GameObject go in toggleableObjects)
            {
                if (go == null)
                    continue;
                go.SetActive(Rennotra.Math.Rand.Bool(0.5f));
            }
        }
    }
}
