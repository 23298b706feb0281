/*
 * Debug overlay that pauses the game while it is shown. It lets a tester flip the drift and
 * direction control settings, add stars, skip a level or wipe the save. Skipping a level and
 * wiping the save both reset the game to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMenu : MonoBehaviour
{
	public static bool menuEnabled;

	public GameObject menu;

	public Text controlTypeText;
	public Text directionText;

	void Awake()
	{
		Disable();
	}

	public void Enable()
	{
		menuEnabled = true;
		menu.SetActive(true);

		Refresh();
		// A timeScale of 0 freezes time-based gameplay while the menu is open, and Disable sets it
		// back to 1.
		Time.timeScale = 0;
	}

	public void Disable()
	{
		menuEnabled = false;
		menu.SetActive(false);
		Time.timeScale = 1;
	}

	public void ToggleControl()
	{
		Var.holdToDrift = !Var.holdToDrift;
		Refresh();
	}

	public void ToggleDirection()
	{
		Var.manualDirection = !Var.manualDirection;
		Refresh();
	}

	public void GiveStars()
	{
		Var.stars += 10;
		The.gameUI.RefreshMainMenu();
	}

	public void SkipLevel()
	{
		Var.currentLevel++;
		The.gameLogic.Reset(GameState.MainMenu);
	}

	private void Refresh()
	{
		if (Var.holdToDrift) { controlTypeText.text = "Hold to Drift"; }
		else { controlTypeText.text = "Tap to Drift"; }

		if (Var.manualDirection) { directionText.text = "Manual direction"; }
		else { directionText.text = "Automatic direction"; }
	}

	public void ClearSave()
	{
		Var.ClearSave();
		The.gameLogic.Reset(GameState.MainMenu);
	}
}
