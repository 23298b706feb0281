/*
 * Holds the game's global state as static fields. These cover run values such as score, speed and
 * parking space, progress such as level, stars and owned cars, and control settings. They also
 * expose tuning values read from the remote game config, clamped to fixed ranges. Score, speed and
 * parking-space changes are ignored outside the InGame state. Progress is saved as JSON in a file
 * under the persistent data path and loaded back, with saved cars matched by name against
 * The.gameLogic.cars, so that list must be filled before Load, ClearSave or GetCar runs.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;

public class Var
{
	public static float scoreToNextLevel;
	public static bool adsEnabled;

	public static bool tutorialComplete = false;

	public static float score = 0;
	public static float perfectStreak = 0;
	public static int bestScore = 0;
	public static int currentLevel = 1;

	public static int stars = 0;
	public static int luckyWheelCost = 3;

	public static bool firstRunInSession = true;
	public static bool initAnalytics = true;

	public static float roadWidth = 1.75f;

	public static int currentReviveCount = 0;

	public static float parkingSpotSize = 3.1f;

	public static bool needsRateUs = false;

	public static bool holdToDrift = true;
	public static bool manualDirection = false;


	public static float policeOffset = 0;

	//Car Stats

	public static float carSpeed = 4;
	public static float parkingSpaceBuffer = 5;
	public static int newCarSpawnWeightBonus = 10000;

	public static float defaultCarSpeed = 10;
	public static float maxCarSpeed = 17;

	public static float defaultParkingSpaceBuffer = 1;


	public static int locationSpawnBonus = 2000;
	/// <summary>
	/// Starts equal to locationSpawnBonus; Load restores it from the save and ClearSave resets it.
	/// </summary>
	public static int currentLocationSpawnBonus = locationSpawnBonus;


	public static float GetPointsToBeatLevel(int currentLevel)
	{
		// The goal grows by 50 per level: level 1 needs 250 and level 5 needs 450.
		return (250 + (50 * (currentLevel - 1)));
	}

	public static void GetPerfectScore()
	{
		perfectStreak += 1;
	}

	public static void ResetStreak()
	{
		perfectStreak = 0;
	}


	public static void ReduceMaxParkingSpotCount(int amount)
	{
	}

	public static void AddScore(int amount)
	{
		if (GameLogic.gameState != GameState.InGame) { return; }
		score += amount;
		// During auto play, score is added without refreshing the score display.
		if (!GameLogic.autoPlay) { The.gameUI.UpdateScore(); }
	}

	public static int GetParkingBonus(float baseVal, float level)
	{
		// Each level above 1 adds 30% of the base, truncated: a base of 10 at level 3 gives
		// (int)(10 × 1.6) = 16.
		return (int)(baseVal * (1 + 0.3f * (level - 1)));
	}

	public static void AddSpeed(float amount)
	{
		if (GameLogic.gameState != GameState.InGame) { return; }
		carSpeed += amount;
		// For example, speed 16.5 plus 1 gives 17.5, which is capped to 17.
		carSpeed = Mathf.Min(maxCarSpeed, carSpeed);
	}

	public static void ReduceParkingSpace(float amount)
	{


		if (GameLogic.gameState != GameState.InGame) { return; }
		parkingSpaceBuffer -= amount;
		// The buffer never drops below 0.5.
		parkingSpaceBuffer = Mathf.Max(0.5f, parkingSpaceBuffer);
	}

	public static float maxSpeedIncrease {
		get { return Mathf.Clamp(SayKit.gameConfig.maxSpeedIncrease, 0, 10); }
	}
	public static float speedIncreasePerPoint {
		get { return Mathf.Clamp(SayKit.gameConfig.speedIncreasePerPoint, 0, 0.1f); }
	}

	public static float locationCarMultiplier {
		get { return Mathf.Clamp(SayKit.gameConfig.locationCarMultiplier, 1, 5); }
	}
	public static float reviveTreshold {
		get { return Mathf.Clamp(SayKit.gameConfig.reviveTreshold, 0.1f, 1); }
	}
	public static float revivePointsTreshold {
		get { return Mathf.Clamp(SayKit.gameConfig.revivePointsTreshold, 0, 500); }
	}
	public static int reviveAmount {
		get { return Mathf.Clamp(SayKit.gameConfig.reviveAmount, 1, 5); }
	}
	public static int rateLevel {
		get { return Mathf.Clamp(SayKit.gameConfig.rateLevel, 1, 20); }
	}

	public static int levelsInEnvironment {
		get { return Mathf.Clamp(SayKit.gameConfig.levelsInEnvironment, 1, 5); }
	}

	/// <summary>
	/// Each config value is clamped, so for example a remote value of 0 stars needed becomes 1.
	/// </summary>
	public static int luckyWheelStarsNeeded {
		get { return Mathf.Clamp(SayKit.gameConfig.luckyWheelStarsNeeded, 1, 10); }
	}

	public static string iOSLeaderboard = "ixritra.driveandpark.level";
	public static string androidLeaderboard = string.Empty;

	/// <summary>
	/// Fractions of the level goal at which the three end-screen stars are earned, read in order by
	/// GameOver.
	/// </summary>
	public static readonly float[] starPercentages = { 0.5f, 0.8f, 1f };


	public static string dataPathString = "/GameSave.dat";


	public static void Save()
	{
		FileStream file = File.Create(Application.persistentDataPath + dataPathString);
		GameData data = new GameData();

		data.tutorialComplete = tutorialComplete;
		data.stars = stars;
		data.currentLevel = currentLevel;
		data.bestScore = bestScore;
		data.currentLocationSpawnBonus = currentLocationSpawnBonus;
		// Owned cars are stored as name and count pairs.
		data.SavedCars = unlockedCars.ToArray();

		StreamWriter writer = new StreamWriter(file);
		writer.Write(JsonUtility.ToJson(data));
		writer.Close();
	}

	public static void Load()
	{
		if (File.Exists(Application.persistentDataPath + dataPathString))
		{
			FileStream file = File.Open(Application.persistentDataPath + dataPathString, FileMode.Open);
			StreamReader reader = new StreamReader(file);
			GameData data = JsonUtility.FromJson<GameData>(reader.ReadToEnd());
			reader.Close();

			tutorialComplete = data.tutorialComplete;
			stars = data.stars;
			bestScore = data.bestScore;
			currentLevel = data.currentLevel;
			currentLocationSpawnBonus = data.currentLocationSpawnBonus;

			unlockedCars = new List<SaveCar>();
			// Saved cars whose names match no car are dropped. Matching cars get their owned count
			// copied onto the car asset before being added.
			foreach (SaveCar savedCar in data.SavedCars)
			{
				foreach (VehicleSkin car in The.gameLogic.cars)
				{
					if (car.carName == savedCar.carName)
					{
						car.carsOwned = savedCar.carsOwned;
						unlockedCars.Add(new SaveCar(car.carName, car.carsOwned));
						break;
					}
				}
			}
		}
		else
		{
			// With no save file, the owned list becomes the starting cars, one of each.
			ResetCarsList();
		}
	}

	public static void ClearSave()
	{
		// Overwrites the file with a default GameData first, then resets the statics and saves
		// again so the file matches them.
		using (Stream file = File.Open(Application.persistentDataPath + dataPathString, FileMode.Create))
		using (StreamWriter writer = new StreamWriter(file))
		{
			GameData data = new GameData();
			writer.Write(JsonUtility.ToJson(data));
		}

		tutorialComplete = false;
		currentLevel = 1;
		stars = 0;
		bestScore = 0;
		currentLocationSpawnBonus = locationSpawnBonus;

		ResetCarsList();
		Save();
	}
	public static void ResetCarsList()
	{
		unlockedCars = new List<SaveCar>();

		foreach (VehicleSkin v in The.gameLogic.startingCars)
		{
			unlockedCars.Add(new SaveCar(v.carName, 1));
		}
	}

	public static List<SaveCar> unlockedCars;
	public static string privacyPolicyLink = "https://legal.samplepublisher.example/privacypolicy";
	public static string instagramWebLink = "http://www.instagram.com/samplepublisher/";
	public static string instagramAppLink = "instagram://user?username=samplepublisher";
	public static string facebookWebLink = "http://www.facebook.com/samplepublishergames/";
	public static string facebookAppLink = "fb://page/000000000000000";
	public static string facebookAppLinkAndroid = "fb://page/000000000000000";
	public static string facebookAppLinkiOS = "fb://profile/000000000000000";
	public static string twitterWebLink = "http://twitter.com/samplepublishergames";
	public static string twitterAppLink = "twitter://user?user_id=0000000000";

	public static VehicleSkin GetCar(string carName)
	{
		foreach (VehicleSkin v in The.gameLogic.cars)
		{
			if (v.carName == carName)
				return v;
		}
		return null;
	}
	public static VehicleSkin GetCar(SaveCar saveCar)
	{
		foreach (VehicleSkin v in The.gameLogic.cars)
		{
			if (v.carName == saveCar.carName)
			{
				// Unlike the string overload, this one also copies the saved owned count onto the
				// returned car. Both return null for an unknown name.
				v.carsOwned = saveCar.carsOwned;
				return v;
			}
		}
		return null;
	}
}

[Serializable]
public class SaveCar
{
	public string carName;
	public int carsOwned;

	public SaveCar(string carName, int carsOwned)
	{
		this.carName = carName;
		this.carsOwned = carsOwned;
	}
}

[Serializable]
public class GameData
{
	public bool tutorialComplete;
	public int stars;
	public int bestScore;
	public SaveCar[] SavedCars;
	/// <summary>
	/// These defaults match a fresh game: level 1 and the base location spawn bonus.
	/// </summary>
	public int currentLocationSpawnBonus = Var.locationSpawnBonus;
	public int currentLevel = 1;
}
