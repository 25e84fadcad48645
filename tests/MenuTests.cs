/*
 * Checks the menu scene's behaviour through the host. Each test sets PlayerPrefs, the demo flag or
 * the random seed, and calls Host.Open, which builds the objects and sends Start. It then drives
 * frames with Host.Run and reads prefs, labels, alphas, sprites and the scene index through the
 * SceneTest helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void OpeningTheMenuAppliesTheDefaults()
    {
        // These values are set to something else before opening, to show that Start overwrites
        // them.
        Cursor.visible = false;
        Time.timeScale = 0f;
        PlayerPrefs.SetInt("race", 3);
        Host.Open("menu");

        Assert.True(Cursor.visible);
        // Build makes both objects and Find skips inactive ones, so null here means Start
        // deactivated them.
        Assert.Null(GameObject.Find("button_highrez"));
        Assert.Null(GameObject.Find("lowrez_text"));
        Assert.Equal(0, PlayerPrefs.GetInt("race"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioListener.volume);
        // The slider works on a 0 to 100 scale while the volume works on 0 to 1. Here 100 matches
        // 1; in the volume test 40 matches 0.4.
        Assert.Equal(100f, Value("Slidervolume"));
        Assert.Equal(1f, Alpha("button_quality5"));
        Assert.Equal(0.4f, Alpha("button_quality0"));
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal("Input:\r\nUSB Controller", Label("button_inputselect"));
        Assert.Equal("Throttle\r\nzero at\r\nbottom", Label("button_throttlezeroselect"));
        Assert.Equal("Dead\r\nzone\r\nis on", Label("button_deadzone"));
        Assert.Equal("Touch\r\nMode 2", Label("button_mode_touch"));
        // The default of -1 tells a stored 0 apart from a key that was never set.
        Assert.Equal(0, PlayerPrefs.GetInt("demoversion", -1));
        Assert.Equal("button_island", Sprite("button_island"));
    }

    /// <summary>
    /// Columns are demo, stored run count, seed and whether the button is shown. Only demo with 15
    /// runs and seed 0 shows it; seed 1, 14 runs or the full version hide it.
    /// </summary>
    [Theory]
    [InlineData(true, 15, 0, true)]
    [InlineData(true, 15, 1, false)]
    [InlineData(true, 14, 0, false)]
    [InlineData(false, 15, 0, false)]
    public void TheFullVersionButtonShowsOnlyInALongUsedDemoByChance(bool demo, int runs, int seed, bool shown)
    {
        Host.demo = demo;
        PlayerPrefs.SetInt("demonumrun", runs);
        // The seed is set before Open so that Start's random draw can be repeated.
        Random.InitState(seed);
        Host.Open("menu");

        Assert.Equal(shown, GameObject.Find("button_getthefullversion") != null);
    }

    [Fact]
    public void TheDemoWritesItsSettingsAndLocksTheFields()
    {
        Host.demo = true;
        // Both prefs start at other values, to show that the demo overwrites them.
        PlayerPrefs.SetInt("throttlerate", 9000);
        PlayerPrefs.SetInt("motionblur", 1);
        Host.Open("menu");

        Assert.Equal(6000, PlayerPrefs.GetInt("throttlerate"));
        Assert.Equal(3000, PlayerPrefs.GetInt("gravity"));
        Assert.Equal(0, PlayerPrefs.GetInt("motionblur"));
        Assert.Equal(1, PlayerPrefs.GetInt("autozoom"));
        Assert.Equal(0, PlayerPrefs.GetInt("groundsound", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("demoversion"));
        // Every field except desert swaps to its full-version-only sprite field.
        foreach (var field in new[] { "island", "meadow", "playground", "carpark", "twotowers" })
            Assert.Equal("button_" + field + "_fullversiononly", Sprite("button_" + field));
        Assert.Equal("button_desert", Sprite("button_desert"));
        Assert.Equal("Custom settings\r\nFull version only", Label("button_settings"));
        Assert.Equal(0.3f, Alpha("button_settings"));
    }

    [Fact]
    public void TheVolumeSliderIsStoredAndAppliedOnTheNextOpen()
    {
        Host.Open("menu");
        // The assignment only moves the slider; the setvolume message is what stores the int.
        Host.Run("Slidervolume = 40");
        Host.Run("setvolume");
        Assert.Equal(40, PlayerPrefs.GetInt("soundvolume"));

        Host.Open("menu");
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal(40f, Value("Slidervolume"));
    }

    [Theory]
    [InlineData("desert", 6)]
    [InlineData("island", 7)]
    [InlineData("meadow", 8)]
    [InlineData("playground", 9)]
    [InlineData("carpark", 10)]
    [InlineData("twotowers", 11)]
    public void AFieldShowsTheLoadingSpriteAndLoadsItsScene(string field, int scene)
    {
        Host.Open("menu");
        // The Image is captured first because the click loads a new scene, which clears the object
        // list. The captured reference still holds the sprite set during the click.
        var image = GameObject.Find("button_" + field).GetComponent<Image>();
        Host.Run("ClickButton " + field);

        Assert.Equal("loadingbild", image.sprite.name);
        Assert.Equal(scene, Scene);
        // The full version does not count runs.
        Assert.False(PlayerPrefs.HasKey("demonumrun"));
    }

    [Fact]
    public void TheDemoFliesOnlyTheDesertAndCountsItsRuns()
    {
        Host.demo = true;
        PlayerPrefs.SetInt("demonumrun", 4);
        Host.Open("menu");
        // In the demo, island stays on scene 0 and keeps the locked sprite, while desert loads
        // scene 6 and raises the count from 4 to 5.
        Host.Run("ClickButton island");
        Assert.Equal(0, Scene);
        Assert.Equal("button_island_fullversiononly", Sprite("button_island"));

        Host.Run("ClickButton desert");
        Assert.Equal(6, Scene);
        Assert.Equal(5, PlayerPrefs.GetInt("demonumrun"));
    }

    [Fact]
    public void GetTheFullVersionOpensTheDownloadPage()
    {
        Host.Open("menu");
        Host.Run("ClickButton getthefullversion");
        Assert.Equal("http://fullversion.example/download", Application.openedURL);
    }

    /// <summary>
    /// Alphas in a fixed order: setup, throttlezeroselect, deadzone, mode_touch.
    /// </summary>
    static float[] Gated() => new[] { Alpha("button_setup"), Alpha("button_throttlezeroselect"), Alpha("button_deadzone"), Alpha("button_mode_touch") };

    [Fact]
    public void InputSelectCyclesAndGatesTheControllerButtons()
    {
        Host.Open("menu");
        // Input cycles from USB controller (0) to touchscreen (1), then to keyboard, then back to
        // 0. Each state gates a different subset of the four buttons.
        Host.Run("ClickButton inputselect");
        Assert.Equal(1, PlayerPrefs.GetInt("keyboardinput"));
        Assert.Equal("Input:\r\nTouchscreen controls", Label("button_inputselect"));
        Assert.Equal(new[] { 0f, 0f, 0f, 1f }, Gated());

        Host.Run("ClickButton inputselect");
        Assert.Equal("Input: Keyboard\r\n(Not recommended)", Label("button_inputselect"));
        Assert.Equal(new[] { 0f, 0f, 0f, 0f }, Gated());

        Host.Run("ClickButton inputselect");
        Assert.Equal(0, PlayerPrefs.GetInt("keyboardinput"));
        Assert.Equal("Input:\r\nUSB Controller", Label("button_inputselect"));
        Assert.Equal(new[] { 1f, 1f, 1f, 0f }, Gated());
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 0)]
    [InlineData(2, 0)]
    public void ControllerSetupOpensOnlyForTheUsbController(int input, int scene)
    {
        PlayerPrefs.SetInt("keyboardinput", input);
        Host.Open("menu");
        Host.Run("ClickButton setup");
        Assert.Equal(scene, Scene);
    }

    [Theory]
    [InlineData("throttlezeroselect", "throttlezero", "Throttle\r\nzero at\r\ncenter", "Throttle\r\nzero at\r\nbottom")]
    [InlineData("deadzone", "deadzone", "Dead\r\nzone\r\nis off", "Dead\r\nzone\r\nis on")]
    public void UsbTogglesFlipOnlyForTheUsbController(string button, string key, string off, string on)
    {
        // Starting on touchscreen, the click does nothing. Two inputselect clicks go on to
        // keyboard and then USB, where the toggle first writes 0 and then 1.
        PlayerPrefs.SetInt("keyboardinput", 1);
        Host.Open("menu");
        Host.Run("ClickButton " + button);
        Assert.False(PlayerPrefs.HasKey(key));

        Host.Run("ClickButton inputselect");
        Host.Run("ClickButton inputselect");
        Host.Run("ClickButton " + button);
        Assert.Equal(0, PlayerPrefs.GetInt(key));
        Assert.Equal(off, Label("button_" + button));
        Host.Run("ClickButton " + button);
        Assert.Equal(1, PlayerPrefs.GetInt(key));
        Assert.Equal(on, Label("button_" + button));
    }

    [Fact]
    public void TouchModeCyclesOnlyForTheTouchscreen()
    {
        Host.Open("menu");
        Host.Run("ClickButton mode_touch");
        Assert.False(PlayerPrefs.HasKey("mode_touch"));

        Host.Run("ClickButton inputselect");
        // From the default mode 2 shown at opening, clicks cycle through 3, 4, 1 and back to 2.
        foreach (var mode in new[] { 3, 4, 1, 2 })
        {
            Host.Run("ClickButton mode_touch");
            Assert.Equal(mode, PlayerPrefs.GetInt("mode_touch"));
            Assert.Equal("Touch\r\nMode " + mode, Label("button_mode_touch"));
        }
    }

    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 0)]
    public void CustomSettingsOpenOnlyInTheFullVersion(bool demo, int scene)
    {
        Host.demo = demo;
        Host.Open("menu");
        Host.Run("ClickButton settings");
        Assert.Equal(scene, Scene);
    }

    [Fact]
    public void AQualityButtonIsAppliedStoredAndRestored()
    {
        Host.Open("menu");
        Host.Run("ClickButton quality_2");
        Assert.Equal(1f, Alpha("button_quality2"));
        Assert.Equal(0.4f, Alpha("button_quality5"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(2, PlayerPrefs.GetInt("quality"));

        // The level is changed behind the menu's back; reopening restores 2 from the stored pref.
        QualitySettings.SetQualityLevel(5, true);
        Host.Open("menu");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(1f, Alpha("button_quality2"));
    }

    [Fact]
    public void HelpSwitchesBetweenTheHelpScreenAndTheLogo()
    {
        Host.Open("menu");
        Assert.Equal("logoimage", Sprite("Image"));
        Host.Run("ClickButton help");
        Assert.Equal("helpscreenimage", Sprite("Image"));
        Host.Run("ClickButton help");
        Assert.Equal("logoimage", Sprite("Image"));
    }

    [Theory]
    [InlineData(2, 1)]
    [InlineData(3, 3)]
    public void QuitResetsStabilizerTwoAndQuits(int stabilizer, int stored)
    {
        // A stored 2 is written back as 1, while 3 is kept.
        PlayerPrefs.SetInt("stabilizer", stabilizer);
        Host.Open("menu");
        Host.Run("ClickButton quit");
        Assert.Equal(stored, PlayerPrefs.GetInt("stabilizer"));
        Assert.True(Application.quitRequested);
    }
}
