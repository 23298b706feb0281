/*
 * The visual and physical part of a vehicle, also holding its parking-bonus and rarity data. It
 * chooses a palette by copying one of the mesh's eight UV channels into channel 0. At play time
 * the copy goes into the filter's own mesh; in the editor it goes into a copy of the shared mesh
 * whenever paletteUv changes. A collision faster than 0.5 crashes the other vehicle with this
 * body's velocity. SetBatchable records each child mesh and can combine them for static batching,
 * and Unbatch restores the recorded meshes.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class VehicleSkin : MonoBehaviour
{
    public enum Type
    {
        Small,
        Medium,
        Big
    }

    public Vehicle owner;
    public GameObject model;

    public Type type;

    public Animator anim;

    [System.Serializable]
    public class SkinPalette
    {
        public Location environment;
        /// <summary>
        /// The UV channel, 1 to 8, that holds this environment's palette coordinates.
        /// </summary>
        [Range(1, 8)]
        public int uv;
        public Color color;

        public SkinPalette(Location newEnv, int newUv, Color newCol)
        {
            environment = newEnv;
            uv = newUv;
            color = newCol;
        }
    }

    [Header("Graphics")]
    public MeshFilter[] paletteFilters;

    /// <summary>
    /// Pairs a filter with the mesh it had before batching, so Unbatch can put that mesh back.
    /// </summary>
    public class BatchableObject
    {
        public MeshFilter filter;
        public Mesh origMesh;
    }

    [System.Serializable]
    public class Wheel
    {
        public enum Type
        {
            Rear,
            Front
        }

        public GameEffect skidSmoke;
        public Skidmark skidmark;
        public Transform transform;
        public Type type;

        /// <summary>
        /// Stops each particle system of the smoke effect and detaches the skidmark; either one may
        /// be unset.
        /// </summary>
        public void StopEffects()
        {
            if (skidSmoke)
            {
                foreach (ParticleSystem ps in skidSmoke.particleSystems)
                {
                    ps.Stop();
                }
            }

            if (skidmark)
            {
                skidmark.following = false;
            }
        }
    }

    [Header("Physics")]
    public Rigidbody body;
    /// <summary>
    /// Released by EjectParkingSmallBodies; smallBodies are released by Vehicle.Crash instead.
    /// </summary>
    public Rigidbody[] parkingSmallBodies;
    public Rigidbody[] smallBodies;
    public BoxCollider boxCollider;

    [Header("Wheels")]
    public SphereCollider[] smokeColliders;
    public bool skidding;
    public Wheel[] wheels;

    [Header("CarData")]
    public string carName;
    public GameObject mesh;

    [HideInInspector]
    public int spawnWeight
    {
        get
        {
            // Inversely tied to parkingBonus: a bonus of 10 gives 1000 and a bonus of 40 gives
            // 250. The cast truncates, so a bonus of 3 gives 3333.
            return (int)(10000f / parkingBonus);
        }
    }

    public Color color = Color.white;
    public Location homeLocation;
    public float speed = 4;
    public int parkingBonus = 10;
    public float uiScale = 3;

    [HideInInspector]
    public int carsOwned = 1;

    public float vehicleLength = 1.346f;

    /// <summary>
    /// The defaults map each listed Location to UV channel 1.
    /// </summary>
    public SkinPalette[] palettes = new SkinPalette[]
    {
        new SkinPalette(Location.NewYork, 1, Color.white),
        new SkinPalette(Location.Tokyo, 1, Color.white),
        new SkinPalette(Location.London, 1, Color.white),
        new SkinPalette(Location.Cairo, 1, Color.white),
        new SkinPalette(Location.Berlin, 1, Color.white),
        new SkinPalette(Location.Havana, 1, Color.white),
        new SkinPalette(Location.Bangkok, 1, Color.white)
    };

    [Range(1,8)]
    public int paletteUv = 1;
    /// <summary>
    /// The channel last applied in the editor. It starts at 1, so a paletteUv of 1 is applied in
    /// the editor only after it has changed once.
    /// </summary>
    private int oldPaletteUv = 1;
    /// <summary>
    /// The mesh asset of each palette filter while the editor shows a copy of it.
    /// </summary>
    private Dictionary<MeshFilter, Mesh> editorMeshes = new Dictionary<MeshFilter, Mesh>();

    /// <summary>
    /// Empty until SetBatchable fills it, so calling Unbatch before then does nothing.
    /// </summary>
    internal BatchableObject[] batchableObjects = new BatchableObject[] { };

    void Awake()
    {
		// ExecuteInEditMode also runs Awake in the editor, so the collider is switched on only in
		// play mode.
		if (Application.isPlaying)
		{
			boxCollider.enabled = true;
		}
    }

    void Start()
    {
		if (Application.isPlaying)
		{
            // In play mode the palette is applied once, at start.
            RefreshPalette();
		}
    }

    void LateUpdate()
    {
		if (Application.isPlaying == false)
		{
            // In the editor, with no filters assigned, the first MeshFilter found on this object
            // or its children is used.
            if (paletteFilters == null || paletteFilters.Length == 0)
            {
                paletteFilters = new MeshFilter[1];
                paletteFilters[0] = GetComponentInChildren<MeshFilter>();
            }

            if (oldPaletteUv != paletteUv)
            {
                RefreshPalette();
                oldPaletteUv = paletteUv;
            }
		}
    }

    public int GetPaletteUV()
    {
        // Returns the uv of the first palette entry that matches the current environment, or 0
        // when none matches, which is outside the 1 to 8 range.
        Location currentEnv = The.world.currentEnvironment.locationType;
        foreach (SkinPalette palette in palettes)
        {
            if (palette.environment == currentEnv)
            {
                return palette.uv;
            }
        }

        return 0;
    }

    /// <summary>
    /// Copies the chosen channel into UV channel 0 of every palette filter; channel 1 is channel 0
    /// itself, so it reapplies the same coordinates.
    /// </summary>
    private void RefreshPalette()
    {
        if (paletteFilters.Length > 0)
        {
            foreach (MeshFilter paletteFilter in paletteFilters)
            {
                Mesh editorMesh;
                if (!Application.isPlaying && editorMeshes.TryGetValue(paletteFilter, out editorMesh))
                {
                    // The palettes are read from the asset, not from the copy the editor shows.
                    paletteFilter.sharedMesh = editorMesh;
                }

                // This default stands when paletteUv is outside 1 to 8, leaving channel 0 as it
                // is.
                Vector2[] selectedPalette = paletteFilter.sharedMesh.uv;

                switch (paletteUv)
                {
                    case (1):
                        {
                            selectedPalette = paletteFilter.sharedMesh.uv;
                            break;
                        }

                    case (2):
                        {
                            selectedPalette = paletteFilter.sharedMesh.uv2;
                            break;
                        }

                    case (3):
                        {
                            selectedPalette = paletteFilter.sharedMesh.uv3;
                            break;
                        }

                    case (4):
                        {
                            selectedPalette = paletteFilter.sharedMesh.uv4;
                            break;
                        }

                    case (5):
                        {
                            selectedPalette = paletteFilter.sharedMesh.uv5;
                            break;
                        }

                    case (6):
                        {
                            selectedPalette = paletteFilter.sharedMesh.uv6;
                            break;
                        }

                    case (7):
                        {
                            selectedPalette = paletteFilter.sharedMesh.uv7;
                            break;
                        }

                    case (8):
                        {
                            selectedPalette = paletteFilter.sharedMesh.uv8;
                            break;
                        }
                }

                if (Application.isPlaying)
                {
                    // Reading mesh rather than sharedMesh gives this renderer its own mesh
                    // instance, so other cars built from the same asset keep their UVs.
                    paletteFilter.mesh.SetUVs(0, new List<Vector2>(selectedPalette));
                }
                else
                {
                    // In the editor the filter shows a copy of the shared mesh asset, so the asset
                    // and its other users keep their UVs.
                    editorMeshes[paletteFilter] = paletteFilter.sharedMesh;
                    paletteFilter.sharedMesh = Instantiate(paletteFilter.sharedMesh);
                    paletteFilter.sharedMesh.SetUVs(0, new List<Vector2>(selectedPalette));
                }
            }
        }
    }

    public void EjectParkingSmallBodies(Vector3 pushVel = new Vector3())
    {
        if (parkingSmallBodies.Length == 0)
        {
            return;
        }

        foreach (Rigidbody smallBody in parkingSmallBodies)
        {
            // Released pieces move to the skin's parent, which is the Vehicle when GenerateSkin
            // made the skin, so they stop following the skin.
            smallBody.transform.parent = transform.parent;
            smallBody.isKinematic = false;
            smallBody.velocity = pushVel;
        }
    }

    public Vector3 GetCenter()
    {
        if (boxCollider)
        {
            // Returns the box collider's centre in world space, rotated but not scaled: a centre
            // of (0,0,0.5) on a skin turned 90° about y lands at its position plus (0.5,0,0).
            return transform.position + transform.rotation * boxCollider.center;
        }
        else
        {
            return transform.position;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only impacts with a relative speed above 0.5 count, and the other car is crashed with
        // this car's current velocity.
        if (collision.relativeVelocity.magnitude > 0.5f)
        {
            VehicleSkin other = collision.collider.GetComponent<VehicleSkin>();
            if (other)
            {
                if (other.owner.state != Vehicle.State.Crashed)
                {
                    other.owner.Crash(body.velocity);
                }
            }
        }
    }

    /// <summary>
    /// A value of -1 means use carsOwned; any other value, including 0, is passed to
    /// Var.GetParkingBonus as given.
    /// </summary>
    public int GetParkingBonus(int owned = -1)
    {
        if (owned == -1)
            return Var.GetParkingBonus(this.parkingBonus, this.carsOwned);
        else
            return Var.GetParkingBonus(this.parkingBonus, owned);
    }

    /// <summary>
    /// The gain from owning one more of this car: the bonus at carsOwned + 1 minus the bonus at
    /// carsOwned.
    /// </summary>
    public int GetParkingBonusIncrease()
    {
        return Var.GetParkingBonus(this.parkingBonus, this.carsOwned + 1) -
                    Var.GetParkingBonus(this.parkingBonus, this.carsOwned);
    }

    /// <summary>
    /// Rarer tiers need a lower spawn weight. The thresholds are checked top down with a strict
    /// comparison, so a weight equal to a threshold falls into the rarer tier. For example, with a
    /// rare threshold of 500, a weight of 500 is Rare, not Common.
    /// </summary>
    public CarRarity GetCarRarity()
    {
        if (this.spawnWeight > The.gameLogic.rareCarSpawnWeight)
        {
            return CarRarity.Common;
        }
        else if (this.spawnWeight > The.gameLogic.epicCarSpawnWeight)
        {
            return CarRarity.Rare;
        }
        else if (this.spawnWeight > The.gameLogic.legendaryCarSpawnWeight)
        {
            return CarRarity.Epic;
        }
        else
        {
            return CarRarity.Legendary;
        }
    }

    /// <summary>
    /// Records each MeshFilter on this object and its children with its current mesh and marks it
    /// static. With batchAfterwards set, it then combines them with this object as the root.
    /// </summary>
    public void SetBatchable(bool batchAfterwards)
    {
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
        int filterLength = filters.Length;

        if (filterLength > 0)
        {
            batchableObjects = new BatchableObject[filterLength];

            for (int i = 0; i < filterLength; i++)
            {
                batchableObjects[i] = new BatchableObject();
                batchableObjects[i].filter = filters[i];
                batchableObjects[i].origMesh = filters[i].sharedMesh;

                filters[i].gameObject.isStatic = true;
            }

            if (batchAfterwards)
            {
                GameObject[] go = new GameObject[filterLength];

                for (int i = 0; i < filterLength; i++)
                {
                    go[i] = batchableObjects[i].filter.gameObject;
                }

                // Combine replaces the filters' meshes with a combined mesh, which is why each
                // original mesh is recorded first.
                StaticBatchingUtility.Combine(go, gameObject);
            }
        }
    }

    /// <summary>
    /// Clears the static flag and restores the mesh recorded by the last SetBatchable call for each
    /// filter.
    /// </summary>
    public void Unbatch()
    {
        foreach (BatchableObject batchableObject in batchableObjects)
        {
            batchableObject.filter.gameObject.isStatic = false;
            batchableObject.filter.sharedMesh = batchableObject.origMesh;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        // Draws a 0.5 × 0.1 × vehicleLength box in the skin's own space, so the length can be
        // matched to the model in the editor.
        Gizmos.DrawCube(Vector3.zero, new Vector3(.5f, .1f, vehicleLength));
    }
}
