/*
 * Checks the settings scene. The sliders array is paired by index with keys, and defaults, snappy
 * and snappy2 hold the expected value for each key in that order. For example, index 0 is
 * Sliderthrottle and throttlerate, whose defaults value is 6000.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
    static readonly string[] sliders = { "Sliderthrottle", "Slideryaw", "Slidercyclic", "Sliderselflevelling", "Slidercameraangle", "SlidercameraFOV", "Slidermass", "Sliderdrag", "Sliderangulardrag", "Slidergravity" };
    static readonly string[] keys = { "throttlerate", "yawrate", "cyclicrate", "selflevelling", "cameraangle", "cameraFOV", "mass", "drag", "angulardrag", "gravity" };
    static readonly int[] defaults = { 6000, 200, 500, 20, 33600, 6000, 80, 80, 1000, 3000 };
    static readonly int[] snappy = { 5000, 300, 700, 20, 33000, 7000, 50, 100, 1400, 4200 };
    static readonly int[] snappy2 = { 8000, 300, 1000, 20, 33000, 7000, 50, 80, 1600, 5000 };

    /// <summary>
    /// The cast truncates each slider's float toward zero.
    /// </summary>
    static int[] Sliders() => System.Array.ConvertAll(sliders, s => (int)Value(s));

    [Fact]
    public void OpeningShowsTheFallbacksAndTheLabelsFollowTheSliders()
    {
        Host.Open("settings");
        Assert.Equal(defaults, Sliders());
        Assert.Equal("Expo is on", Label("button_expo"));
        Assert.Equal("Motion blur is on", Label("button_motionblur"));
        Assert.Equal("LOS autozoom is on", Label("button_autozoom"));
        Assert.Equal("Fast collision detection", Label("button_collision"));
        Assert.Equal("FPV cockpit sound is on", Label("button_groundsound"));

        // An empty line runs one frame. The labels are checked only afterwards, because Update is
        // what writes them, as the later Slidercameraangle assignment shows. For example, throttle
        // 6000 reads "Throttle    60" and a camera angle of 30000 reads "Angle    60".
        Host.Run("");
        Assert.Equal(new[] { "Throttle    60", "Yaw    2.0", "Pitch/Roll    5.0", "Self-Levelling    0.20", "Angle    24", "FOV    60", "Mass    0.80", "Drag    0.8", "Angular Drag    10.0", "Gravity    30" },
            System.Array.ConvertAll(sliders, s => Label(s, "Slidertext")));
        Host.Run("Slidercameraangle = 30000");
        Assert.Equal("Angle    60", Label("Slidercameraangle", "Slidertext"));
    }

    [Fact]
    public void BackStoresTheSlidersAsIntsAndOpensTheMenu()
    {
        Host.Open("settings");
        // 5999.7 is stored as 5999. The untouched yawrate still stores its default of 200.
        Host.Run("Sliderthrottle = 5999.7");
        Host.Run("Slidergravity = 4100");
        Host.Run("ClickButton back");
        Assert.Equal(0, Scene);
        Assert.Equal(5999, PlayerPrefs.GetInt("throttlerate"));
        Assert.Equal(4100, PlayerPrefs.GetInt("gravity"));
        Assert.Equal(200, PlayerPrefs.GetInt("yawrate"));
    }

    [Theory]
    [InlineData("resettodefault", 0)]
    [InlineData("preset_snappy", 1)]
    [InlineData("preset_snappy2", 2)]
    public void APresetIsWrittenAndShownAfterTheReload(string button, int preset)
    {
        Host.Open("settings");
        // Yaw is moved off every preset's value, so each preset must overwrite it. For the reset,
        // snappy is applied first so the reset visibly changes the values.
        Host.Run("Slideryaw = 900");
        if (preset == 0)
            Host.Run("ClickButton preset_snappy");
        Host.Run("ClickButton " + button);
        var values = new[] { defaults, snappy, snappy2 }[preset];
        Assert.Equal(values, Sliders());
        Assert.Equal(values, System.Array.ConvertAll(keys, k => PlayerPrefs.GetInt(k)));
    }

    [Theory]
    [InlineData("a")]
    [InlineData("b")]
    public void AUserSlotSavesWithoutReloadAndLoadsBack(string slot)
    {
        Host.Open("settings");
        // On empty prefs, loading a slot gives the snappy values.
        Host.Run("ClickButton user_" + slot + "_load");
        Assert.Equal(snappy, Sliders());

        var throttle = GameObject.Find("Sliderthrottle");
        Host.Run("Sliderthrottle = 7100");
        Host.Run("ClickButton user_" + slot + "_save");
        // The same object means saving did not reload the scene, since a reload clears the list
        // and makes new objects. Live throttlerate stays at 5000.
        Assert.Same(throttle, GameObject.Find("Sliderthrottle"));
        Assert.Equal(7100, PlayerPrefs.GetInt("user_" + slot + "_throttlerate"));
        Assert.Equal(5000, PlayerPrefs.GetInt("throttlerate"));

        Host.Run("ClickButton preset_snappy2");
        Host.Run("ClickButton user_" + slot + "_load");
        // The slot's 7100 comes back, while cyclicrate 700 is the snappy value the slot saved, not
        // snappy2's 1000.
        Assert.Equal(7100, PlayerPrefs.GetInt("throttlerate"));
        Assert.Equal(7100f, Value("Sliderthrottle"));
        Assert.Equal(700, PlayerPrefs.GetInt("cyclicrate"));
    }

    [Theory]
    [InlineData("expo", 1, "Expo is on", "Linear (experts only)")]
    [InlineData("motionblur", 1, "Motion blur is on", "Motion blur is off")]
    [InlineData("autozoom", 1, "LOS autozoom is on", "LOS autozoom is off")]
    [InlineData("collision", 0, "Fast collision detection", "Accurate collision det.")]
    [InlineData("groundsound", 0, "FPV cockpit sound is on", "FPV ground sound is on")]
    public void AToggleFlipsFromItsDefault(string toggle, int start, string first, string flipped)
    {
        Host.Open("settings");
        Host.Run("ClickButton " + toggle);
        // The first click writes 1 - start, so start is the value the toggle reads while unset.
        Assert.Equal(1 - start, PlayerPrefs.GetInt(toggle));
        Assert.Equal(flipped, Label("button_" + toggle));
        Host.Run("ClickButton " + toggle);
        Assert.Equal(start, PlayerPrefs.GetInt(toggle));
        Assert.Equal(first, Label("button_" + toggle));
    }

    [Fact]
    public void VideoStaticFlipsItsPref()
    {
        Host.Open("settings");
        // No videostatic button is built in this scene, so only the pref can be checked.
        Host.Run("ClickButton videostatic");
        Assert.Equal(1, PlayerPrefs.GetInt("videostatic"));
        Host.Run("ClickButton videostatic");
        Assert.Equal(0, PlayerPrefs.GetInt("videostatic"));
    }
}
