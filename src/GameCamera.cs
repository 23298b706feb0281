using UnityEngine;

/// <summary>
/// The main camera; it follows the player's car along the road.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 8, -6);

    internal Camera cam;

    void Awake()
    {
        The.camera = this;
        cam = GetComponent<Camera>();
    }

    void LateUpdate()
    {
        if (The.player)
        {
            transform.position = new Vector3(offset.x, offset.y, The.player.transform.position.z + offset.z);
        }
    }
}
