/*
 * Shows one wheel slot as either a car or a power-up. A car slot shows its name and an instance of
 * its model under carParent, and a power-up slot shows its enum name. It plays activate and
 * deactivate animations through the Animator cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckyWheelElement : MonoBehaviour
{
    public Text text;

    Animator animator;

    [HideInInspector]
    public VehicleSkin carData;
    [HideInInspector]
    public PowerUp powerUp;
    bool isCar;

    public Transform carParent;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Each call adds another model without removing earlier ones, so ClearModel is what empties
    /// carParent between setups.
    /// </summary>
    public void Setup(VehicleSkin data)
    {
        isCar = true;

        carData = data;

        text.text = data.carName;

        Instantiate(carData.model, carParent);

        // Runs after the model is instantiated, so the new model also moves onto the UI layer.
        GameLogic.SetLayerRecursively(gameObject, LayerMask.NameToLayer("UI"));
    }

    public void ClearModel()
    {
        foreach (Transform child in carParent)
            Destroy(child.gameObject);
    }

    public void Setup(PowerUp powerUp)
    {
        isCar = false;

        this.powerUp = powerUp;

        text.text = powerUp.ToString();
    }

    public void Activate()
    {
        animator.SetTrigger("activate");
    }

    public void Deactivate()
    {
        animator.SetTrigger("deactivate");
    }

    private void Update()
    {

    }
}
