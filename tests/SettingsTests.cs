/*
 * Tests of the options and debug menus, the save file and the asset preloader. Options toggles and
 * purchases are clicked through Host, and Session.Restart starts a new session on the same save
 * folder, so what was written to disk must be read back. The debug menu pauses time while open and
 * gives stars, skips levels or clears the save. The preloader theory builds its own AssetPreloader
 * per dispose type and checks what is left of its instance.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SoundAndVibrationTogglesAreSavedReadBackAndObeyed()
    {
        Session.Start();
        Host.Click("Options");
        Assert.Contains("[SOUND [on]], [VIBRATION [on]]", Session.Screen());

        Host.Click("Sound");
        Host.Click("Vibration");
        // Restart keeps the save folder, so the two off settings seen after it must come from the
        // saved file.
        Session.Restart();

        Assert.False(Audio.enabled);
        Assert.False(Vibration.isEnabled);
        // While sound is off PlayClip gives null instead of a sound object.
        Assert.Null(Audio.PlayClip(The.resources.sounds.click));
        Host.Click("Options");
        Assert.Contains("[SOUND], [VIBRATION]", Session.Screen());
        Host.Click("Sound");
        GameSound sound = Audio.PlayClip(The.resources.sounds.click);
        Assert.Contains("sounds: click", Session.Screen());
        Host.Wait(0.2f);
        // A short click must be finished and its object destroyed 0.2 seconds after it started.
        Assert.False(sound);
    }

    [Fact]
    public void RemoveAdsKeepsAdsOnUnlessTheStoreWasPaidAndRestoreAppliesWhatIsOwned()
    {
        Session.Start();
        Assert.True(Var.adsEnabled);
        Host.Click("Options");

        Host.Click("RemoveAds");
        Assert.True(Var.adsEnabled);
        // Without approved payments the purchase fails: ads stay on and the button can still be
        // pressed.
        Assert.True(The.optionsMenu.removeAdsButton.interactable);

        Store.approvePayments = true;
        Host.Click("RemoveAds");
        Assert.False(Var.adsEnabled);
        // After a paid purchase the button is disabled, so a further click only gives this
        // message.
        Assert.Equal("'RemoveAds' is not interactable", Host.Click("RemoveAds"));

        Var.adsEnabled = true;
        // Ads are switched back on by hand so that Restore alone must switch them off from what is
        // owned.
        Host.Click("Restore");
        Assert.False(Var.adsEnabled);
    }

    [Fact]
    public void PrivacyRevokesConsent()
    {
        Session.Start();
        Host.Click("Options");
        Host.Click("Privacy");
        Assert.False(SayKit.gdprConsent);
    }

    [Fact]
    public void TheDebugMenuPausesFlipsItsTogglesAndGivesStarsSkipsAndClears()
    {
        Session.Start();
        Host.Click("Debug");
        // Opening the debug menu pauses the game by setting the time scale to zero.
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Hold to Drift | Automatic direction", Session.Screen());

        Host.Click("ToggleControl");
        Host.Click("ToggleDirection");
        Assert.Contains("Tap to Drift | Manual direction", Session.Screen());
        Assert.False(Var.holdToDrift);
        Assert.True(Var.manualDirection);

        Host.Click("GiveStars");
        Assert.Contains("[LUCKY WHEEL watch]", Session.Screen());
        Host.Click("SkipLevel");
        Assert.Contains("LEVEL 2", Session.Screen());
        // Skipping a level leaves the debug menu and restores normal time.
        Assert.Equal(1, Time.timeScale);

        Var.unlockedCars.Add(new SaveCar("VAN", 3));
        Host.Click("Debug");
        Host.Click("ClearSave");
        Assert.Contains("LEVEL 1", Session.Screen());
        Assert.Equal(new[] { "TAXI", "SEDAN" }, Var.unlockedCars.Select(c => c.carName));

        Host.Click("Debug");
        Host.Click("Close");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("Tap to Drift", Session.Screen());
    }

    [Fact]
    public void TheSaveRoundTripsAndDropsCarsThatNoLongerExist()
    {
        Session.Start();
        Var.currentLevel = 4;
        Var.stars = 2;
        Var.bestScore = 321;
        Var.tutorialComplete = true;
        Var.currentLocationSpawnBonus = 500;
        Var.unlockedCars.Add(new SaveCar("VAN", 3));
        Var.Save();
        string file = Application.persistentDataPath + Var.dataPathString;
        // Renaming SEDAN in the file stands for a car that no longer exists, which loading must
        // drop while keeping the others' counts.
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"SEDAN\"", "\"GONE\""));

        Session.Restart();

        Assert.Equal(new[] { 4, 2, 321, 500 }, new[] { Var.currentLevel, Var.stars, Var.bestScore, Var.currentLocationSpawnBonus });
        Assert.True(Var.tutorialComplete);
        Assert.Equal(new[] { "TAXI:1", "VAN:3" }, Var.unlockedCars.Select(c => c.carName + ":" + c.carsOwned));
        Assert.Equal(3, Var.GetCar("VAN").carsOwned);
    }

    /// <summary>
    /// Disable keeps the instance but inactive, Destroy removes it, and KeepOriginalState leaves it
    /// as it was made, which for a new GameObject is active.
    /// </summary>
    [Theory]
    [InlineData(AssetPreloader.DisposeType.Disable, true, false)]
    [InlineData(AssetPreloader.DisposeType.Destroy, false, false)]
    [InlineData(AssetPreloader.DisposeType.KeepOriginalState, true, true)]
    public void ThePreloaderPreloadsOnceASessionWithItsDisposeType(AssetPreloader.DisposeType disposeType, bool kept, bool active)
    {
        Session.Start();
        Transform loaded = Object.FindObjectsOfType<AssetPreloader>().Single().transform.GetChild(0);
        Assert.Equal(2, loaded.childCount);
        // The scene's preloader holds its instances under its first child, two of them, and leaves
        // every GameEffect among them inactive.
        Assert.All(loaded.GetComponentsInChildren<GameEffect>(true), e => Assert.False(e.gameObject.activeSelf));

        Host.Click("Debug");
        Host.Click("SkipLevel");
        // After the skipped level only one preloader has children, as loading runs once a session.
        Assert.Single(Object.FindObjectsOfType<AssetPreloader>(), p => p.transform.childCount > 0);

        // Clearing the static flag lets the new preloader load again.
        AssetPreloader.assetsLoaded = false;
        GameObject holder = new GameObject("Preloader");
        holder.SetActive(false);
        AssetPreloader preloader = holder.AddComponent<AssetPreloader>();
        preloader.prefabs = new[] { new GameObject("Effect") };
        preloader.disposeType = disposeType;
        holder.SetActive(true);
        Host.Frame();

        // The preloaded instance is the first grandchild under the preloader's first child, or
        // none when that child is empty.
        Transform instance = preloader.transform.GetChild(0).childCount > 0 ? preloader.transform.GetChild(0).GetChild(0) : null;
        Assert.Equal(kept, instance != null);
        Assert.Equal(active, instance && instance.gameObject.activeSelf);
    }
}
