// Example host: plays Unity's part for the game's screens. It builds each scene's named objects,
// calls the scene script's Start, then takes one line of standard input a frame and calls that
// frame's Update. The inspector sprites are named blank placeholders.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All state here is static, as in the engine, so one process drives one scene at a time. Open
/// starts a load, the sceneLoaded handler runs Build, and Run then drives frames against whatever
/// script Build attached.
/// </summary>
public static class Host
{
    // Ticks the menu script's demoversion, as in the demo build's scene.
    public static bool demo;
    // The object that holds the loaded scene's script; null where this code has none.
    public static GameObject script;

    /// <summary>
    /// Subscribing here means the handler is in place before any member of Host is used. The first
    /// Open, from Main or from a test, therefore already finds its objects built; without it
    /// LoadScene would only clear the object list.
    /// </summary>
    static Host()
    {
        SceneManager.sceneLoaded += (scene, mode) => Build(scene);
    }

    static void Main(string[] args)
    {
        // Any argument spelled exactly "demo" sets the flag. The first other argument picks the
        // scene, so "demo settings" opens scene 2 in demo mode, and no arguments open the menu.
        demo = args.Contains("demo");
        Open(args.FirstOrDefault(a => a != "demo") ?? "menu");
        string line;
        // Quit is checked before each read, so no further line is consumed once a script has asked
        // to quit. The loop also ends at the end of input.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Run(line);
        // Printed only when a script asked to quit, not when input simply ran out.
        if (Application.quitRequested)
            Console.WriteLine("Quit");
    }

    // Opens "menu" (scene 0), "settings" (scene 2) or "serial", which no script loads.
    public static void Open(string scene)
    {
        // Any other name falls through to scene 0, so "foo" opens the menu.
        if (scene == "serial")
            SceneManager.LoadScene("serial");
        else
            SceneManager.LoadScene(scene == "settings" ? 2 : 0);
    }

    // One frame: the line's action, then the script's Update.
    public static void Run(string line)
    {
        // The count of 2 keeps the argument whole, so "ClickButton quality_2" gives the command
        // "ClickButton" and the argument "quality_2". An empty line gives one empty word.
        var words = line.Trim().Split(' ', 2);
        // Cleared every frame, so the report at the end shows only a URL opened during this frame.
        Application.openedURL = null;
        // Any line containing " = " is an assignment, checked before the commands. The named
        // object must exist and be active, since Find skips inactive objects.
        if (line.Contains(" = "))
        {
            var parts = line.Split(" = ", 2);
            var target = GameObject.Find(parts[0].Trim());
            // A slider takes the value parsed with the invariant culture ("5999.7" gives 5999.7).
            // Any other object gets the text written to its child named "Text", which must exist.
            var slider = target.GetComponent<Slider>();
            if (slider != null)
                slider.value = float.Parse(parts[1], CultureInfo.InvariantCulture);
            else
                target.transform.FindChild("Text").GetComponent<Text>().text = parts[1];
        }
        else if (words[0] == "key")
            Input.keysDown.Add(words[1]);
        else if (words[0] == "show")
            Show();
        else if (words[0] == "pref")
            Console.WriteLine(words[1] + " = " + (PlayerPrefs.HasKey(words[1]) ? PlayerPrefs.GetInt(words[1]).ToString() : "(not set)"));
        else if (words[0] != "")
            script?.SendMessage(words[0], words.Length > 1 ? words[1] : null);
        // Update runs every frame, after the action. If the action loaded a scene, script already
        // points at the new scene's object. When a scene has no script, script is null and this is
        // skipped.
        script?.SendMessage("Update");
        // Cleared after Update, so GetKeyDown reports a key for this one frame only.
        Input.keysDown.Clear();
        if (Application.openedURL != null)
            Console.WriteLine("OpenURL " + Application.openedURL);
    }

