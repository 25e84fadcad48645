/*
 * Checks the serial screen, which is loaded by name and has build index -1. Opening creates a
 * serial within a fixed range and stores it. Reopening after reseeding shows the same number,
 * which proves it is read back from the stored pref. A code that fails is rejected without
 * changing scene, text or prefs, and Escape quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SerialTests : SceneTest
{
    [Fact]
    public void OpeningMakesAndStoresASerialOnce()
    {
        Host.Open("serial");
        int serial = PlayerPrefs.GetInt("serial");
        Assert.InRange(serial, 30201, 1030200);
        Assert.Equal("serial: " + serial, Label("Texten", null));

        Random.InitState(7);
        Host.Open("serial");
        Assert.Equal("serial: " + serial, Label("Texten", null));
    }

    [Theory]
    [InlineData("1")]
    [InlineData("not a number")]
    public void ACodeThatDoesNotFitLeavesTheScreen(string code)
    {
        Host.Open("serial");
        var text = Label("Texten", null);
        Host.Run("InputField = " + code);
        Host.Run("OnEnterserial");
        Assert.Equal("serial", SceneManager.GetActiveScene().name);
        Assert.Equal(text, Label("Texten", null));
        Assert.False(PlayerPrefs.HasKey("code"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Host.Open("serial");
        Host.Run("");
        Assert.False(Application.quitRequested);
        Host.Run("key escape");
        Assert.True(Application.quitRequested);
    }
}
