/*
 * Runs the end-of-run screen, which has two views chosen from the game state: a revive offer and
 * the final game-over view. DoGameOver decides win or loss by comparing the score with the level
 * goal. It sets the level and goal texts, counts down an active power-up, empties the stars and
 * starts a coroutine that animates the score bar, the dollar counter and the star awards. In the
 * GameOver state, each star flies to the lucky wheel button and calls AddStar when it arrives. The
 * buttons shown at the end depend on whether enough stars are banked for the wheel.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Rennotra.UI;


public class GameOver : MenuScreen
{
	public FillBar scoreBar;
	public Text scoreNumberText;

	public Text levelText;

	public GameObject levelCompleteObj;
	public LocalizedText goalTextComplete;
	public Text goalText;
	public Text dayText;

	public GameObject continueButton;

	public GameObject noThanksWinCarButton;

	public GameObject scoreInfoText;

	public GameObject[] stars;

	public GameObject levelCompleteCheck;

	public AudioSource counterAudioSource;

	public LuckyWheelButton luckyWheelButton;

	public Button reviveAdBtn;
	public Button reviveNoThanksBtn;

	public GameObject reviveHeader;
	public GameObject gameOverHeader;
	public GameObject reviveButtons;
	public GameObject gameOverButtons;

	public Sprite starEmpty;
	public Sprite starFull;

	private bool buttonsPressed;


	public override void Awake()
	{
		base.Awake();
		The.gameOver = this;
	}

	public override void Start()
	{
		base.Start();
		luckyWheelButton.Refresh();
	}

	public void DoGameOver()
	{
		LuckyWheel.lastCar = string.Empty;
		scoreBar.SetValue(0);
		Refresh();
		// A score equal to the goal counts as a win.
		if (Var.score >= Var.scoreToNextLevel)
		{
			GameLogic.gameOverType = GameOverType.Win;
			levelCompleteObj.SetActive(true);
			dayText.text = "LEVEL " + (Var.currentLevel + 1);

		}
		else
		{
			GameLogic.gameOverType = GameOverType.Lose;
			levelCompleteObj.SetActive(false);
			dayText.text = "LEVEL " + (Var.currentLevel);

		}

		continueButton.SetActive(false);
		noThanksWinCarButton.SetActive(false);

		levelText.text = The.world.currentEnvironment.levelName.ToUpper();

		string[] args = { Var.GetPointsToBeatLevel(Var.currentLevel).ToString() };

		goalTextComplete.SetText("GOAL", args);

		goalText.text = "EARN $" + args[0];
		dayText.text = "LEVEL " + Var.currentLevel;

		// An active power-up lasts a set number of finished games and is cleared once the counter
		// reaches 0.
		if (GameLogic.activePowerup != PowerUp.None)
		{
			GameLogic.powerUpGamesLeft--;
			if (GameLogic.powerUpGamesLeft <= 0)
			{
				GameLogic.activePowerup = PowerUp.None;
			}
		}

		foreach (GameObject g in stars)
		{
			g.SetActive(false);
			g.transform.parent.GetComponent<Image>().sprite = starEmpty;

		}
		StartCoroutine(GameOverCoroutine());//this is where we count up the score and whatnot
	}

	public void ReviveBtn()
	{
		// buttonsPressed blocks double taps. A rewarded Continue or CancelRevive sets it, and
		// nothing in this class resets it.
		if (buttonsPressed) { return; }
		// In the editor the ad is skipped and the revive is granted at once.
		if (Application.isEditor)
		{
			Continue(true);
		}
		else
		{
			SayKit.showRewarded("ad_rewarded_continue", delegate (bool wasRewarded)
			{ Continue(wasRewarded); }
			);
		}


	}

	public void Continue(bool wasRewarded)
	{
		if (wasRewarded)
		{
			buttonsPressed = true;
			Close(true);
			The.gameLogic.Revive();
		}
		else
		{
			// Without a reward the run ends as a loss, passing true as the last argument, where
			// CancelRevive passes false.
			The.gameLogic.GameOver(GameLogic.loseType, GameOverType.Lose, true);
		}
	}


	public void CancelRevive()
	{
		if (buttonsPressed) { return; }

		buttonsPressed = true;
		The.gameLogic.shouldShowGameOverInterstitial = true;
		The.gameLogic.GameOver(GameLogic.loseType, GameLogic.gameOverType, false);

	}


	IEnumerator GameOverCoroutine() //count up score, stars and score bar before continue button can be pressed
	{
		scoreNumberText.text = "$" + 0;
		yield return new WaitForSecondsRealtime(0.3f);
		float barPos = 0;
		// For example, a score of 150 against a goal of 300 gives 0.5, so the bar stops half full.
		float completionPercent = Var.score / Var.scoreToNextLevel;
		int oldScoreNumber = 0;
		int scoreNumber = 0;

		int starsReceived = 0;
		Audio.PlayClip(The.resources.sounds.counterFill);

		while (barPos < 1)
		{

			scoreBar.SetValue(Mathf.Lerp(0, completionPercent, barPos));

			scoreNumber = Mathf.CeilToInt(Var.score * barPos);
			if (oldScoreNumber != scoreNumber)
			{
				if (!counterAudioSource.isPlaying || counterAudioSource.time > 0.04f)
				{
					counterAudioSource.Play();
				}
				oldScoreNumber = scoreNumber;
			}

			scoreNumberText.text = "$" + scoreNumber;

			// At 0.8 per second the count-up takes about 1.25 seconds, whatever the score.
			barPos += Time.deltaTime * 0.8f;

			for (int i = 0; i < stars.Length; i++)
			{

				// Stars are awarded strictly in order; the check on starsReceived prevents
				// skipping a star.
				if (completionPercent * barPos >= Var.starPercentages[i] && i == starsReceived && !stars[i].activeSelf)
				{
					stars[i].SetActive(true);
					starsReceived++;

					// Star sounds, full sprites and the flight to the wheel happen only in the
					// GameOver state; in the revive view the star object is just switched on.
					if (GameLogic.gameState == GameState.GameOver)
					{
						GameSound starSound = Audio.PlayClip(The.resources.sounds.getStar);
						if (starSound)
						{
							// Pitch rises by 0.15 per star: 1.15, 1.3 and 1.45.
							starSound.source.pitch = 1 + (starsReceived * 0.15f);
						}

						stars[i].transform.parent.GetComponent<Image>().sprite = starFull;
						StartCoroutine(The.gameUI.FlyToTarget(luckyWheelButton.getStarTarget(), stars[i].transform, Var.parkingSpotSize, AddStar));
					}


				}
			}
			yield return null;
		}
		scoreNumberText.text = "$" + Mathf.Ceil(Var.score);

		yield return new WaitForSeconds(1);

		// Continue shows only while the wheel still needs stars. Otherwise the no-thanks button
		// appears four seconds later.
		continueButton.SetActive(Var.stars < Var.luckyWheelStarsNeeded);

		if (Var.stars >= Var.luckyWheelStarsNeeded)
		{
			yield return new WaitForSeconds(4);
			noThanksWinCarButton.SetActive(true);
		}


		yield return null;
	}

	public void AddStar()
	{
	    Var.stars++;
	    luckyWheelButton.Refresh();
	    // Using equality plays the sound once, on the star that reaches the threshold.
	    if (Var.stars == Var.luckyWheelStarsNeeded)
	    {
	        Audio.PlayClip(The.resources.sounds.parkPerfect);
	    }
	}

	public void Refresh()
	{
		// Any state other than GameOver shows the revive header and buttons.
		if (GameLogic.gameState == GameState.GameOver)
		{
			gameOverHeader.SetActive(true);
			gameOverButtons.SetActive(true);
			reviveButtons.SetActive(false);
			reviveHeader.SetActive(false);
		}
		else
		{
			gameOverHeader.SetActive(false);
			gameOverButtons.SetActive(false);
			reviveButtons.SetActive(true);
			reviveHeader.SetActive(true);
		}
	}
}
