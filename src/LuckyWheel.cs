/*
 * Runs the car prize screen. Two coroutines keep feeding UI cars into a left lane and a right
 * lane, the player stops them to pick a car near the middle, and a coroutine parks that car, zooms
 * it out of the mask and fills the prize popup. TakePrize then saves the car, either as a new
 * entry or as one more copy, and goes on to a restarted game or the main menu. The active flag is
 * shared by these steps: it blocks a second StartWheel and drives the engine loop fade in Update.
 * Opening the screen clears the saved stars and starts the car wheel at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckyWheel : MenuScreen
{
    /// <summary>
    /// Holds the name of the car taken by the last TakePrize, and is GUMBALL before any prize is
    /// taken.
    /// </summary>
    public static string lastCar = "GUMBALL";

    public enum Type { Cars, Powerups }

    [Header("Lucky Wheel")]
    public Type type;

    public Text screenTitle;

    [Header("Cars")]
    public RectTransform carHolder;
    public RectTransform carWheelHolder;
    public RectTransform powerupWheelHolder;
    public GameObject spinUIHolder;
    public GameObject doneUIHolder;

    public UIVehicle carTemplate;

    [Header("Popups")]
    public Text topNameText;
    public Text topLocationText;
    public Text bottomEarningsText;
    public Text bottomSpeedText;
    public Text bottomRarityText;

    public Image topImage;
    public Image bottomImage;
    public Sprite newCarSprite;
    public Sprite upgradeCarSprite;

    public Button spinAgainButton;

    [Header("Animation")]
    public GameSound carSounds;
    public Image darkFade;
    public AnimationCurve carZoomCurve;

    //Cars
    bool playerHasCar = false;

    internal List<UIVehicle> cars = new List<UIVehicle>();

    /// <summary>
    /// Turns a skin's vehicleLength into UI units for lane spacing, so a length of 2 spans 90.
    /// </summary>
    internal float carSize = 45f;
    internal float carSpeed = 400f;
    /// <summary>
    /// Reset to 1 by StartWheel and eased down to carSpeedSlowMult while the prize car zooms.
    /// </summary>
    internal float carSpeedMult = 1f;
    const float carSpeedSlowMult = 0.15f;

    /// <summary>
    /// True while cars are moving. It makes StartWheel ignore repeat calls and keeps the engine
    /// loop playing in Update.
    /// </summary>
    bool active;
    internal UIVehicle chosenCar;

    Coroutine leftCarSpawningCoroutine;
    Coroutine rightCarSpawningCoroutine;

    public override void Awake()
    {
        base.Awake();

        The.luckyWheel = this;
    }

    public override void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        base.Open(useAnimation, setPreviousMenu);

        spinAgainButton.gameObject.SetActive(false);
        carWheelHolder.gameObject.SetActive(false);
        powerupWheelHolder.gameObject.SetActive(false);

        playerHasCar = false;

        carTemplate.gameObject.SetActive(false);
        spinUIHolder.gameObject.SetActive(false);

        doneUIHolder.gameObject.SetActive(false);

        Var.stars = 0;
        Var.Save();

        StartWheel(Type.Cars);
    }

    void Update()
    {
        // Fades the engine loop in at twice the real frame time, so a fade from 0 to 1 takes half
        // a second even when time is paused. Once it is inactive it fades out at the same rate and
        // stops the clip when volume reaches zero.
        if (active)
        {
            if (!carSounds.source.isPlaying)
                carSounds.source.Play();

            if (carSounds.volume < 1)
                carSounds.volume += Time.unscaledDeltaTime * 2;
        }
        else
        {
            if (carSounds.source.isPlaying)
            {
                carSounds.volume -= Time.unscaledDeltaTime * 2;

                if (carSounds.volume <= 0)
                {
                    carSounds.source.Stop();
                }
            }
        }
    }

    public void TakePrize()
    {
        switch (type)
        {
            case Type.Cars:
                // playerHasCar is set while the popup is built, so this must run after
                // StopWheelCoroutine has finished. A car the player already owns only gets its
                // copy count raised.
                if (playerHasCar)
                {
                    foreach (SaveCar s in Var.unlockedCars)
                        if (chosenCar.skin.carName == s.carName)
                        {
                            s.carsOwned++;
                            playerHasCar = true;
                            break;
                        }
                }
                else
                {
                    Var.unlockedCars.Add(new SaveCar(chosenCar.skin.carName, 1));
                }

                lastCar = chosenCar.skin.carName;

                // Taking a car whose home is the current location halves that location's spawn
                // bonus, so 8 becomes 4.
                if (chosenCar.skin.homeLocation == The.world.currentEnvironment.locationType)
                    Var.currentLocationSpawnBonus /= 2;

                Garage.needsGarage = true;
                break;
            case Type.Powerups:
                GameLogic.powerUpGamesLeft = 3;
                break;
        }

        Var.Save();

        // After a game over the wheel closes and a new game starts. Otherwise the player goes back
        // to the main menu.
        if (GameLogic.gameState == GameState.GameOver)
        {
            Close(true);
            The.gameUI.RestartGame();
        }
        else
        {
            The.gameUI.OpenMainMenu();
        }
    }

    public void StartAgainAd()
    {
        // In the editor the ad is skipped, and the wheel restarts as if the reward had been
        // earned.
        if (Application.isEditor)
        {
            ResetWheelCallback(true);
        }
        else
        {
            SayKit.showRewarded("ad_rewarded_luckywheel", delegate (bool wasRewarded) {
                ResetWheelCallback(wasRewarded);
            });
        }
    }

    void ResetWheelCallback(bool wasRewarded)
    {
        // Without a reward the finished popup stays as it is.
        if (wasRewarded)
        {
            StartWheel(Type.Cars);
        }
    }

    public void StartWheel(Type targetType)
    {
        if (active)
        {
            return;
        }

        // Clears the last spin's cars, including the chosen car. That car is still in the list
        // even though it was moved outside the holder.
        DestroyAllCars();

        screenTitle.text = "GET A CAR";

        darkFade.gameObject.SetActive(false);
        carWheelHolder.gameObject.SetActive(false);
        powerupWheelHolder.gameObject.SetActive(false);

        doneUIHolder.gameObject.SetActive(false);
        spinUIHolder.SetActive(true);

        carSpeedMult = 1f;

        active = true;

        type = targetType;

        switch (type)
        {
            case Type.Cars:
                // Stops the previous spin's coroutines before starting the new ones, one for each
                // lane.
                StopCarSpawning();

                carWheelHolder.gameObject.SetActive(true);

                leftCarSpawningCoroutine = StartCoroutine(CarWheelSequence(ParkDirection.Left));
                rightCarSpawningCoroutine = StartCoroutine(CarWheelSequence(ParkDirection.Right));

                break;
            case Type.Powerups:
                powerupWheelHolder.gameObject.SetActive(true);
                break;
        }
    }

    public void StopWheel()
    {
        active = false;

        switch (type)
        {
            case Type.Cars:

                // Picks the car with the smallest |y| among cars still approaching: left lane
                // below y -200, right lane above y 200. When no car is in either zone the wheel
                // keeps spinning, and the next stop picks again.
                UIVehicle closestCar = null;
                float closestDist = Mathf.Infinity;

                foreach (UIVehicle vehicle in cars)
                {
                    Vector3 pos = vehicle.transform.localPosition;

                    float absY = Mathf.Abs(pos.y);

                    if (absY < closestDist)
                    {
                        if ((pos.x < 0f && pos.y < -200f) || (pos.x > 0f && pos.y > 200f))
                        {
                            closestCar = vehicle;
                            closestDist = absY;
                        }
                    }
                }

                chosenCar = closestCar;

                if (chosenCar == null)
                {
                    active = true;
                    break;
                }

                // Hiding spinUIHolder keeps the player from stopping again while the chosen car
                // drives on to park.
                StartCoroutine(StopWheelCoroutine());

                spinUIHolder.SetActive(false);
                break;
            case Type.Powerups:
                break;
        }

        The.gameUI.ClickFeedback();
    }

    IEnumerator StopWheelCoroutine()
    {
        // Waits one frame at a time until the chosen car enters the middle band: the left lane
        // above y -100, the right lane below y 100. Since StopWheel picks left cars below y -200,
        // a left car picked at y -250 travels at least 150 units before it parks.
        while (true)
        {
            Vector3 carPos = chosenCar.transform.localPosition;

            if ((carPos.x < 0f && carPos.y > -100f) || (carPos.x > 0f && carPos.y < 100f))
            {
                chosenCar.Park();

                Audio.PlayClip(The.resources.sounds.skid, 1f);

                break;
            }
            else
            {
                yield return null;
            }
        }

        Audio.PlayClip(The.resources.sounds.getCarPrize, 1f);

        yield return new WaitForSecondsRealtime(0.5f);

        chosenCar.transform.SetParent(transform); //Outside mask

        float t = 0f;
        Quaternion origRot = chosenCar.transform.localRotation;
        Vector3 origScale = chosenCar.transform.localScale;
        Vector3 origPos = chosenCar.transform.localPosition;
        // Only z is replaced, so the start pose is already at the target depth and the lerp moves
        // the car in x and y only.
        origPos.z = -650f;

        carSpeedMult = carSpeedSlowMult;

        Color darkColorTarget = new Color(0, 0, 0, 0.4f);
        darkFade.color = Color.clear;
        darkFade.gameObject.SetActive(true);

        // t grows by twice the real frame time, so the zoom lasts half a second whatever the time
        // scale. The curve's value drives the fade, pose, scale and slowdown together.
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime * 2;

            float et = carZoomCurve.Evaluate(t);

            darkFade.color = Color.Lerp(Color.clear, darkColorTarget, et);
            chosenCar.transform.rotation = Quaternion.Lerp(origRot, Quaternion.Euler(82f, 6.5f, -150f), et);
            chosenCar.transform.localPosition = Vector3.Lerp(origPos, new Vector3(0f, -1.4f, -650f), et);
            chosenCar.transform.localScale = Vector3.Lerp(origScale, Vector3.one * chosenCar.skin.uiScale, et);
            carSpeedMult = Mathf.Lerp(1f, carSpeedSlowMult, et);


            yield return null;
        }

        Audio.PlayClip(The.resources.sounds.rankUp, 1f);

        // Ownership is read again from the saved list, which TakePrize has not changed yet, so
        // carsOwned is the count before this prize.
        playerHasCar = false;

        int carsOwned = 1;

        foreach (SaveCar s in Var.unlockedCars)
            if (chosenCar.skin.carName == s.carName)
            {
                carsOwned = s.carsOwned;
                playerHasCar = true;
                break;
            }

        CarRarity rarity = chosenCar.skin.GetCarRarity();

        topImage.sprite = GameUI.GetCarRaritySprite(rarity);
        bottomImage.sprite = GameUI.GetCarRaritySprite(rarity);

        // A car the player already owns gets the UPGRADE title and a second, green figure after
        // its earnings.
        if (playerHasCar)
        {
            screenTitle.text = "UPGRADE";
            chosenCar.skin.carsOwned = carsOwned;
            bottomEarningsText.text = "EARNS: $" + chosenCar.skin.GetParkingBonus() + " <color=#006202>+$" + chosenCar.skin.GetParkingBonusIncrease() + "</color>";
        }
        else
        {
            screenTitle.text = "NEW CAR";
            chosenCar.skin.carsOwned = 1;
            bottomEarningsText.text = "EARNS: $" + chosenCar.skin.GetParkingBonus();
        }

        // The location line is hidden for cars without a home location, though its text is still
        // filled in below.
        topLocationText.gameObject.SetActive(chosenCar.skin.homeLocation != Location.None);

        topLocationText.text = GameLogic.SplitStringWithCapitalLetters(chosenCar.skin.homeLocation.ToString()) + " special";
        topNameText.text = chosenCar.skin.carName;

        bottomRarityText.text = rarity.ToString().ToUpper();

        // The shown speed is the skin speed times 5, so a speed of 3 reads SPEED: 15.
        bottomSpeedText.text = "SPEED: " + chosenCar.skin.speed * 5f;

        // The take and spin-again controls appear only once all of the popup text is filled in.
        doneUIHolder.SetActive(true);
        spinAgainButton.gameObject.SetActive(true);
    }

    void StopCarSpawning()
    {
        // The handles are null before the first spin, so each one is checked before it is stopped.
        if (leftCarSpawningCoroutine != null)
            StopCoroutine(leftCarSpawningCoroutine);

        if (rightCarSpawningCoroutine != null)
            StopCoroutine(rightCarSpawningCoroutine);
    }

    void DestroyAllCars()
    {
        foreach (UIVehicle vehicle in cars)
            Destroy(vehicle.gameObject);

        cars.Clear();
    }

    UIVehicle SpawnVehicle(Vector3 spawnPos, float rotation, VehicleSkin skin)
    {
        // The car is created at the holder's pose, then reparented with its scale and position
        // reset, so spawnPos and rotation are in the holder's local space.
        UIVehicle vehicle = Instantiate(carTemplate, carWheelHolder.position, carWheelHolder.rotation);
        vehicle.transform.SetParent(carWheelHolder);
        vehicle.transform.localScale = Vector3.one;
        vehicle.transform.localPosition = spawnPos;
        vehicle.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
        vehicle.rotation = rotation;
        vehicle.gameObject.SetActive(true);
        vehicle.speed = carSpeed;

        vehicle.GenerateSkin(skin);

        cars.Add(vehicle);
        return vehicle;
    }

    IEnumerator CarWheelSequence(ParkDirection dir)
    {
        bool canSpawn = true;
        UIVehicle lastVehicle = null;

        VehicleSkin randomSkin = null;

        while (true) //Main car loop
        {
            // Computed on every pass, so a resized holder also moves the spawn corners.
            Vector2 halfSize = carWheelHolder.sizeDelta * 0.5f;

            // A new skin is drawn on every pass, even while waiting. The car that spawns is the
            // last one drawn, and the gap is measured for that same skin.
            randomSkin = The.gameLogic.GetNextCar(The.gameLogic.playerCars, true);

            float lastLength = 0f;

            if (lastVehicle)
                lastLength = lastVehicle.skin.vehicleLength * carSize * 0.5f;

            // The gap is half of each car's length plus 32. Lengths 2 and 3 with carSize 45 give
            // 45 + 67.5 + 32 = 144.5 units.
            float vehGapLength = lastLength + randomSkin.vehicleLength * carSize * 0.5f + 32f; //+ vehicle gap

            if (!canSpawn)
            {
                if (lastVehicle != null)
                {
                    switch (dir)
                    {
                        case ParkDirection.Left:
                            // Left cars spawn at the bottom edge, so the lane is free once the
                            // last car is more than the gap above it. Right cars mirror this from
                            // the top edge.
                            if (lastVehicle.transform.localPosition.y > -halfSize.y + vehGapLength)
                                canSpawn = true;
                            break;
                        case ParkDirection.Right:
                            if (lastVehicle.transform.localPosition.y < halfSize.y - vehGapLength)
                                canSpawn = true;
                            break;
                    }
                }
                else
                {
                    // A destroyed last vehicle compares equal to null in Unity, so the lane counts
                    // as free.
                    canSpawn = true;
                }

                if (!canSpawn)
                {
                    yield return null;
                    continue;
                }
            }

            switch (dir)
            {
                case ParkDirection.Left:
                    lastVehicle = SpawnVehicle(new Vector3(-halfSize.x, -halfSize.y, 0f), 0f, randomSkin);
                    break;
                case ParkDirection.Right:
                    lastVehicle = SpawnVehicle(new Vector3(halfSize.x, halfSize.y, 0f), 180f, randomSkin);
                    break;
            }

            // Each spawn blocks the lane until a later frame finds the gap clear.
            canSpawn = false;

            yield return null;
        }
    }
}
