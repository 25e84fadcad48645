/*
 * Base class for the scene tests. xUnit builds a new instance for each test, so the constructor
 * resets the engine's static state before every test. The helpers find objects by name; Label
 * reads a child named "Text" by default, or the object's own Text when child is null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time, each from empty PlayerPrefs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Application.quitRequested = false;
        Host.demo = false;
        Random.InitState(1);
    }

    protected static int Scene => SceneManager.GetActiveScene().buildIndex;
    protected static string Label(string name, string child = "Text") => (child == null ? GameObject.Find(name).transform : GameObject.Find(name).transform.FindChild(child)).GetComponent<Text>().text;
    protected static float Alpha(string name) => GameObject.Find(name).GetComponent<CanvasGroup>().alpha;
    protected static float Value(string name) => GameObject.Find(name).GetComponent<Slider>().value;
    protected static string Sprite(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;
}
