/*
 * A road segment entity. Setup applies the environment's road material to the listed renderers,
 * scatters crack decals, and then hands the children to the world for batching. Start kills
 * vehicles that overlap the obstacle span along z on a blocked side. It also records on the world
 * where that side becomes free again. The gizmo marks the span's start and end in the editor.
 */
using UnityEngine;

public enum ChunkType
{
	Start,
	Middle,
	End,
	Cross
}

public class RoadPiece : GameEntity
{

	public MeshRenderer[] roadMeshRends;

	[Header("Cracks")]
    public MeshFilter crackTemplate;
	public Transform[] crackVolumes;

	public ChunkType type;

	[Header("Obstacles")]
	public bool obstacleLeft;
	public bool obstacleRight;
	/// <summary>
	/// The obstacle span runs from obstacleStart to obstacleEnd along z, measured from the piece's
	/// position.
	/// </summary>
	public float obstacleStart;
	public float obstacleEnd = 10;

    public bool randomSide;

    public bool allowCarGeneration = true;
    public bool allowParking = true;

    public float crackMinSize = 0.8f;
    public float crackMaxSize = 1.5f;
    public float crackHeight = -0.03f;

    [Header("Conditions of spawning")]
    [Range(0, 1)]
    public float chanceOfSpawning = 1;

    public override void Setup()
	{
        if (The.world.currentEnvironment.roadMaterial)
        {
            foreach (MeshRenderer mr in roadMeshRends)
            {
                mr.sharedMaterial = The.world.currentEnvironment.roadMaterial;
            }
        }

		// Cracks are generated before BatchChildren, so they are among the children it receives.
		GenerateCracks();

        The.world.BatchChildren(this.gameObject);
    }

	void Start()
	{
		foreach (Vehicle v in The.world.vehicles)
		{
			// Vehicles whose skin has no box collider are left alone.
			if (v.skin.boxCollider)
			{
				Vector3 pos = v.transform.position;
				Vector3 colSize = v.skin.boxCollider.size * 0.5f;
				// A vehicle overlaps when its collider reaches past both ends of the span.
				// Example: piece at z 100 with span 0 to 10, car at z 112 with half-length 2.5.
				// Then 114.5 > 100 and 109.5 < 110, so it overlaps.
				if (pos.z + colSize.z > transform.position.z + obstacleStart)
				{
					if (pos.z - colSize.z < transform.position.z + obstacleEnd)
					{
						// A negative x scale mirrors the piece and flips the sign, so a mirrored
						// obstacleLeft blocks vehicles at positive x. Because && binds tighter
						// than ||, this reads as (left and negative) or (right and positive).
						if (obstacleLeft && pos.x * Mathf.Sign(transform.localScale.x) < 0 || obstacleRight && pos.x * Mathf.Sign(transform.localScale.x) > 0)
						{
							if (pos.x < 0)
							{
								// The side picked by the vehicle's world x stays blocked up to the
								// span end plus the car's half-length: 100 + 10 + 2.5 = 112.5 in
								// the example above.
								The.world.lastLeftSidePosition = transform.position.z + obstacleEnd + colSize.z;
							}
							else
							{
								The.world.lastRightSidePosition = transform.position.z + obstacleEnd + colSize.z;
							}

							v.Kill();
						}
					}
				}
			}
		}
	}

    void GenerateCracks()
    {
        // The template stays hidden so only its copies show, and each copy is switched on after it
        // is set up.
        crackTemplate.gameObject.SetActive(false);

        foreach (Transform crackVolume in crackVolumes)
        {
            // Gives 5 to 9 cracks per volume, since the integer Random.Range excludes its top.
            int cracksToGenerate = Random.Range(5,10);

            for (int i = 0; i < cracksToGenerate; i++)
            {
                MeshFilter crack = Instantiate(crackTemplate);
                crack.transform.SetParent(this.transform);

                Vector3 position = Rennotra.Math.Rand.RandomInsideTransform(crackVolume);
                // Each crack sits crackHeight relative to the piece's height, 0.03 below it by
                // default, whatever height the volume gave.
                position.y = transform.position.y + crackHeight;
                crack.transform.position = position;
                crack.transform.localScale = Vector3.one * Random.Range(crackMinSize, crackMaxSize);
                // The integer range gives whole-degree yaws from 0 to 359.
                crack.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);

                Mesh[] crackMeshes = The.world.currentEnvironment.crackMeshes;
                // The environment needs at least one crack mesh for this pick to index.
                crack.sharedMesh = crackMeshes[Random.Range(0, crackMeshes.Length)];

                if (The.world.currentEnvironment.crackMaterial)
                {
                    crack.GetComponent<MeshRenderer>().sharedMaterial = The.world.currentEnvironment.crackMaterial;
                }

                // Marked static before it is activated, so the world's batching can combine it.
                crack.gameObject.isStatic = true;
                crack.gameObject.SetActive(true);
            }
        }
    }

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		// Six-unit bars across the road mark the span ends; they follow the piece's position but
		// ignore its rotation and scale.
		Vector3 obstacleSize = new Vector3(6, 0.1f, 0.1f);
		Gizmos.DrawCube(transform.position + new Vector3(0, 0, obstacleStart), obstacleSize);
		Gizmos.DrawCube(transform.position + new Vector3(0, 0, obstacleEnd), obstacleSize);
	}
}
