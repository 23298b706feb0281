/*
 * A pooled road segment that adds itself to World.worldChunks on Create and removes itself on
 * Kill, so World.TestObstacle and CanExistOnRoad only see live chunks. Setup runs once when the
 * pool is built: it hides both backgrounds, attaches one random decoration, runs child spawners
 * and batches the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldChunk : GameEntity
{
    public ChunkDecorations[] decorations;
    public ChunkType type;
    public GameObject rightBackground;
    public GameObject leftBackground;

    internal RoadPiece road;
    internal ChunkDecorations decoration;

    public override void Create()
    {
        base.Create();
        The.world.worldChunks.Add(this);
    }
    
    public override void Kill()
    {
        base.Kill();
        The.world.worldChunks.Remove(this);
    }

    /// <summary>
    /// Shows the background on the player's side of the road, taking x = 0 as the left side, then
    /// re-batches the whole world.
    /// </summary>
    public void EnableBackground()
    {
        if(The.player.transform.position.x > 0)
        {
            if (rightBackground)
            {
                rightBackground.SetActive(true);
            }
        }
        else
        {
            if (leftBackground)
            {
                leftBackground.SetActive(true);
            }
        }
        The.world.Batch();
    }

    /// <summary>
    /// A point test at the target's position with strict bounds and no size padding, unlike
    /// World.TestObstacle. The road's x scale sign swaps left and right for mirrored pieces.
    /// </summary>
    public RoadPiece RoadObstacleContains(Transform targetTransform)
    {
        if (!road) return null;

        if (road.obstacleLeft || road.obstacleRight)
        {
            var pos = targetTransform.position;
            var xPositionMult = Mathf.Sign(road.transform.localScale.x);
            if (pos.z > road.transform.position.z + road.obstacleStart &&
                pos.z < road.transform.position.z + road.obstacleEnd &&
                ((pos.x * xPositionMult < 0 && road.obstacleLeft) ||
                 (pos.x * xPositionMult > 0 && road.obstacleRight)))
            {
                return road;
            }
        }

        return null;
    }

    /// <summary>
    /// False as soon as any live chunk's road obstacle contains the target.
    /// </summary>
    public static bool CanExistOnRoad(Transform targetTransform)
    {
        foreach (var chunk in The.world.worldChunks)
        {
            if (chunk.RoadObstacleContains(targetTransform))
            {
                return false;
            }
        }

        return true;
    }

    public override void Setup()
    {
        if (leftBackground)
            leftBackground.SetActive(false);
        if (rightBackground)
            rightBackground.SetActive(false);

        // The decoration is chosen once here, so a reused chunk keeps it.
        if (decorations.Length > 0)
        {
            decoration = Instantiate(decorations[Random.Range(0, decorations.Length)], transform.position, transform.rotation);
            decoration.transform.SetParent(transform);
        }

        var spawners = GetComponentsInChildren<PrefabSpawner>();
        foreach (var spawner in spawners)
        {
            spawner.Spawn();
        }

        The.world.BatchChildren(gameObject);
    }
}
