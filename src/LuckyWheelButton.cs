/*
 * Shows the lucky wheel button's state from the global star count: once Var.stars reaches
 * Var.luckyWheelStarsNeeded it becomes an interactable "watch" button with both shadows on,
 * otherwise it shows progress and stays disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckyWheelButton : MonoBehaviour {

	public Image star;

	internal Button btn;

	public Shadow textShadow;

	public Text countText;

	public Shadow countShadow;

	private void Awake() {
		btn = GetComponent<Button>();
	}

	void Start () {
		Refresh();
	}

	/// <summary>
	/// Can run before Awake has cached the Button, so it fetches the Button lazily.
	/// </summary>
	public void Refresh() {
		if(!btn) {
			btn = GetComponent<Button>();
		}
		// unlocked
		if(Var.stars >= Var.luckyWheelStarsNeeded) {
			countText.text = "watch";
			countShadow.enabled = true;
			textShadow.enabled = true;
			btn.interactable = true;
			star.sprite = The.gameUI.watchAdSprite;
		} else {
			// With 3 stars of 5 needed this reads "3/5"; the star sprite is the active one from
			// the first star on and the inactive one at zero.
			countText.text = Var.stars + "/" + Var.luckyWheelStarsNeeded;
			countShadow.enabled = false;
			textShadow.enabled = false;
			btn.interactable = false;
			if(Var.stars > 0) {
				star.sprite = The.gameUI.starActiveSprite;
			} else {
				star.sprite = The.gameUI.starInactiveLuckyWheelSprite;
			}
		}
		if(btn == null) {
			btn = GetComponent<Button>();
		}

	}

	public Transform getStarTarget() {
		return star.transform;
	}
}
