// The start: does the engine's part. It builds each scene's objects (Scenes.cs), runs frames, prints every
// Debug.Log line and reads commands, one a line: click NAME [N] (the N-th of those so named), type NAME TEXT,
// key KEY FRAMES, tap X Y, wait FRAMES, show, quit.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    public static TextWriter Output = Console.Out;
    static bool s_hooked;

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "TilteScene");
        string line;
        while ((line = Console.ReadLine()) != null && Command(line)) { }
    }

    /// <summary>Loads the first scene (the title, as Unity does, or the debug scene TestMode), and runs its first frame.</summary>
    public static void Start(string scene = "TilteScene")
    {
        if (!s_hooked)
        {
            s_hooked = true;
            Application.logMessageReceived += (text, stack, type) => Output.WriteLine(text + (Environment.GetEnvironmentVariable("DBG") != null ? "\n" + stack : ""));
            SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        }
        Engine.Handle(() => SceneManager.LoadScene(scene)); // the load takes effect at the end of this frame, as a click's does
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Runs one command; false for quit.</summary>
    public static bool Command(string line)
    {
        string[] word = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0) return true;
        switch (word[0])
        {
            case "quit": return false;
            case "wait": Frames(Arg(word, 1, 1)); return true;
            case "show": Show(); return true;
            case "click": Engine.Handle(() => Click(Named(word, word.Length > 2 ? int.Parse(word[2]) : 0))); break;
            case "type":
                InputField field = Named(word)?.GetComponent<InputField>();
                if (field != null) field.text = word.Length > 2 ? word[2] : "";
                break;
            case "key":
                KeyCode key = Input.ToKey(word.Length > 1 ? word[1] : "");
                Input.SetKey(key, true);
                Frames(Arg(word, 2, 1));
                Input.SetKey(key, false);
                break;
            case "tap":
                Vector3 at = new Vector3(Arg(word, 1, 0), word.Length > 2 ? int.Parse(word[2]) : 0, 0);
                if (at.x < 0 || at.y < 0 || at.x >= Screen.width || at.y >= Screen.height)
                {
                    Output.WriteLine("tap off the screen (" + Screen.width + "x" + Screen.height + "): " + at.x + " " + at.y);
                    return true;
                }
                Touch touch = new Touch { position = at, phase = TouchPhase.Began, tapCount = 1 };
                Input.SetTouches(new[] { touch });
                Input.SetMouse(at, true);
                Engine.Frame();
                touch.phase = TouchPhase.Ended;
                Input.SetTouches(new[] { touch });
                Input.SetMouse(at, false);
                Engine.Frame();
                Input.SetTouches(null);
                break;
            default: Output.WriteLine("unknown command: " + word[0]); return true;
        }
        Engine.Frame();
        return true;
    }

    static int Arg(string[] word, int index, int otherwise)
    {
        return word.Length > index ? int.Parse(word[index].Split(' ')[0]) : otherwise;
    }

    /// <summary>The active object of that name (the index-th of those that share it, in the order they were made).</summary>
    static GameObject Named(string[] word, int index = 0)
    {
        string name = word.Length > 1 ? word[1] : "";
        GameObject found = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(g => g.name == name && g.activeInHierarchy).ElementAtOrDefault(index);
        if (found == null) Output.WriteLine("no active object named " + name);
        return found;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>Presses a UI object: its Button, Toggle, EventTrigger entries and pointer handlers.</summary>
    public static void Click(GameObject target)
    {
        if (target == null) return;
        PointerEventData data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, selectedObject = target };
        Button button = target.GetComponent<Button>();
        if (button != null && button.interactable) button.onClick.Invoke();
        Toggle toggle = target.GetComponent<Toggle>();
        if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
        foreach (EventTriggerType id in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerClick })
            foreach (EventTrigger trigger in target.GetComponents<EventTrigger>())
                foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == id))
                    entry.callback.Invoke(data);
        foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(data);
        foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(data);
        foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
    }

    /// <summary>Prints the active scene and the texts of the active UI Text objects.</summary>
    static void Show()
    {
        Output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
                Output.WriteLine(text.name + ": " + text.text);
    }
}
