/*
 * Options screen that toggles sound and vibration and saves the settings after each change. It
 * also handles buying the no-ads product and restoring it. Refresh copies the current flags into
 * the checkmarks and disables the remove-ads button once ads are off, and Open and every change
 * call it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MenuScreen
{
    [Header("Options menu")]
    public Button soundButton;
    public Button vibrationButton;

    public GameObject soundCheckmark;
    public GameObject vibrationCheckmark;

    public Button removeAdsButton;

    public const string noAdsProduct = "no_ads";

    public override void Awake()
    {
        base.Awake();

        The.optionsMenu = this;
    }

    public override void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        base.Open(useAnimation, setPreviousMenu);

        Refresh();
    }

    public void ToggleSound()
    {
        Audio.enabled = !Audio.enabled;
        Refresh();
        Rennotra.Prefs.SaveGameSettings();
    }

    public void ToggleVibration()
    {
        Vibration.isEnabled = !Vibration.isEnabled;
        Refresh();
        Rennotra.Prefs.SaveGameSettings();

        Vibration.Vibrate();
    }

    public void RestorePurchasesButton()
    {
        // ApplyPurchase is passed to Restore as the callback, and it acts only on the no-ads
        // product id.
        Store.Restore(ApplyPurchase);
    }

    public void PrivacyButton()
    {
        SayKit.revokeGdprConsent();
    }

    public void NoAdsButton()
    {
        Store.Buy(noAdsProduct, delegate (bool bought)
        {
            if (bought)
            {
                ApplyPurchase(noAdsProduct);
            }
        });
    }

    void ApplyPurchase(string productId)
    {
        // Any other product id is ignored.
        if (productId == noAdsProduct)
        {
            Var.adsEnabled = false;
            Refresh();
        }
    }

    public void Refresh()
    {
        soundCheckmark.SetActive(Audio.enabled);
        vibrationCheckmark.SetActive(Vibration.isEnabled);

        removeAdsButton.interactable = Var.adsEnabled;
    }
}