    static void Show()
    {
        // A header line with the engine's global settings, followed by one line per object.
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", quality level " + QualitySettings.GetQualityLevel()
            + ", volume " + AudioListener.volume.ToString(CultureInfo.InvariantCulture) + ", time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture)
            + ", cursor " + (Cursor.visible ? "shown" : "hidden"));
        // Objects come in creation order. A child is printed with its parent's name, as in
        // "button_inputselect/Text".
        foreach (var o in SceneManager.objects)
        {
            var line = (o.transform.parent != null ? o.transform.parent.gameObject.name + "/" : "") + o.name;
            if (!o.activeSelf)
                line += " inactive";
            if (o.GetComponent<Text>() != null)
                line += " text=\"" + o.GetComponent<Text>().text.Replace("\r\n", "\\r\\n") + "\"";
            if (o.GetComponent<Slider>() != null)
                line += " value=" + o.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture);
            if (o.GetComponent<CanvasGroup>() != null)
                line += " alpha=" + o.GetComponent<CanvasGroup>().alpha.ToString(CultureInfo.InvariantCulture);
            if (o.GetComponent<Image>() != null)
                line += " sprite=" + o.GetComponent<Image>().sprite?.name;
            Console.WriteLine(line);
        }
    }

    static void Build(Scene scene)
    {
        // Reset first, so a scene without a script leaves it null and Run's messages are skipped.
        script = null;
        if (scene.buildIndex == 0)
        {
            Make("highrez_text lowrez_text button_highrez button_lowrez button_getthefullversion", null);
            Make("button_desert button_island button_meadow button_playground button_carpark button_twotowers Image", null, typeof(Image));
            Make("button_settings button_throttlezeroselect button_deadzone button_mode_touch", "Text", typeof(CanvasGroup));
            Make("button_quality0 button_quality1 button_quality2 button_quality3 button_quality4 button_quality5 button_setup", null, typeof(CanvasGroup));
            Make("button_inputselect", "Text");
            Make("Slidervolume", null, typeof(Slider));
            // demoversion is set before Start is sent at the end of Build, so Start already sees
            // the flag.
            var menu = (menu_guimanagerscript)Attach(typeof(menu_guimanagerscript));
            menu.demoversion = demo;
            // Every public Sprite field of the menu script is given a sprite named after the
            // field, keeping one that is already set. This lets output and tests tell which field
            // an Image shows, such as "logoimage".
            foreach (var field in typeof(menu_guimanagerscript).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            {
                var sprite = (Sprite)field.GetValue(menu) ?? new Sprite();
                sprite.name = field.Name;
                field.SetValue(menu, sprite);
            }
            // This must follow the loop, which is what makes logoimage non-null.
            GameObject.Find("Image").GetComponent<Image>().sprite = menu.logoimage;
        }
        else if (scene.buildIndex == 2)
        {
            Make("Sliderthrottle Slideryaw Slidercyclic Sliderselflevelling Slidercameraangle SlidercameraFOV Slidermass Sliderdrag Sliderangulardrag Slidergravity", "Slidertext", typeof(Slider));
            Make("button_expo button_motionblur button_autozoom button_collision button_groundsound", "Text");
            Attach(typeof(settingsscript));
        }
        else if (scene.name == "serial")
        {
            // Texten carries its Text itself, while InputField carries it on a child named "Text".
            // This is why the tests read Texten with Label(name, null).
            Make("Texten", null, typeof(Text));
            Make("InputField", "Text");
            Attach(typeof(serialscript));
        }
        else
        {
            // Covers, for example, scene 1 or scenes 6 to 11. Nothing is built and Start is not
            // sent.
            Console.WriteLine("Loaded scene " + scene.buildIndex + ", which has no script in this code");
            return;
        }
        // Start is sent once, after every object exists, so the script's lookups by name succeed.
        script.SendMessage("Start");
    }

    // Makes an object of each name with these components, and a child with a Text if one is named.
    static void Make(string names, string child, params Type[] components)
    {
        // Names are split on single spaces, so the list must not contain double spaces.
        foreach (var name in names.Split(' '))
        {
            var o = new GameObject(name);
            foreach (var type in components)
                o.AddComponent(type);
            if (o.GetComponent<Image>() != null)
                o.GetComponent<Image>().sprite = new Sprite { name = name };
            if (child != null)
                new GameObject(child).AddComponent(typeof(Text)).transform.SetParent(o.transform);
        }
    }

    static Component Attach(Type type)
    {
        // The script object is named after its type and replaces any previous one as the target of
        // Run's messages.
        script = new GameObject(type.Name);
        return script.AddComponent(type);
    }
}
