/*
 * Every instance is in the world's generatedObjects list from Awake until OnDestroy. With
 * destroyOnObstacles set, Start destroys objects that WorldChunk.CanExistOnRoad rejects. With
 * autoDestroy set, LateUpdate destroys objects more than 20 units behind the camera on z.
 */
using UnityEngine;

public class GeneratedObject : MonoBehaviour
{

	public bool destroyOnObstacles;
	public bool autoDestroy = true;

	public virtual void Awake()
	{
		The.world.generatedObjects.Add(this);
	}

	public virtual void Start()
	{
		if (this.destroyOnObstacles)
		{
			if (!WorldChunk.CanExistOnRoad(transform))
			{
				Destroy(gameObject);
			}
		}
	}

	public virtual void LateUpdate()
	{
		if (autoDestroy)
		{
			if (transform.position.z < The.camera.transform.position.z - 20)
			{
				Destroy(gameObject);
			}
		}
	}

	public virtual void OnDestroy()
	{
		The.world.generatedObjects.Remove(this);
	}
}
