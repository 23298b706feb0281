using UnityEngine;

/// <summary>
/// The player's car. It drives along the road at Var.carSpeed while the run is on, and a tap sends it in to the kerb, where
/// the spot it reaches decides: a free normal spot parks it, anything else but a car busts it (a car crashes it through the
/// collision). A parked car stays behind and the next one comes: the car World chose for the next spot.
/// </summary>
public class Player : Vehicle
{
    /// <summary>
    /// Sideways speed while pulling in to the kerb.
    /// </summary>
    public float parkingSpeed = 6;

    /// <summary>
    /// A park within this share of Var.parkingSpaceBuffer from the spot's centre is perfect.
    /// </summary>
    const float perfectParkShare = 0.5f;
    const float parkingSpaceReductionPerPark = 0.05f;

    int nextCarIndex;
    bool pressStarted;
    float kerbX;

    public override void Awake()
    {
        addToList = false;
        autodestruct = false;
        base.Awake();

        The.player = this;
    }

    public override void Start()
    {
        NextCar();
    }

    void Update()
    {
        bool runIsOn = GameLogic.gameState == GameState.InGame || GameLogic.gameState == GameState.Won;
        if (!runIsOn || (state != State.Driving && state != State.Parking))
        {
            return;
        }

        Vector3 velocity;
        if (state == State.Driving)
        {
            speed = Var.carSpeed;
            velocity = Vector3.forward * speed;
            if (GameLogic.gameState == GameState.InGame && Tapped())
            {
                BeginParking();
            }
        }
        else
        {
            velocity = Vector3.right * Mathf.Sign(kerbX) * parkingSpeed;
        }

        skin.body.velocity = velocity;
        transform.position += velocity * Time.deltaTime;

        if (state == State.Parking && Mathf.Abs(transform.position.x) >= Mathf.Abs(kerbX))
        {
            transform.position = new Vector3(kerbX, transform.position.y, transform.position.z);
            ReachKerb();
        }
    }

    /// <summary>
    /// A car that hits the player's car crashes it, and that ends the run.
    /// </summary>
    public override void Crash(Vector3 push)
    {
        if (state == State.Crashed) return;

        base.Crash(push);
        The.gameLogic.GameOver(LoseType.Crash, GameOverType.Lose, true);
    }

    /// <summary>
    /// With Var.holdToDrift a tap counts when a press made during the run is released, else when it is pressed.
    /// </summary>
    bool Tapped()
    {
        if (!Var.holdToDrift)
        {
            return Input.GetMouseButtonDown(0);
        }

        if (Input.GetMouseButtonDown(0))
        {
            pressStarted = true;
        }
        if (!pressStarted || !Input.GetMouseButtonUp(0))
        {
            return false;
        }
        pressStarted = false;
        return true;
    }

    /// <summary>
    /// With Var.manualDirection the car turns to the tapped half of the screen, else to the side of the nearest free spot.
    /// </summary>
    void BeginParking()
    {
        bool left;
        if (Var.manualDirection)
        {
            left = Input.mousePosition.x < Screen.width / 2f;
        }
        else
        {
            ParkingSpot nearest = NearestSpot(0, Mathf.Infinity, true);
            left = !nearest || nearest.transform.position.x < 0;
        }

        kerbX = left ? -Var.roadWidth : Var.roadWidth;
        state = State.Parking;
        Audio.PlayClip(The.resources.sounds.skid, 1);
    }

    /// <summary>
    /// The spot nearest along the road within reach, on the side of the sign of side or on either side for 0; with
    /// freeOnly, not taken.
    /// </summary>
    ParkingSpot NearestSpot(float side, float reach, bool freeOnly)
    {
        ParkingSpot nearest = null;
        foreach (ParkingSpot spot in The.world.activeParkingSpots)
        {
            Vector3 position = spot.transform.position;
            float distance = Mathf.Abs(position.z - transform.position.z);
            if (distance <= reach && (side == 0 || Mathf.Sign(position.x) == Mathf.Sign(side)) && !(freeOnly && spot.parked))
            {
                nearest = spot;
                reach = distance;
            }
        }
        return nearest;
    }

    void ReachKerb()
    {
        ParkingSpot spot = NearestSpot(kerbX, Var.parkingSpotSize / 2, false);
        if (!spot || spot.type != ParkingSpot.Type.Normal || spot.parked)
        {
            state = State.Parked;
            The.gameLogic.GameOver(LoseType.IllegalPark, GameOverType.Lose, true);
            return;
        }

        Park(spot);
    }

    void Park(ParkingSpot spot)
    {
        spot.parked = true;

        int bonus = skin.GetParkingBonus();
        Var.AddScore(bonus);
        Var.AddSpeed(bonus * Var.speedIncreasePerPoint);
        Var.ReduceParkingSpace(parkingSpaceReductionPerPark);

        if (Mathf.Abs(spot.transform.position.z - transform.position.z) <= Var.parkingSpaceBuffer * perfectParkShare)
        {
            Var.GetPerfectScore();
            Audio.PlayClip(The.resources.sounds.parkPerfect, 1);
        }
        else
        {
            Var.ResetStreak();
        }

        if (!Var.tutorialComplete)
        {
            if (spot.transform.position.x < 0)
            {
                The.gameLogic.tutorialParkedLeft = true;
            }
            else
            {
                The.gameLogic.tutorialParkedRight = true;
            }
            The.gameLogic.tutorialParkingSpotSpawned = false;

            if (The.gameLogic.tutorialParkedLeft && The.gameLogic.tutorialParkedRight)
            {
                Var.tutorialComplete = true;
                Var.Save();
            }
        }

        // The parked car stays at the kerb until the camera has left it behind.
        skin.body.velocity = Vector3.zero;
        skin.transform.SetParent(null);
        skin.gameObject.AddComponent<GeneratedObject>();
        skin = null;

        NextCar();
    }

    /// <summary>
    /// The next car of World.playerCars; before World has chosen one, an owned car that the next spot will be for.
    /// </summary>
    void NextCar()
    {
        VehicleSkin next;
        if (nextCarIndex < The.world.playerCars.Count)
        {
            next = The.world.playerCars[nextCarIndex++];
        }
        else
        {
            next = The.gameLogic.GetNextCar(Var.unlockedCars.ToArray());
            The.world.randomSkin = next;
        }

        transform.position = new Vector3(0, transform.position.y, transform.position.z);
        GenerateSkin(next);
        state = State.Driving;
    }
}
