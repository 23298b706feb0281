/*
 * Builds the garage list, with cars grouped into one section per city. Setup hides and empties
 * every section, adds each unlocked car, then adds each remaining car from the full list as
 * locked. AddCar puts an entry in the section chosen by GetIndex, shows that section's title, and
 * moves owned cars and Common cars up. OpenCarInfo leaves only the clicked entry open. An owned
 * car that matches the lucky wheel's last won car is opened and scrolled to after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Garage : MenuScreen
{
    [Header("Garage")]
    public CarListObject carObjectTemplate;

    public GameObject[] carListTitles;
    public Transform[] carListParents;

    private List<CarListObject> carListObjects;

    public RectTransform content;

    public static bool needsGarage;

    public override void Awake()
    {
        base.Awake();
        The.garage = this;
        // The template stays inactive so that only its copies show in the list.
        carObjectTemplate.gameObject.SetActive(false);
    }

    public override void Start()
    {
        base.Start();
    }

    public void Setup()
    {
        carListObjects = new List<CarListObject>();


        foreach (Transform t in carListParents)
        {
            // Sections start hidden and empty, and AddCar shows only the ones that receive a car.
            t.gameObject.SetActive(false);
            foreach (Transform child in t)
            {
                Destroy(child.gameObject);
            }
        }
        foreach (GameObject g in carListTitles)
        {
            g.SetActive(false);
        }

        foreach (SaveCar sc in Var.unlockedCars)
        {
            AddCar(Var.GetCar(sc), true);
        }

        // Cars already added as unlocked are skipped by name, so no car appears twice.
        foreach (VehicleSkin v in The.gameLogic.cars)
        {
            bool hasCar = false;
            foreach (SaveCar sc in Var.unlockedCars)
            {
                if (sc.carName == v.carName)
                {
                    hasCar = true;
                    break;
                }
            }

            if (!hasCar)
            {
                AddCar(v, false);
            }
        }
    }

    private void AddCar(VehicleSkin skin, bool hasCar)
    {
        int listIndex = GetIndex(skin);

        if (!carListParents[listIndex].gameObject.activeSelf)
        {
            carListTitles[listIndex].SetActive(true);
            carListParents[listIndex].gameObject.SetActive(true);
        }

        CarListObject car = Instantiate(carObjectTemplate, carListParents[listIndex]);

        car.gameObject.SetActive(true);
        carListObjects.Add(car);
        // An owned car first moves to the top, then each Common entry in the section is moved to
        // the top. The new entry has no data yet, so its GetRarity returns Common during this
        // pass.
        if (hasCar)
        {
            car.transform.SetAsFirstSibling();
            foreach (Transform t in carListParents[listIndex])
            {
                CarListObject c = t.GetComponent<CarListObject>();
                if (c.GetRarity() == CarRarity.Common)
                {
                    t.SetAsFirstSibling();
                }
            }
        }
        car.Setup(skin, hasCar);

        // Only the car last recorded by the lucky wheel is highlighted, and DoGameOver clears that
        // record at every game over.
        if (hasCar && car.GetName() == LuckyWheel.lastCar && LuckyWheel.lastCar != string.Empty)
        {
            StartCoroutine(HighlightCar(car, carListTitles[listIndex].GetComponent<RectTransform>()));

        }
    }

    IEnumerator HighlightCar(CarListObject car, RectTransform titleObj)
    {
        // The wait uses unscaled time, so it still finishes while timeScale is 0.
        yield return new WaitForSecondsRealtime(0.1f);
        car.Click();
        // Sets the content's y to the negated title y minus 30, which brings that section's title
        // into view.
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, -titleObj.anchoredPosition.y - 30);
        car.stars.SetActive(true);
    }

    /// <summary>
    /// List slot per home city; None and unknown locations share slot 0.
    /// </summary>
    private int GetIndex(VehicleSkin skin)
    {
        if (skin.homeLocation == Location.None)
        {
            return 0;
        }
        switch (skin.homeLocation)
        {
            case Location.NewYork:
                return 1;
            case Location.Tokyo:
                return 2;
            case Location.London:
                return 3;
            case Location.Cairo:
                return 4;
            case Location.Berlin:
                return 5;
            default:
                Debug.Log("LOCATION NOT ADDED " + skin.homeLocation);
                return 0;
        }
    }

    public void CloseGarage()
    {

        foreach (CarListObject c in carListObjects)
        {
            // Hides each spawned car model when leaving the garage.
            c.carParent.gameObject.SetActive(false);
        }
        The.gameUI.OpenMainMenu();
    }

    public void OpenCarInfo(CarListObject carObject)
    {
        foreach (CarListObject c in carListObjects)
        {
            if (c == carObject)
            { c.Open(); }
            else
            {
                c.Close();
            }
        }
    }
}
