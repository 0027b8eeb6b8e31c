using System;
using UnityEngine;

/// <summary>
/// The game's start: does the Unity player's part for this game. It sets the screen, the layers and
/// the PlayerPrefs file, builds the scenes, loads Loader and plays frames of 1/60 s from typed lines:
/// wait S, tap P, drag P P, key NAME, call OBJECT METHOD, show. P is an object's name or X,Y in pixels.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start("game.prefs");
        string line;
        while (!Player.QuitRequested && (line = System.Console.ReadLine()) != null) Run(line);
    }

    public static void Start(string prefs_file)
    {
        Player.Reset();
        Player.SetScreen(1280, 720, 320f);
        Player.SetLayer(8, "UnitRed");
        Player.SetLayer(9, "UnitBlue");
        Player.SetLayer(10, "UnitGreen");
        Player.PrefsFile = prefs_file;
        Scenes.Register();
        Application.LoadLevel("Loader");
        Frames(2);
    }

    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait":
                Frames((int)Math.Round(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) * 60f));
                break;
            case "tap":
                Drag(Point(words[1]), Point(words[1]), 1);
                break;
            case "drag":
                Drag(Point(words[1]), Point(words[2]), 30);
                break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(words[1], out key)) { System.Console.WriteLine("no key " + words[1]); return; }
                Player.SetInput(Input.mousePosition, false, key);
                Frames(1);
                Player.SetInput(Input.mousePosition, false);
                Frames(1);
                break;
            case "call":
                GameObject target = GameObject.Find(words[1]);
                if (target == null) { System.Console.WriteLine("no object " + words[1]); return; }
                target.SendMessage(words[2]);
                Frames(1);
                break;
            case "show":
                Show();
                break;
            default:
                System.Console.WriteLine("commands: wait S, tap P, drag P P, key NAME, call OBJECT METHOD, show");
                break;
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Player.QuitRequested; i++) Player.Frame();
    }

    /// <summary>Press at from, move to to over steps frames, release, then leave time for a click to land.</summary>
    static void Drag(Vector3? from, Vector3? to, int steps)
    {
        if (from == null || to == null) return;
        for (int i = 0; i < steps; i++)
        {
            Player.SetInput(Vector3.Lerp(from.Value, to.Value, (float)i / steps), true);
            Frames(1);
        }
        Player.SetInput(to.Value, false);
        Frames(10);
    }

    // Where the camera that draws it shows it: the GUI camera for a ClickButton, else the main camera.
    static Vector3? Point(string name)
    {
        string[] xy = name.Split(',');
        if (xy.Length == 2) return new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f);
        GameObject go = GameObject.Find(name);
        if (go == null) { System.Console.WriteLine("no object " + name); return null; }
        Camera camera = go.GetComponent<ClickButton>() != null ? MenuSystem.singleton.GUICamera : Camera.main;
        Vector3 p = camera.WorldToScreenPoint(go.transform.position);
        return new Vector3(p.x, p.y, 0f);
    }

    /// <summary>Each active object with an enabled renderer that a camera sees: its text or sprite, its colour when not white and its alpha below 1.</summary>
    static void Show()
    {
        System.Console.WriteLine("show:");
        foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>())
        {
            if (!r.enabled || !Seen(r.bounds.center)) continue;
            TextMesh text = r.GetComponent<TextMesh>();
            SpriteRenderer sprite = r as SpriteRenderer;
            string what;
            Color color;
            if (text != null) { what = "\"" + text.text + "\""; color = text.color; }
            else if (sprite != null) { what = "sprite " + (sprite.sprite == null ? "none" : sprite.sprite.name); color = sprite.color; }
            else { what = "material " + (r.sharedMaterial == null ? "none" : r.sharedMaterial.name); color = r.sharedMaterial == null ? Color.white : r.sharedMaterial.color; }
            string name = r.name;
            for (Transform t = r.transform.parent; t != null; t = t.parent) name = t.name + "/" + name;
            string rgb = color.r < 0.995f || color.g < 0.995f || color.b < 0.995f ? string.Format(System.Globalization.CultureInfo.InvariantCulture, " color {0:0.00},{1:0.00},{2:0.00}", color.r, color.g, color.b) : "";
            System.Console.WriteLine("  " + name + ": " + what + rgb + (color.a < 0.995f ? string.Format(" alpha {0:0.00}", color.a) : ""));
        }
    }

    static bool Seen(Vector3 p)
    {
        foreach (Camera c in UnityEngine.Object.FindObjectsOfType<Camera>())
        {
            Vector3 s = c.WorldToScreenPoint(p);
            if (c.enabled && s.z > 0f && s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height) return true;
        }
        return false;
    }
}
