/*
 * Instantiates each non-null prefab once under a "Prefabs" child, then disables, destroys or
 * restores each copy according to disposeType, and keeps this object across scene loads.
 */
using UnityEngine;
using Rennotra.Misc;

public class AssetPreloader : MonoBehaviour
{
	public GameObject[] prefabs;
	public DisposeType disposeType;
	/// <summary>
	/// Static, so it is shared by every preloader; once true, later OnEnable calls skip loading
	/// entirely.
	/// </summary>
	public static bool assetsLoaded;

	public enum DisposeType
	{
		Disable,
		Destroy,
		KeepOriginalState
	}

	private void OnEnable()
	{
		if (!assetsLoaded)
		{
			var gr = new GameObject("Prefabs");
			gr.transform.SetParent(transform);

			foreach (var p in prefabs)
			{
				if (p != null)
				{
					// Captured before instantiation so KeepOriginalState can restore the prefab's
					// own active flag.
					var originalState = p.activeSelf;
					var instance = p.Instantiate(t => t.SetActive(false));
					instance.transform.SetParent(gr.transform);
					switch (disposeType)
					{
						case DisposeType.Disable:
							instance.SetActive(false);
							break;
						case DisposeType.Destroy:
							Destroy(instance);
							break;
						case DisposeType.KeepOriginalState:
							instance.SetActive(originalState);
							break;
					}
				}
			}

			DontDestroyOnLoad(gameObject);
			assetsLoaded = true;
		}
	}
}
