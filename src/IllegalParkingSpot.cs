/*
 * Defines four size classes for parking spots and an illegal spot entity. The entity turns its
 * class into a length and, on waking, repaints its meshes with the environment's palette material.
 */
using UnityEngine;

public enum ParkingSpotSize
{
    ExtraSmall,
    Small,
    Regular,
    Large
}

public class IllegalParkingSpot : GameEntity
{
    public bool rotate = true;
    public ParkingSpotSize parkingSpotSize = ParkingSpotSize.Regular;
    public int spawnWeight = 100;

    /// <summary>
    /// Scales Var.parkingSpotSize by the class: a third, a half, the whole or double. With a size
    /// of 6 that gives 2, 3, 6 or 12. An enum value outside the four falls back to the full size.
    /// </summary>
    public float GetSize()
    {
        switch (parkingSpotSize)
        {
            case ParkingSpotSize.ExtraSmall:
            return Var.parkingSpotSize / 3;

            case ParkingSpotSize.Small:
            return Var.parkingSpotSize / 2;

            case ParkingSpotSize.Regular:
            return Var.parkingSpotSize;

            case ParkingSpotSize.Large:
            return Var.parkingSpotSize * 2;
        }
        return Var.parkingSpotSize;
    }

    public override void Awake()
    {
        base.Awake();

        // Repaints only when the environment has a palette material; otherwise the prefab keeps
        // its own materials.
        if (The.world.currentEnvironment.palette)
        {
            MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in meshRenderers)
            {
                mr.material = The.world.currentEnvironment.palette;
            }
        }
    }
}
