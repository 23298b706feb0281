using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's start and the rules of a run. The save and the settings load once a session; each scene load sets the run up
/// again, and Reset starts a new scene.
/// </summary>
public class GameLogic : MonoBehaviour
{
    public static GameState gameState = GameState.MainMenu;
    public static bool autoPlay;
    public static LoseType loseType;
    public static GameOverType gameOverType;
    public static PowerUp activePowerup = PowerUp.None;
    public static int powerUpGamesLeft;

    [Header("Cars")]
    public VehicleSkin[] cars;
    public VehicleSkin[] startingCars;

    /// <summary>
    /// The cars the lucky wheel draws from: all of them.
    /// </summary>
    [HideInInspector]
    public VehicleSkin[] playerCars;

    [Header("Rarity thresholds, by spawn weight")]
    public int rareCarSpawnWeight = 700;
    public int epicCarSpawnWeight = 400;
    public int legendaryCarSpawnWeight = 200;

    internal bool tutorialParkedLeft;
    internal bool tutorialParkedRight;
    internal bool tutorialParkingSpotSpawned;
    internal bool shouldShowGameOverInterstitial;

    void Awake()
    {
        The.gameLogic = this;
        playerCars = cars;

        if (Var.firstRunInSession)
        {
            Var.firstRunInSession = false;
            Var.Load();
            Rennotra.Prefs.LoadGameSettings();
            Var.adsEnabled = !Store.IsOwned(OptionsMenu.noAdsProduct);
        }
    }

    void Start()
    {
        Var.score = 0;
        Var.currentReviveCount = 0;
        Var.scoreToNextLevel = Var.GetPointsToBeatLevel(Var.currentLevel);
        Var.carSpeed = Var.defaultCarSpeed;
        Var.maxCarSpeed = Var.defaultCarSpeed + Var.maxSpeedIncrease;
        Var.parkingSpaceBuffer = Var.defaultParkingSpaceBuffer;
        Var.ResetStreak();

        The.revive.Setup();
        The.gameUI.OpenMainMenu();
    }

    /// <summary>
    /// A tap on the main menu starts the run; reaching the goal wins the level.
    /// </summary>
    void Update()
    {
        if (gameState == GameState.MainMenu && Input.GetMouseButtonUp(0) && The.gameUI.mainMenu.activeSelf && !DebugMenu.menuEnabled)
        {
            gameState = GameState.InGame;
            The.gameUI.OpenGameUI();
        }
        else if (gameState == GameState.InGame && Var.score >= Var.scoreToNextLevel)
        {
            gameState = GameState.Won;
            StartCoroutine(WinSequence());
        }
    }

    IEnumerator WinSequence()
    {
        yield return new WaitForSeconds(1);

        GameOver(LoseType.None, GameOverType.Win, false);
    }

    public void Reset(GameState state)
    {
        gameState = state;
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Ends the run that is on (InGame, or Won for the win). With allowRevive, a loss that still has a revive opens the Revive
    /// screen instead; a loss while that screen asks ends the run.
    /// </summary>
    public void GameOver(LoseType lose, GameOverType type, bool allowRevive)
    {
        if (gameState != GameState.InGame && gameState != GameState.Won)
        {
            return;
        }

        loseType = lose;
        gameOverType = type;

        if (allowRevive && type == GameOverType.Lose && CanRevive())
        {
            Var.currentReviveCount++;
            gameState = GameState.Revive;
            The.revive.Open();
            return;
        }

        gameState = GameState.GameOver;
        The.gameOver.Open();
        The.gameOver.DoGameOver();

        if (gameOverType == GameOverType.Win)
        {
            Var.currentLevel++;
        }
        Var.bestScore = Mathf.Max(Var.bestScore, (int)Var.score);
        Var.Save();
    }

    bool CanRevive()
    {
        return Var.currentReviveCount < Var.reviveAmount && !The.revive.gameObject.activeSelf &&
            Var.score >= Var.revivePointsTreshold && Var.score >= Var.reviveTreshold * Var.scoreToNextLevel;
    }

    /// <summary>
    /// The run goes on where it stopped, with the car back on the road.
    /// </summary>
    public void Revive()
    {
        gameState = GameState.InGame;

        The.player.Recover();
        The.player.state = Vehicle.State.Driving;
        Vector3 position = The.player.transform.position;
        The.player.transform.position = new Vector3(0, position.y, position.z);
    }

    /// <summary>
    /// A weighted random choice among the owned cars, by spawn weight.
    /// </summary>
    public VehicleSkin GetNextCar(SaveCar[] ownedCars)
    {
        List<VehicleSkin> owned = new List<VehicleSkin>();
        foreach (SaveCar car in ownedCars)
        {
            VehicleSkin skin = Var.GetCar(car);
            if (skin)
            {
                owned.Add(skin);
            }
        }
        return GetNextCar(owned.ToArray());
    }

    /// <summary>
    /// A weighted random choice by spawn weight. For the lucky wheel, a car the player does not own gains
    /// Var.newCarSpawnWeightBonus and a car at home in the current environment Var.currentLocationSpawnBonus.
    /// </summary>
    public VehicleSkin GetNextCar(VehicleSkin[] candidates, bool luckyWheel = false)
    {
        int[] weights = new int[candidates.Length];
        int totalWeight = 0;

        for (int i = 0; i < candidates.Length; i++)
        {
            VehicleSkin car = candidates[i];
            weights[i] = car.spawnWeight;
            if (luckyWheel)
            {
                if (!Var.unlockedCars.Exists(saved => saved.carName == car.carName))
                {
                    weights[i] += Var.newCarSpawnWeightBonus;
                }
                if (car.homeLocation == The.world.currentEnvironment.locationType)
                {
                    weights[i] += Var.currentLocationSpawnBonus;
                }
            }
            totalWeight += weights[i];
        }

        int selected = Random.Range(0, totalWeight);
        for (int i = 0; i < candidates.Length; i++)
        {
            selected -= weights[i];
            if (selected < 0)
            {
                return candidates[i];
            }
        }
        return null;
    }

    public static void SetLayerRecursively(GameObject target, int layer)
    {
        target.layer = layer;
        foreach (Transform child in target.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    /// <summary>
    /// "NewYork" gives "New York".
    /// </summary>
    public static string SplitStringWithCapitalLetters(string text)
    {
        return Regex.Replace(text, "(?<=[a-z])(?=[A-Z])", " ");
    }
}
