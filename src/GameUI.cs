using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu and the in-game score, and the ways from the main menu to the other screens.
/// </summary>
public class GameUI : MonoBehaviour
{
    [Header("Main menu")]
    public GameObject mainMenu;
    public Text levelText;
    public LuckyWheelButton luckyWheelButton;

    [Header("In game")]
    public GameObject inGameUI;
    public Text scoreText;
    public Text goalText;

    [Header("Sprites")]
    public Sprite watchAdSprite;
    public Sprite starActiveSprite;
    public Sprite starInactiveLuckyWheelSprite;
    /// <summary>
    /// One per CarRarity, in the enum's order.
    /// </summary>
    public Sprite[] raritySprites;

    void Awake()
    {
        The.gameUI = this;
    }

    public void RefreshMainMenu()
    {
        levelText.text = "LEVEL " + Var.currentLevel;
        luckyWheelButton.Refresh();
    }

    /// <summary>
    /// After a lucky wheel prize the garage opens instead, on the car won.
    /// </summary>
    public void OpenMainMenu()
    {
        if (Garage.needsGarage)
        {
            Garage.needsGarage = false;
            OpenGarage();
            return;
        }

        if (MenuScreen.openScreen)
        {
            MenuScreen.openScreen.Close(false);
        }
        inGameUI.SetActive(false);
        mainMenu.SetActive(true);
        RefreshMainMenu();
    }

    /// <summary>
    /// The run has started: the score replaces the main menu.
    /// </summary>
    public void OpenGameUI()
    {
        mainMenu.SetActive(false);
        inGameUI.SetActive(true);
        goalText.text = "GOAL $" + Var.scoreToNextLevel;
        UpdateScore();
    }

    /// <summary>
    /// Opened first, so that Setup can start the highlight of a won car.
    /// </summary>
    public void OpenGarage()
    {
        The.garage.Open();
        The.garage.Setup();
    }

    public void OpenOptions()
    {
        The.optionsMenu.Open();
    }

    public void OpenLuckyWheel()
    {
        The.luckyWheel.Open();
    }

    public void RestartGame()
    {
        Var.Save();
        The.gameLogic.Reset(GameState.MainMenu);
    }

    public void ClickFeedback()
    {
        Audio.PlayClip(The.resources.sounds.click, 1);
        Vibration.Vibrate();
    }

    public void UpdateScore()
    {
        scoreText.text = "$" + Var.score;
    }

    /// <summary>
    /// A copy of origin flies to target, taking 1 / speed seconds of real time; onArrive runs when it lands.
    /// </summary>
    public IEnumerator FlyToTarget(Transform target, Transform origin, float speed, Action onArrive)
    {
        Transform flyer = Instantiate(origin, origin.position, origin.rotation, transform);
        Vector3 start = origin.position;
        float t = 0;

        while (t < 1)
        {
            t += Time.unscaledDeltaTime * speed;
            flyer.position = Vector3.Lerp(start, target.position, t);
            yield return null;
        }

        Destroy(flyer.gameObject);
        onArrive();
    }

    public static Sprite GetCarRaritySprite(CarRarity rarity)
    {
        return The.gameUI.raritySprites[(int)rarity];
    }
}
