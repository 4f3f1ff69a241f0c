/*
 * Taps through the main menu and stage select and checks the results through drawn GUI lines, the
 * engine log, PlayerPrefs and the loaded level name. The tests cover the banner ad's delay, the
 * sound toggle kept in PlayerPrefs, the quit dialog, stage locking and the Analytics object kept
 * across scene loads. Stage locks are driven by the islandCompleted and mountainCompleted keys.
 * Application.LoadLevel reloads the menu so those keys are read again.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
    [Fact]
    public void MenuArtShowsAndTheBannerIsAskedAQuarterSecondAfterStart() {
        // At 0.2 seconds the banner has not been requested yet; by 0.3 seconds it has, exactly
        // once.
        Run("wait 0.2");
        Assert.True(Drawn("GUITexture mainMenuImage (0, 0, 1920, 1080)"));
        Assert.DoesNotContain("AdMob: PlaceBanner", Engine.log);
        Run("wait 0.1");
        Assert.Single(Engine.log, "AdMob: PlaceBanner");
    }

    [Fact]
    public void SoundTogglesIsKeptAndClicksOnlyWhileOn() {
        Run("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("playSound"));
        // The toggle's own click is logged here because sound was still on when the tap landed.
        Run("tap 555 680", "wait 0.1");
        Assert.Contains("AudioSource.Play MainMenu", Engine.log);
        Assert.Equal(0, PlayerPrefs.GetInt("playSound"));
        Assert.True(Drawn("Button \"disabledSound\" (352, 637, 410, 100)"));
        Engine.log.Clear();
        Run("tap 555 680", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("playSound"));
        // A third tap turns sound off again, so the island run that follows should log no menu
        // click and keep the listener volume at 0 even once play is allowed.
        Run("tap 555 680", "wait 0.1");
        Engine.log.Clear();
        Run("tap 555 550", "wait 0.1", "tap 698 432", "wait 2");
        Assert.DoesNotContain("AudioSource.Play MainMenu", Engine.log);
        Assert.True(LevelLoader.canPlay);
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void QuitDialogDisablesTheMenuQuitsOrGoesBack() {
        Run("wait 0.1", "tap 555 820", "wait 0.1");
        Assert.True(Drawn("Box \"quitImage\" (615, 180, 690, 720)"));
        Run("tap 555 550", "wait 0.1");
        Assert.True(Drawn("GUITexture mainMenuImage"));
        // While the quit box is open, the Play tap at 555,550 leaves the menu in place; the tap at
        // 960,740 then closes the box.
        Run("tap 960 740", "wait 0.1");
        Assert.False(Drawn("Box \"quitImage\""));
        // No wait between the taps: the confirm button at 960,500 answers straight away and sets
        // Engine.quit.
        Run("tap 555 820", "tap 960 500");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void StagesStayLockedUntilThePreviousOneIsCompleted() {
        Run("wait 0.1", "tap 555 550", "wait 0.1");
        Assert.True(Drawn("Label \"\" (1010, 280, 508, 304)"));
        Assert.True(Drawn("Label \"\" (444, 644, 508, 304)"));
        // Taps on the locked second and third tiles change nothing; the tap at 200,960 returns to
        // the main menu.
        Run("tap 1264 432", "tap 698 796", "tap 200 960", "wait 0.1");
        Assert.Equal("Main_Menu", Application.loadedLevelName);
        Assert.True(Drawn("GUITexture mainMenuImage"));
        PlayerPrefs.SetInt("islandCompleted", 1);
        PlayerPrefs.SetInt("mountainCompleted", 1);
        Application.LoadLevel("Main_Menu");
        Run("wait 0.1", "tap 555 550", "wait 0.1");
        Assert.True(Drawn("Button \"\" (1010, 280, 508, 304)"));
        Assert.True(Drawn("Label \"\" (1010, 644, 508, 304)"));
        Run("tap 698 796", "wait 0.1");
        Assert.Equal("highway", Application.loadedLevelName);
        Assert.Contains("AdMob: EndBanner", Engine.log);
    }

    [Fact]
    public void OneAnalyticsObjectSurvivesSceneLoads() {
        Run("wait 0.1");
        GameObject first = GameObject.Find("Analytics");
        // Entering the island and then reloading the menu must leave one Analytics object, the
        // same instance found first.
        Run("tap 555 550", "wait 0.1", "tap 698 432", "wait 0.1");
        Assert.True(first != null);
        Application.LoadLevel("Main_Menu");
        Run("wait 0.1");
        Assert.Single(Engine.objects, o => o.name == "Analytics");
        Assert.Same(first, GameObject.Find("Analytics"));
    }
}
