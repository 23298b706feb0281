/*
 * Shows one car entry in the garage list. Setup fills its texts and spawns the car model under
 * carParent. It picks a background by rarity, or uses a locked sprite and texture when the car is
 * not owned. Clicking an unlocked entry either asks the garage to open it, which closes every
 * other entry, or closes it. Open and Close swap the closed and open contents and move the
 * contents on z.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarListObject : MonoBehaviour
{
	public Text carNameText;
	public Text parkingBonusText;
	public Text speedBonusText;
	public Text lockedText;
	public Image[] backgroundImages;
	public Transform carParent;

	public RectTransform contents;
	public GameObject closedContents;
	public GameObject openContents;

	private RectTransform rect;

	private VehicleSkin data;

	public GameObject stars;

	internal bool opened;
	internal bool unlocked;

	void Awake()
	{
		// Closing in Awake makes every new entry start collapsed, with opened false, before Setup
		// or Click runs.
		Close();
	}

	void Start()
	{
		rect = GetComponent<RectTransform>();
	}

	public void Setup(VehicleSkin data, bool isUnlocked)
	{
		unlocked = isUnlocked;
		this.data = data;
		carNameText.text = data.carName;
		int carCount = 0;
		// Finds the owned count by name. A car that is not in the unlocked list keeps a count of
		// 0, and that count feeds the parking bonus below.
		foreach (SaveCar sc in Var.unlockedCars)
		{
			if (data.carName == sc.carName)
			{
				carCount = sc.carsOwned;
				break;
			}
		}

		speedBonusText.text = "speed: "+(data.speed*5).ToString();

		parkingBonusText.text = "earns: $" + data.GetParkingBonus(carCount).ToString();

		carNameText.gameObject.SetActive(isUnlocked);
		lockedText.gameObject.SetActive(!isUnlocked);
		Sprite backgroundSprite = GameUI.GetCarRaritySprite(data.GetCarRarity());

		Instantiate(data.model, carParent);

		if (!isUnlocked)
		{
			backgroundSprite = The.resources.sprites.buttonLocked;
			// This runs after the model is instantiated, so the model's renderers are found and
			// given the locked texture with no gloss.
			MeshRenderer[] ms = transform.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer m in ms)
			{
				m.material.SetTexture("_MainTex", The.resources.textures.lockedVehicles);

				m.material.SetFloat("_Glossiness", 0);
			}
		}

		foreach (Image i in backgroundImages)
		{
			i.sprite = backgroundSprite;
		}

		// Puts the whole entry, model included, on the UI layer so the UI camera draws it.
		GameLogic.SetLayerRecursively(gameObject, LayerMask.NameToLayer("UI"));

	}

	public void Click()
	{
		if (!unlocked) { return; }

		stars.SetActive(false);
		if (!opened)
		{
			The.garage.OpenCarInfo(this);
		}
		else
		{
			Close();
		}
	}

	public void Open()
	{
		opened = true;
		closedContents.SetActive(false);
		openContents.SetActive(true);
		// Open offsets the contents by -100 on z, and Close puts them back at zero.
		contents.anchoredPosition3D = new Vector3(0, 0, -100);
		Audio.PlayClip(The.resources.sounds.click, 1);
	}

	public void Close()
	{
		opened = false;
		closedContents.SetActive(true);
		openContents.SetActive(false);
		contents.anchoredPosition3D = Vector3.zero;
	}

	public CarRarity GetRarity()
	{
		// Falls back to Common when data is not set yet. Garage.AddCar calls this on a new entry
		// before its Setup runs.
		try
		{
			return data.GetCarRarity();
		}
		catch
		{
			return CarRarity.Common;
		}
	}

	public string GetName()
	{
		try
		{
			return data.carName;
		}
		catch
		{
			return string.Empty;
		}
	}
}
