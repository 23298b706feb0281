using UnityEngine;

/// <summary>
/// A pooled world object. World instantiates each one into the pool, where it registers itself; Create places and shows it,
/// Kill hides it for reuse, and Loop recycles it once the camera has passed it.
/// </summary>
public class GameEntity : MonoBehaviour
{
    /// <summary>
    /// Parent of every pooled entity.
    /// </summary>
    public static Transform pool;

    /// <summary>
    /// How far behind the camera an entity may be before Loop recycles it.
    /// </summary>
    const float recycleDistance = 10;

    public bool addToList = true;

    internal bool created;

    public virtual void Awake()
    {
        if (addToList)
        {
            The.world.pooledObjects.Add(this);
        }
    }

    /// <summary>
    /// Runs once per pooled instance, before its first Kill.
    /// </summary>
    public virtual void Setup()
    {
    }

    public virtual void Create()
    {
        created = true;
        gameObject.SetActive(true);
    }

    public void Create(Vector3 position)
    {
        transform.position = position;
        Create();
    }

    public void Create(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
        Create();
    }

    public virtual void Kill()
    {
        created = false;
        gameObject.SetActive(false);
    }

    public virtual void Loop()
    {
        if (created && transform.position.z < The.camera.transform.position.z - recycleDistance)
        {
            Kill();
        }
    }
}
