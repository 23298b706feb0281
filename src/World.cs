/*
 * Builds an endless street ahead of the camera out of pooled objects. Start sizes parking spots by
 * level, picks an environment with SetEnvironment (which clears the tracking lists, kills every
 * pooled object and rebuilds the pools), then calls RegenerateWorld to lay out the first stretch.
 * Each LateUpdate adds at most one 10-unit road chunk and one roadside piece per side once the
 * camera gets close enough. A roadside piece becomes a real parking spot, an illegal obstacle or a
 * parked vehicle. Every spawn takes an inactive object from a pool through GetPooledObject, so
 * inactive means free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class World : MonoBehaviour
{

    [Header("Environment")]
    [Reorderable]
    public Environment[] environments;
    public Light sunLight;
    public Material parkingLineMat;

    [Header("Prefabs")]
    public GeneratedObject[] obtrusiveSigns;
    public RoadPiece defaultRoadPiece;
    public RoadPiece[] specialRoadPieces;
    public IllegalParkingSpot[] defaultIllegalParkingSpots;
    public UnlockedIllegalParking[] unlockedIllegalParkingSpots;
    public IllegalParkingSpot[] spaceFillers;
    public VariableLengthTile bikeLane;
    public VariableLengthTile tramLane;
    public VariableLengthTile busLane;

    [Header("Physics")]
    public LayerMask solidLayers;
    public LayerMask liquidLayers;
    public LayerMask triggerLayers;

    [Header("Balancing")]
    public float minParkingSpotDist = 40;
    public float firstParkingSpotDist = 40;
    public float fakeSpotCount = 2;
    /// <summary>
    /// Chance that a parking candidate becomes a real spot; currentRealSpotChance starts here and
    /// grows by realSpotChanceIncrease after each illegal spot.
    /// </summary>
    public float realSpotStartingChance = 0.2f;
    public float realSpotChanceIncrease = 0.25f;
    /// <summary>
    /// How far ahead of the camera roadside pieces are kept (minus 5); chunks are kept 15 units
    /// further ahead than that.
    /// </summary>
    private const float spawnDistance = 35;
    private float sideLaneChance = 0.3f;
    /// <summary>
    /// Upper bound for the smallest filler size: RegenerateWorld only ever lowers it to the
    /// smallest filler in the pool, and FillSpace stops once the remaining gap is no larger than
    /// this.
    /// </summary>
    private float smallestFiller = 10;
    private const float vehicleGap = 0.3f;

    [HideInInspector]
    public Environment currentEnvironment;
    public static Environment previousEnvironment;
    [HideInInspector]
    public VehicleSkin randomSkin;

    internal List<WorldChunk> worldChunks = new List<WorldChunk>();
    internal List<Vehicle> vehicles = new List<Vehicle>();
    internal List<GeneratedObject> generatedObjects = new List<GeneratedObject>();
    internal List<ParkingSpot> activeParkingSpots = new List<ParkingSpot>();
    internal List<IllegalParkingSpot> illegalParkingSpots = new List<IllegalParkingSpot>();
    /// <summary>
    /// z of the next road chunk; advances by 10 per chunk spawned in LateUpdate.
    /// </summary>
    internal float nextChunkSpawnPosition;
    /// <summary>
    /// z where the next left roadside piece starts; each spawn moves it to the end of what it
    /// placed.
    /// </summary>
    internal float lastLeftSidePosition;
    internal float lastRightSidePosition;
    internal float lastParkingSpotPos;
    internal float currentFakeSpotCount;
    /// <summary>
    /// Rolled against in SpawnRoadSidePiece and reset to realSpotStartingChance whenever a real
    /// spot spawns.
    /// </summary>
    internal float currentRealSpotChance;
    internal RoadsideVehicle lastLeftSideVehicle;
    internal RoadsideVehicle lastRightSideVehicle;
    [HideInInspector]
    public List<VehicleSkin> playerCars = new List<VehicleSkin>();
    [HideInInspector]
    public SideLaneType leftLane;
    [HideInInspector]
    public SideLaneType rightLane;
    internal int roadsideCarCountdown;
    /// <summary>
    /// Chunks since the last special-piece roll; drives the rising chance in SpawnChunk.
    /// </summary>
    internal int roadPieceCount;

    /// <summary>
    /// Every pooled entity; LateUpdate calls Loop on the active ones, SetEnvironment kills them all
    /// and ClearObjectPool destroys them.
    /// </summary>
    internal List<GameEntity> pooledObjects = new List<GameEntity>();
    internal List<WorldChunk> chunkPool = new List<WorldChunk>();
    internal List<WorldChunk> baseChunkPool = new List<WorldChunk>();
    internal List<WorldChunk> crossChunkPool = new List<WorldChunk>();
    internal List<RoadPiece> roadPiecePool = new List<RoadPiece>();
    internal List<RoadPiece> defaultRoadPiecePool = new List<RoadPiece>();
    internal List<RoadPiece> specialRoadPiecePool = new List<RoadPiece>();
    internal List<ParkingSpot> parkingSpotPool = new List<ParkingSpot>();
    internal List<IllegalParkingSpot> illegalParkingSpotPool = new List<IllegalParkingSpot>();
    internal List<IllegalParkingSpot> spaceFillersPool = new List<IllegalParkingSpot>();
    internal List<RoadsideVehicle> roadsideVehiclePool = new List<RoadsideVehicle>();


    void Awake()
    {
        // Registered in Awake so scripts reaching the world through The.world in their own Start
        // find it set.
        The.world = this;

        playerCars = new List<VehicleSkin>();
    }

    void Start()
    {
        // Parking spots shrink by 0.03 per level, from 3.1 at level 1 down to the 2.65 floor;
        // level 11 gives 3.1 - 0.3 = 2.8 and level 16 reaches 2.65.
        Var.parkingSpotSize = Mathf.Clamp(3.1f - 0.03f * (Var.currentLevel - 1), 2.65f, 3.1f);

        // Integer division advances the environment every levelsInEnvironment levels and the
        // modulo wraps around; with 5 levels per environment and 3 environments, level 12 gives 11
        // / 5 = 2, 2 % 3 = 2. The clamp's lower bound keeps a level below 1 from giving a negative
        // index.
        SetEnvironment(environments[
            Mathf.Clamp((Var.currentLevel - 1) / Var.levelsInEnvironment % environments.Length, 0, environments.Length)]);

        // Must follow SetEnvironment, since every spawn draws from the pools it rebuilds.
        RegenerateWorld();
    }

    void LateUpdate()
    {
        var camPosition = The.camera.transform.position.z;
        var camPositionFloored = Mathf.Floor(camPosition);

        // Keeps chunks 50 units ahead of the floored camera z; only one chunk per frame, so a
        // large jump is caught up over several frames.
        if (camPositionFloored + spawnDistance + 15 > nextChunkSpawnPosition)
        {
            SpawnChunk(new Vector3(0, 0, nextChunkSpawnPosition), true);

            nextChunkSpawnPosition += 10;
        }

        // Each side is checked on its own and gets at most one piece per frame, staying 30 units
        // ahead of the camera.
        if (camPosition + spawnDistance - 5 > lastLeftSidePosition)
        {
            // During the tutorial the left side may offer a spot only before either side has been
            // parked, and the right side only after a left park, so the player is guided left
            // first and then right.
            SpawnRoadSidePiece(ParkDirection.Left, true,
                Var.tutorialComplete ||
                (!Var.tutorialComplete && !The.gameLogic.tutorialParkedLeft && !The.gameLogic.tutorialParkedRight));
        }
        if (camPosition + spawnDistance - 5 > lastRightSidePosition)
        {
            SpawnRoadSidePiece(ParkDirection.Right, true,
                Var.tutorialComplete ||
                (!Var.tutorialComplete && The.gameLogic.tutorialParkedLeft && !The.gameLogic.tutorialParkedRight));
        }

        // Inactive entries sit idle in the pool and are skipped; null checks cover destroyed
        // objects still listed.
        foreach (GameEntity obj in pooledObjects)
        {
            if (obj == null || !obj.gameObject.activeSelf)
                continue;
            obj.Loop();
        }
    }

    /// <summary>
    /// Combines the default obstacles, those unlocked at or below the current level, and the
    /// environment's own ones; a prefab listed twice appears twice, so it gets twice the pooled
    /// copies.
    /// </summary>
    List<IllegalParkingSpot> GenerateIllegalParkingSpotList()
    {
        var list = new List<IllegalParkingSpot>(defaultIllegalParkingSpots);
        foreach (var spot in unlockedIllegalParkingSpots)
        {
            if (Var.currentLevel >= spot.unlockedAt)
                list.AddRange(spot.unlockedIllegalParkingObjects);
        }

        list.AddRange(currentEnvironment.specificIllegalObjects);
        return list;
    }

    /// <summary>
    /// Resets the spawn counters, then places the first chunks and roadside pieces behind and ahead
    /// of the start.
    /// </summary>
    public void RegenerateWorld()
    {
        roadsideCarCountdown = 15;

        roadPieceCount = 0;
        currentFakeSpotCount = fakeSpotCount;
        currentRealSpotChance = realSpotStartingChance;
        lastLeftSideVehicle = null;
        lastRightSideVehicle = null;

        //Spawn Chunks
        for (var i = 1; i < 5; i++)
        {
            // Places chunks at z = 25, 15, 5 and -5 without counting them toward special pieces.
            SpawnChunk(new Vector3(0, 0, spawnDistance - i * 10), false);
        }
        // LateUpdate continues from z = 35, right after the last initial chunk.
        nextChunkSpawnPosition = spawnDistance;

        //Get smallest filler spot
        foreach (var spot in spaceFillersPool)
        {
            // Pools are filled by RebuildObjectPool, so this only finds the fillers after the
            // environment has been set.
            if (spot.GetSize() < smallestFiller) smallestFiller = spot.GetSize();
        }

        //Spawn Side of Road objects
        for (var i = 1; i < 12; i++)
        {
            // Eleven pieces per side; spots are still possible here while the game state is not
            // InGame, because of the second half of the check in SpawnRoadSidePiece.
            SpawnRoadSidePiece(ParkDirection.Left, false, false);
            SpawnRoadSidePiece(ParkDirection.Right, false, false);
        }
    }

    /// <summary>
    /// Decides what fills the next slot on one side: a parking-spot candidate if every gate passes,
    /// otherwise a parked vehicle. Each spawn routine moves that side's last position forward.
    /// </summary>
    private void SpawnRoadSidePiece(ParkDirection dir, bool countForParking, bool canSpawnParkingSpot)
    {
        var tutorialPhase = !Var.tutorialComplete && GameLogic.gameState == GameState.InGame;

        // Mirrors the slot to the left side of the road at -roadWidth.
        var xPositionMult = 1f;
        if (dir == ParkDirection.Left) xPositionMult = -1;

        var carIndex = Random.Range(0, The.gameLogic.cars.Length);
        var car = The.gameLogic.cars[carIndex];

        float lastPos;
        lastPos = lastRightSidePosition;
        if (dir == ParkDirection.Left)
            lastPos = lastLeftSidePosition;

        var spawnPosition = new Vector3(Var.roadWidth * xPositionMult, 0, lastPos);

        // Uses the most recent parking candidate on either side, so the two sides share the
        // spacing.
        var pastMinParkingSpotDist = spawnPosition.z - lastParkingSpotPos > minParkingSpotDist;
        // A candidate needs permission (or a non-InGame state), no tutorial spot yet, z beyond
        // firstParkingSpotDist, the spacing gap, and a 30% roll.
        if ((canSpawnParkingSpot || GameLogic.gameState != GameState.InGame) &&
            !The.gameLogic.tutorialParkingSpotSpawned &&
            spawnPosition.z > firstParkingSpotDist &&
            pastMinParkingSpotDist &&
            Random.value > 0.7f)
        {
            var spawnSeed = Random.value;
            // Tutorial candidates are always real. Otherwise, with the defaults, the chance goes
            // 0.2, 0.45, 0.7, 0.95 after each illegal spot and then exceeds 1, so a real spot is
            // certain.
            if (spawnSeed < currentRealSpotChance || tutorialPhase)
            {
                var parkingSpot = SpawnParkingSpot(spawnPosition, dir);

                if (tutorialPhase && parkingSpot)
                {
                    parkingSpot.tutorialObject =
                        Instantiate(The.resources.prefabs.parkingTutorialArrow, parkingSpot.transform);
                    // The arrow's x scale takes the spot's side, so it is mirrored on the left.
                    parkingSpot.tutorialObject.localScale = new Vector3(
                        Mathf.Sign(parkingSpot.transform.position.x), 1, 1);
                    The.gameLogic.tutorialParkingSpotSpawned = true;
                }
            }
            else
            {
                // Raised before spawning, so the next candidate rolls against the higher chance.
                currentRealSpotChance += realSpotChanceIncrease;
                SpawnIllegalParkingSpot(spawnPosition, dir);
            }
        }
        else
        {
            // Fallback for every slot that is not a parking candidate.
            SpawnVehicle(spawnPosition, dir);
        }
    }

    //Checks if the given transform will run into an already spawned road obstacle (a bridge for example) and returns it 
    private RoadPiece TestObstacle(Vector3 pos, Vector3 scale)
    {
        RoadPiece result = null;
        foreach (var chunk in worldChunks)
        {
            if (!chunk.road) continue;

            // Overlap uses pos.z plus or minus scale.z against the obstacle's span. The road's x
            // scale sign flips which side counts as left, so a mirrored piece blocks the opposite
            // side. Only the first matching chunk is returned.
            if (pos.z + scale.z > chunk.road.transform.position.z + chunk.road.obstacleStart &&
                pos.z - scale.z < chunk.road.transform.position.z + chunk.road.obstacleEnd &&
                ((chunk.road.obstacleLeft && pos.x * Mathf.Sign(chunk.road.transform.localScale.x) < 0) ||
                 (chunk.road.obstacleRight && pos.x * Mathf.Sign(chunk.road.transform.localScale.x) > 0)))
            {
                result = chunk.road;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Places a road piece and then a chunk of the matching type at pos, rolling for a special
    /// piece when called from LateUpdate.
    /// </summary>
    public void SpawnChunk(Vector3 pos, bool possibleSpecialRoadPiece = false)
    {
        var roadPiece = GetRandomRoadPiece(RoadType.Normal, pos);

        if (possibleSpecialRoadPiece)
        {
            roadPieceCount++;
            // After four chunks the chance rises by 10% per chunk: at count 4 the roll must beat 5
            // (50%), at 5 it must beat 4 (60%), and by count 9 any positive roll passes. The
            // counter resets on success even during the tutorial, when the default piece is kept.
            if (roadPieceCount > 3 && Random.value * 10 > 9 - roadPieceCount)
            {
                roadPieceCount = 0;
                if (Var.tutorialComplete)
                {
                    if (The.world.specialRoadPieces != null && The.world.specialRoadPieces.Length > 0)
                    {
                        // Returns null when no special piece is inactive, and then nothing is
                        // placed at this position.
                        roadPiece = GetRandomRoadPiece(RoadType.Special, pos);
                    }

                    if (roadPiece != null && roadPiece.type == ChunkType.Cross)
                    {
                        // A side with no lane gets one 30% of the time; a side that had one loses
                        // it at this cross, so lanes run from one cross to the next.
                        if (leftLane == SideLaneType.None && Random.value < sideLaneChance)
                        {
                            leftLane = (SideLaneType) Random.Range(0, Enum.GetValues(typeof(SideLaneType)).Length);
                        }
                        else
                        {
                            leftLane = SideLaneType.None;
                        }

                        // Only one side gets a lane at a time. The right side is rolled only when
                        // the left has none, and cleared when the left has one.
                        if (leftLane == SideLaneType.None)
                        {
                            if (rightLane == SideLaneType.None && Random.value < sideLaneChance)
                            {
                                rightLane = (SideLaneType) Random.Range(0, Enum.GetValues(typeof(SideLaneType)).Length);
                            }
                            else
                            {
                                rightLane = SideLaneType.None;
                            }
                        }
                        else
                        {
                            rightLane = SideLaneType.None;
                        }
                    }
                }
            }
        }

        if (roadPiece != null)
        {
            // The piece is pulled without activation, so Create here is what activates it; it is
            // placed again with the chunk's transform below.
            roadPiece.Create(pos, Quaternion.identity);

            // The chunk type follows the road piece's type, so cross pieces get cross chunks.
            var chunk = GetRandomChunk(roadPiece.type, pos);

            if (chunk != null)
            {
                chunk.road = roadPiece;
                // Linking the road to the chunk is what lets TestObstacle and RoadObstacleContains
                // see its obstacle span.
                roadPiece.Create(chunk.transform.position, chunk.transform.rotation);
            }
        }
    }

    /// <summary>
    /// Parks a random roadside vehicle in the slot and marks a parking spot under it as occupied
    /// and illegal.
    /// </summary>
    private RoadsideVehicle SpawnVehicle(Vector3 pos, ParkDirection dir)
    {
        // Vehicles are treated as 3 units long when checked against road obstacles.
        pos = AdjustPosForObstacle(pos, 3, dir);

        var vehicle = GetRandomVehicle(pos);

        // With no free vehicle the side position is not advanced, so LateUpdate tries the same
        // slot again next frame.
        if (vehicle == null) return null;

        if (dir == ParkDirection.Left)
            vehicle.transform.rotation = Quaternion.Euler(0, 180, 0);
        else
            vehicle.transform.rotation = Quaternion.identity;

        // Integer Range, so the tilt is -4 to 3 degrees.
        vehicle.transform.rotation *= Quaternion.Euler(0, Random.Range(-4, 4), 0);



        // Gives the vehicle an occupied illegal spot at its position.
        var spot = GetParkingSpot(pos);
        spot.type = ParkingSpot.Type.Illegal;
        spot.parked = true;

        switch (dir)
        {
            case ParkDirection.Left:
                lastLeftSideVehicle = vehicle;
                // Advances by one spot size from the vehicle's z, whatever the vehicle's real
                // length.
                lastLeftSidePosition = vehicle.transform.position.z + Var.parkingSpotSize;
                break;
            case ParkDirection.Right:
                lastRightSideVehicle = vehicle;
                lastRightSidePosition = vehicle.transform.position.z + Var.parkingSpotSize;
                break;
            default:
                break;
        }
        return vehicle;
    }

    /// <summary>
    /// Places a real, empty spot sized for the next car and resets both spawn counters, so the
    /// illegal run starts again.
    /// </summary>
    private ParkingSpot SpawnParkingSpot(Vector3 pos, ParkDirection dir)
    {
        currentRealSpotChance = realSpotStartingChance;
        currentFakeSpotCount = fakeSpotCount;

        VehicleSkin skin = The.gameLogic.GetNextCar(Var.unlockedCars.ToArray());
        // A pending randomSkin swaps in the player's current skin instead; it is cleared below, so
        // it applies to a single spot.
        if (randomSkin)
        {
            skin = The.player.skin;
        }
        // Uses the chosen car's length, so longer cars are pushed past obstacles they would
        // overlap.
        pos = AdjustPosForObstacle(pos, skin.vehicleLength, dir);
        var spot = GetParkingSpot(pos);
        spot.SwitchType(ParkingSpot.Type.Normal);
        spot.parked = false;
        // Appended, so a reused spot's name keeps growing with each use.
        spot.name += skin.carName;

        if (randomSkin == null)
        {
            playerCars.Add(skin);
        }
        randomSkin = null;

        // Updates the shared spacing reference and advances this side by one spot size.
        lastParkingSpotPos = pos.z;
        switch (dir)
        {
            case ParkDirection.Left:
                lastLeftSidePosition = pos.z + Var.parkingSpotSize;
                break;
            case ParkDirection.Right:
                lastRightSidePosition = pos.z + Var.parkingSpotSize;
                break;
            default:
                break;
        }

        return spot;
    }

    /// <summary>
    /// Places a random illegal obstacle and an empty illegal spot at the slot, advancing the side
    /// by the obstacle's own size.
    /// </summary>
    private ParkingSpot SpawnIllegalParkingSpot(Vector3 pos, ParkDirection dir)
    {
        // Only obstacles not already on the road are free to be placed.
        var obstacle = GetNextObstacle(illegalParkingSpotPool.Where(o => !o.gameObject.activeSelf).ToArray());
        pos = AdjustPosForObstacle(pos, obstacle.GetSize(), dir);
        // Shifts obstacles longer than a spot forward by half the excess; a 5-unit obstacle with
        // 3.1-unit spots moves 0.95 ahead. Shorter ones stay centered.
        obstacle.Create(pos + new Vector3(0, 0, Mathf.Max(0, (obstacle.GetSize() - Var.parkingSpotSize) / 2)));
        var spot = GetParkingSpot(pos);
        spot.parked = false;
        spot.name = "ParkingSpot" + obstacle.name;
        // Lines only show when the obstacle fills exactly one spot.
        if (obstacle.GetSize() != Var.parkingSpotSize)
        {
            spot.parkingLines.SetActive(false);
        }

        // Counts as a parking candidate for spacing even though it cannot be parked in.
        lastParkingSpotPos = pos.z;
        switch (dir)
        {
            case ParkDirection.Left:
                lastLeftSidePosition = pos.z + obstacle.GetSize();
                if (obstacle.rotate)
                {
                    obstacle.transform.rotation = Quaternion.Euler(0, 180, 0);
                }
                break;
            case ParkDirection.Right:
                lastRightSidePosition = pos.z + obstacle.GetSize();
                if (obstacle.rotate)
                {
                    obstacle.transform.rotation = Quaternion.identity;
                }
                break;
            default:
                break;
        }

        spot.SwitchType(ParkingSpot.Type.Illegal);

        return spot;
    }

    // Weighted random selection of map obstacle
    public IllegalParkingSpot GetNextObstacle(IllegalParkingSpot[] spots)
    {
        // Each entry, including every pooled copy, adds its weight. With weights 1 and 3 the total
        // is 4; a roll of 0 picks the first and 1 to 3 the second.
        int totalWeight = 0;

        foreach (var spot in spots)
            totalWeight += spot.spawnWeight;

        int subTotalWeight = 0;
        var selected = Random.Range(0, totalWeight);

        foreach (var spot in spots)
        {
            subTotalWeight += spot.spawnWeight;
            if (selected < subTotalWeight)
                return spot;
        }

        // Reached when the array is empty or every weight is zero, since a roll of 0 is never
        // below a running total of 0.
        return null;
    }

    GameObject SpawnCurbPiece(Vector3 pos)
    {
        return null;
    }

    /// <summary>
    /// Moves a slot that would overlap a road obstacle to the obstacle's far end, filling the
    /// skipped gap in front of it with filler objects.
    /// </summary>
    private Vector3 AdjustPosForObstacle(Vector3 pos, float size, ParkDirection dir)
    {
        var obstacle = TestObstacle(pos, new Vector3(1, 1, size));

        if (obstacle)
        {
            // The gap is filled only when the slot starts before the obstacle. A slot at 100
            // against an obstacle from 103 to 120 fills 100 to 103 if fillers fit, then moves to
            // 120.
            if (pos.z < obstacle.transform.position.z + obstacle.obstacleStart)
            {
                FillSpace(pos, obstacle.transform.position + new Vector3(0, 0, obstacle.obstacleStart), dir);
            }

            // Only one obstacle is tested, so the moved position is not checked again.
            pos.z = Math.Max(pos.z, obstacle.transform.position.z + obstacle.obstacleEnd);
        }
        return pos;
    }

    // Find filler parking spots to fill any space left between start and end
    public void FillSpace(Vector3 start, Vector3 end, ParkDirection dir)
    {
        // Fillers are laid end to end from start, each centered on its half length, until the
        // leftover is no larger than smallestFiller.
        var dist = end.z - start.z;
        var lastPos = start;

        System.Random r = new System.Random();

        while (dist > smallestFiller)
        {
            // The free fillers are shuffled each pass, and only one filler is placed per pass.
            foreach (var obstacle in spaceFillersPool.Where(x => !x.gameObject.activeSelf).OrderBy(x => r.Next()))
            {
                // Take the first available block that will fit
                if (obstacle.GetSize() < dist)
                {
                    // Advances half a size before Create and half after, so consecutive fillers
                    // touch without overlapping.
                    lastPos += new Vector3(0, 0, obstacle.GetSize() / 2);
                    obstacle.Create(lastPos);
                    lastPos += new Vector3(0, 0, obstacle.GetSize() / 2);
                    dist -= obstacle.GetSize();
                    switch (dir)
                    {
                        case ParkDirection.Left:
                            obstacle.transform.rotation = Quaternion.Euler(0, 180, 0);
                            break;
                        case ParkDirection.Right:
                            obstacle.transform.rotation = Quaternion.identity;
                            break;
                        default:
                            break;
                    }
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Applies the environment's colors to the shared line material, sun and camera background,
    /// then rebuilds the pools for its objects.
    /// </summary>
    public void SetEnvironment(Environment env)
    {
        currentEnvironment = env;

        parkingLineMat.color = env.parkingLineColor;

        sunLight.color = env.ambientColor;
        sunLight.intensity = env.sunIntensity;
        The.camera.cam.backgroundColor = env.backgroundColor;

        // The tracking lists are cleared before killing, so entities that remove themselves on
        // Kill find little to remove.
        worldChunks.Clear();
        vehicles.Clear();
        generatedObjects.Clear();
        activeParkingSpots.Clear();
        illegalParkingSpots.Clear();

        foreach (var pooledObject in pooledObjects)
        {
            pooledObject.Kill();
        }

        // Must follow the assignment above, since the rebuild reads currentEnvironment.
        RebuildObjectPool();
        // Static, so the value is not tied to one World instance.
        previousEnvironment = currentEnvironment;
    }

    /// <summary>
    /// Rebuilds every pool for the current environment; does nothing while no environment is set.
    /// </summary>
    public void RebuildObjectPool()
    {
        if (currentEnvironment == null) return;

        ClearObjectPool();

        // One shared parent holds every pooled object and is created on first use.
        if (GameEntity.pool == null)
            GameEntity.pool = (new GameObject("ObjectPool")).transform;

        // Seven copies of each base chunk, cross chunk and special road piece, plus seven default
        // pieces.
        for (var j = 0; j < 7; j++)
        {
            foreach (var chunk in currentEnvironment.baseChunks)
            {
                var o = Instantiate(chunk, GameEntity.pool);
                baseChunkPool.Add(o);
                chunkPool.Add(o);
            }

            foreach (var chunk in currentEnvironment.crossChunks)
            {
                var o = Instantiate(chunk, GameEntity.pool);
                crossChunkPool.Add(o);
                chunkPool.Add(o);
            }

            foreach (var roadPiece in specialRoadPieces)
            {
                var o = Instantiate(roadPiece, GameEntity.pool);
                specialRoadPiecePool.Add(o);
                roadPiecePool.Add(o);
            }

            var defaultPiece = Instantiate(defaultRoadPiece, GameEntity.pool);
            defaultRoadPiecePool.Add(defaultPiece);
            roadPiecePool.Add(defaultPiece);
        }

        // Fifty spots shared by real spots, illegal spots and the spots under parked vehicles.
        for (var j = 0; j < 50; j++)
        {
            var spot = Instantiate(The.resources.prefabs.parkingSpot, GameEntity.pool);
            parkingSpotPool.Add(spot);
        }

        // Five vehicles per car skin, each built with its skin once here.
        for (var j = 0; j < 5; j++)
        {
            foreach(var skin in The.gameLogic.cars)
            {
                var vehicle = Instantiate(The.resources.prefabs.roadsideVehicle, GameEntity.pool);
                vehicle.GenerateSkin(skin);
                roadsideVehiclePool.Add(vehicle);
            }
        }

        // Ten copies per listed obstacle prefab; the list depends on level and environment, so it
        // is built here.
        illegalParkingSpots = GenerateIllegalParkingSpotList();
        foreach (var prefab in illegalParkingSpots)
        {
            for (var j = 0; j < 10; j++)
            {
                var obstacle = Instantiate(prefab, GameEntity.pool);
                illegalParkingSpotPool.Add(obstacle);
            }
        }

        foreach (var prefab in spaceFillers)
        {
            for (var j = 0; j < 10; j++)
            {
                var filler = Instantiate(prefab, GameEntity.pool);
                spaceFillersPool.Add(filler);
            }
        }

        // Each entry is set up once and killed before first use, leaving it idle until a getter
        // creates it.
        foreach (var o in pooledObjects)
        {
            o.Setup();
            o.Kill();
        }
    }

    /// <summary>
    /// Destroys every pooled object's GameObject and empties all pool lists; RebuildObjectPool
    /// calls it before filling them again.
    /// </summary>
    public void ClearObjectPool()
    {
        foreach (var go in pooledObjects)
        {
            if (go != null)
                Destroy(go.gameObject);
        }

        pooledObjects.Clear();
        chunkPool.Clear();
        baseChunkPool.Clear();
        crossChunkPool.Clear();
        roadPiecePool.Clear();
        defaultRoadPiecePool.Clear();
        specialRoadPiecePool.Clear();
        parkingSpotPool.Clear();
        illegalParkingSpotPool.Clear();
        spaceFillersPool.Clear();
        roadsideVehiclePool.Clear();
    }

    /// <summary>
    /// Picks a free vehicle whose skin has no home location or belongs to the current environment,
    /// and activates it at position.
    /// </summary>
    private RoadsideVehicle GetRandomVehicle(Vector3 position)
    {
        if (!currentEnvironment)
            return null;

        RoadsideVehicle spawnedObject = null;
        var spawnableObjects = new List<RoadsideVehicle>();

        foreach (var go in roadsideVehiclePool)
        {
            if (go == null || go.gameObject.activeSelf)
                continue;
            if (go.skin.homeLocation == Location.None || go.skin.homeLocation == currentEnvironment.locationType)
            {
                spawnableObjects.Add(go);
            }
        }

        if (spawnableObjects.Count > 0)
        {
            spawnedObject = spawnableObjects[Random.Range(0, spawnableObjects.Count)];

            if (spawnedObject != null)
            {
                // The palette UV is fetched again on every reuse.
                spawnedObject.skin.paletteUv = spawnedObject.skin.GetPaletteUV();
                spawnedObject.Create(position, Quaternion.identity);
            }

            return spawnedObject;
        }

        return null;
    }

    /// <summary>
    /// Returns an inactive piece without activating it; SpawnChunk calls Create itself with the
    /// rotation it needs.
    /// </summary>
    private RoadPiece GetRandomRoadPiece(RoadType type, Vector3 position)
    {
        if (!currentEnvironment)
            return null;

        var pool = defaultRoadPiecePool;
        if (type == RoadType.Special)
        {
            pool = specialRoadPiecePool;
        }
        return (RoadPiece) GetPooledObject(pool.Cast<GameEntity>().ToList(), true, position, false);
    }

    /// <summary>
    /// Returns a random inactive chunk of the requested kind, already created, which registers it
    /// in worldChunks.
    /// </summary>
    private WorldChunk GetRandomChunk(ChunkType type, Vector3 position)
    {
        if (!currentEnvironment)
            return null;

        var pool = baseChunkPool;
        if (type == ChunkType.Cross)
        {
            pool = crossChunkPool;
        }
        return (WorldChunk) GetPooledObject(pool.Cast<GameEntity>().ToList(), true, position);
    }

    private ParkingSpot GetIllegalParkingSpot(Vector3 position)
    {
        return (ParkingSpot) GetPooledObject(illegalParkingSpotPool.Cast<GameEntity>().ToList(), false, position, false);

    }

    /// <summary>
    /// Takes the first inactive spot in pool order and activates it.
    /// </summary>
    private ParkingSpot GetParkingSpot(Vector3 position)
    {
        return (ParkingSpot)GetPooledObject(parkingSpotPool.Cast<GameEntity>().ToList(), false, position);

    }

    /// <summary>
    /// Shared lookup: returns an inactive entity moved to position, or null when the pool is null,
    /// empty or fully in use. Create runs only when activate is set.
    /// </summary>
    private GameEntity GetPooledObject(List<GameEntity> pool, bool random, Vector3 position, bool activate = true)
    {
        GameEntity spawnObject = null;

        if (pool == null || pool.Count == 0)
            return null;

        // Random mode picks evenly among free entries and skips nulls.
        if (random)
        {
            var spawnableObjects = new List<GameEntity>();

            foreach (var go in pool)
            {
                if (go == null || go.gameObject.activeSelf)
                    continue;
                spawnableObjects.Add(go);
            }
            if (spawnableObjects.Count > 0)
                spawnObject = spawnableObjects[Random.Range(0, spawnableObjects.Count)];
        }
        else
        {
            // Ordered mode takes the first free entry.
            foreach (var go in pool)
            {
                if (!go.gameObject.activeSelf) //GameObject is dead, we can use this :)
                {
                    spawnObject = go;
                    break;
                }
            }
        }

        if (spawnObject != null)
        {
            spawnObject.transform.position = position;
            if (activate) spawnObject.Create();
        }

        return spawnObject;
    }

    public void Batch()
    {
        BatchChildren(gameObject);
    }

    /// <summary>
    /// Static-batches every static mesh under parent, including inactive children, except objects
    /// tagged Animated, with parent as the batch root.
    /// </summary>
    public void BatchChildren(GameObject parent)
    {
        List<GameObject> allKids = new List<GameObject>();
        MeshRenderer[] allRenderers = parent.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer mr in allRenderers)
        {
            if(mr.gameObject.isStatic && mr.gameObject.tag != "Animated")
            {
                allKids.Add(mr.gameObject);
            }
            else
            {
                continue;
            }
        }

        // Combine works on the objects' current state, so it is called again after backgrounds or
        // decorations change.
        StaticBatchingUtility.Combine(allKids.ToArray(), parent);
    }
}
