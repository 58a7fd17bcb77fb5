// The short example that plays Unity's part: it loads the Main scene on an Android player, opens the
// title, then reads one command a line (scene, frames, wait, touch, drag, fingers, key, click, gui,
// dialog, show, log, quit) and prints what each did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObveZa.Scene.Main;
using ObveZa.Scene.QuestMain;
using UnityEngine;
using Plugin = com.obveza.unityplugin;

public static class Program
{
    public static void Main()
    {
        // An http_proxy value from the environment, when present, leaves HttpClient's default
        // proxy as it is; only its absence triggers the assignment below.
        if (Environment.GetEnvironmentVariable("http_proxy") == null)
        {
            // The game's requests never go to the addresses in its code: without a setting, to the stand-in server's default port here.
            System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy("http://127.0.0.1:8080");
        }
        // The platform is set before any scene is registered or loaded, so every script built
        // afterwards reads Android from Application.platform.
        Application.platform = RuntimePlatform.Android;
        // Registration comes first because LoadScene and every later scene change look scenes up
        // by the names Register gives them.
        Scenes.Register();
        Engine.LoadScene("Main");
        // The title change follows the load of Main, whose SceneManager object carries out the
        // change.
        SceneManager.SceneChange(SceneManager.Scene.Title, SceneManager.Effect.FadeOut);
        // Engine.Wait returns the number of frames it ran, printed with the scene the title change
        // ended in.
        Console.WriteLine("started: " + Engine.Wait() + " frames, scene " + Application.loadedLevelName);
        // Anything logged while starting up is printed before the first command is read.
        PrintLog();
        string line;
        // The loop ends on the quit command, which sets QuitRequested, or at the end of input,
        // where ReadLine gives null; the flag is tested first, so no line is read after quit.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Lines of only spaces are skipped, and Run always gets the trimmed text.
            if (line.Trim().Length > 0)
            {
                Run(line.Trim());
            }
        }
        // The log is printed again after Quit, so messages written while the application closes
        // still appear.
        Engine.Quit();
        PrintLog();
        Console.WriteLine("application quit");
    }

    private static void Run(string line)
    {
        // The split stops at the first space, so "click Icon#2 OnPress" gives the command "click"
        // and the rest "Icon#2 OnPress".
        string[] words = line.Split(' ', 2);
        // A bare command such as wait leaves rest empty.
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "scene":
                SceneManager.Scene scene;
                // An enum name with a live SceneManager gets the fade change; any other text, such
                // as Touch or Sprites, or any name while SceneManager.Instance is null, is loaded
                // directly by that name.
                if (Enum.TryParse(rest, out scene) && SceneManager.Instance != null)
                {
                    SceneManager.SceneChange(scene, SceneManager.Effect.FadeInOut);
                }
                else
                {
                    Application.LoadLevelAsync(rest);
                }
                // The printed scene name is read after Wait returns, so it shows where the load
                // ended.
                int frames = Engine.Wait();
                Console.WriteLine("scene " + Application.loadedLevelName + " after " + frames + " frames");
                break;
            case "frames":
                // The count is parsed as an int, so "frames 30" runs thirty frames.
                Engine.Frames(int.Parse(rest));
                Console.WriteLine(rest + " frames");
                break;
            case "wait":
                Console.WriteLine("waited " + Engine.Wait() + " frames");
                break;
            case "touch":
                float[] xy = Numbers(rest);
                RaycastHit hit;
                // Report runs only when a main camera exists and the ray hits, and it always
                // returns true, so isHit is exactly the hit result; the ray is cast before the
                // tap, from the screen point with z 0.
                bool isHit = Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(xy[0], xy[1])), out hit) && Report("touch hits " + hit.collider.name);
                // The tap is sent whether or not the ray hit anything.
                Engine.Tap(new Vector2(xy[0], xy[1]));
                Console.WriteLine("tapped at (" + xy[0] + ", " + xy[1] + ")" + (isHit ? string.Empty : ", nothing under it"));
                break;
            case "drag":
                float[] d = Numbers(rest);
                // Five numbers: start x and y, end x and y, then the frame count, truncated by the
                // cast, so 10.7 runs 10 frames.
                Engine.Drag(new Vector2(d[0], d[1]), new Vector2(d[2], d[3]), (int)d[4]);
                Console.WriteLine("dragged from (" + d[0] + ", " + d[1] + ") to (" + d[2] + ", " + d[3] + ") over " + d[4] + " frames");
                break;
            case "fingers":
                float[] f = Numbers(rest);
                // Same five numbers as drag: two finger positions and a frame count truncated to
                // an int.
                Engine.Fingers(new Vector2(f[0], f[1]), new Vector2(f[2], f[3]), (int)f[4]);
                Console.WriteLine("held two fingers at (" + f[0] + ", " + f[1] + ") and (" + f[2] + ", " + f[3] + ") for " + f[4] + " frames");
                break;
            case "key":
                // The name is parsed against KeyCode with Enum.Parse, which matches
                // case-sensitively.
                Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                Console.WriteLine("held " + rest + " for a frame");
                break;
            case "click":
                string[] parts = rest.Split(' ');
                GameObject target = Find(parts[0]);
                // Without a second word the message is OnClick.
                string message = parts.Length > 1 ? parts[1] : "OnClick";
                Collider collider = target == null ? null : target.GetComponent<Collider>();
                // Checked in order: no active object, then a collider that exists but is off, and
                // only then is the message sent; Send's result tells whether any script took it.
                Console.WriteLine(target == null ? "no active object " + parts[0]
                    : collider != null && !collider.enabled ? "the collider of " + parts[0] + " is off: NGUI sends it no click"
                    : Engine.Send(target, message) ? "sent " + message + " to " + parts[0] : "no script of " + parts[0] + " has " + message);
                break;
            case "gui":
                Console.WriteLine(GUI.Press(rest) ? "pressed the button " + rest : "no button " + rest + " took the press");
                break;
            case "dialog":
                // The title of the last dialog in the list is read before Press runs, since the
                // message is printed afterwards.
                string title = Plugin.DialogManager.Dialogs.Count == 0 ? null : Plugin.DialogManager.Dialogs.Last().title;
                Console.WriteLine(Plugin.DialogManager.Press(rest) ? "pressed " + rest + " of the dialog " + title : "no open dialog with a " + rest + " button");
                break;
            case "show":
                Show(rest);
                break;
            case "log":
                PrintLog();
                break;
            case "quit":
                // The flag stops Main's loop before another line is read.
                Engine.QuitRequested = true;
                break;
            default:
                // Any unknown word, and any command not listed above, prints this list of
                // commands.
                Console.WriteLine("commands: scene NAME, frames N, wait, touch X Y, drag X1 Y1 X2 Y2 N, fingers X1 Y1 X2 Y2 N, key NAME, click NAME[#N] [MESSAGE], gui TEXT, dialog positive|neutral|negative, show [NAME], log, quit");
                break;
        }
    }

    /// <summary>
    /// InvariantCulture makes "1.5" parse as one and a half whatever the machine's locale.
    /// </summary>
    private static float[] Numbers(string text) { return text.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray(); }

    /// <summary>
    /// Always true, so it can sit inside the &amp;&amp; chain in touch without changing the result.
    /// </summary>
    private static bool Report(string text)
    {
        Console.WriteLine(text);
        return true;
    }

    /// <summary>
    /// Each entry TakeLog returns is printed indented under "log:".
    /// </summary>
    private static void PrintLog()
    {
        foreach (string entry in Engine.TakeLog())
        {
            Console.WriteLine("  log: " + entry);
        }
    }

    /// <summary>The active objects of a name or "Parent/Child" path, in the order they were made.</summary>
    private static List<GameObject> Matching(string path)
    {
        // Names are matched from the last one back through the parents, so "UI/Egg" takes an Egg
        // whose parent is UI; anything above UI is not checked, and a single name matches at any
        // depth.
        string[] names = path.Split('/');
        return Engine.Objects.Where(go =>
        {
            Transform t = go.transform;
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != names[i])
                {
                    return false;
                }
            }
            // The path check comes first; only a full path match then needs the object to be
            // active in the hierarchy.
            return go.activeInHierarchy;
        }).ToList();
    }

    /// <summary>NAME, or NAME#N for the Nth active object of that name.</summary>
    private static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        List<GameObject> found = Matching(parts[0]);
        // The number after # counts from 1: "Icon#2" gives index 1, while "#0" or a number past
        // the matches gives null, and no # gives the first match.
        int index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        return index >= 0 && index < found.Count ? found[index] : null;
    }

    private static void Show(string name)
    {
        // An empty name prints every active root object; otherwise each match starts its own tree.
        List<GameObject> roots = name.Length == 0 ? Engine.Objects.Where(go => go.transform.parent == null && go.activeInHierarchy).ToList() : Matching(name);
        // One counter dictionary serves all printed trees, so a repeated name gets #2, #3 in print
        // order across the whole output.
        Dictionary<string, int> seen = new Dictionary<string, int>();
        foreach (GameObject root in roots)
        {
            Show(root, 0, seen);
        }
        foreach (string label in GUI.Labels)
        {
            // Line breaks inside a GUI label print as " | " so each label stays on one line.
            Console.WriteLine("gui label: " + label.Replace("\r\n", " | "));
        }
        foreach (Plugin.DialogManager.Dialog dialog in Plugin.DialogManager.Dialogs)
        {
            // Buttons whose first value is empty are left out; each other button prints as its key
            // and first value.
            Console.WriteLine("dialog: " + dialog.title + " / " + dialog.text + " [" + string.Join(" | ", dialog.buttons.Where(b => !string.IsNullOrEmpty(b.Value[0])).Select(b => b.Key + ": " + b.Value[0])) + "]");
        }
        if (Plugin.MediationAdManager.Banner != null)
        {
            Console.WriteLine("banner: " + Plugin.MediationAdManager.Banner);
        }
    }

    private static void Show(GameObject go, int depth, Dictionary<string, int> seen)
    {
        // Returning here also skips the whole subtree, so children of an inactive object never
        // print.
        if (!go.activeInHierarchy)
        {
            return;
        }
        int count;
        // The first object of a name counts 1 and gets no suffix; the second of that name prints
        // as NAME#2.
        seen[go.name] = count = seen.TryGetValue(go.name, out count) ? count + 1 : 1;
        // With a main camera the position printed is in screen pixels; without one it is the world
        // position.
        Vector3 point = Camera.main == null ? go.transform.position : Camera.main.WorldToScreenPoint(go.transform.position);
        string text = new string(' ', depth * 2) + go.name + (count > 1 ? "#" + count : string.Empty)
            + string.Format(CultureInfo.InvariantCulture, " at ({0:F0}, {1:F0})", point.x, point.y);
        UILabel label = go.GetComponent<UILabel>();
        UISprite sprite = go.GetComponent<UISprite>();
        ImageNumber number = go.GetComponent<ImageNumber>();
        GUIText guiText = go.GetComponent<GUIText>();
        MeshRenderer mesh = go.GetComponent<MeshRenderer>();
        tk2dBaseSprite tk2d = go.GetComponent<tk2dBaseSprite>();
        // Labels and sprites are described only while enabled; the other parts print whenever the
        // component is there.
        if (label != null && label.enabled)
        {
            text += " label \"" + label.text + "\"";
        }
        if (sprite != null && sprite.enabled)
        {
            text += " sprite " + sprite.spriteName + string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", sprite.alpha);
        }
        if (number != null)
        {
            // Only enabled digit sprites list their scale, one "XxY" each.
            text += " digits " + number.number + " sized " + string.Join(" ", number.sprite.Where(s => s != null && s.enabled).Select(s => string.Format(CultureInfo.InvariantCulture, "{0}x{1}", s.transform.localScale.x, s.transform.localScale.y)));
        }
        if (guiText != null)
        {
            text += " text \"" + guiText.text.Replace("\n", " | ") + "\"";
        }
        if (mesh != null && mesh.material != null && mesh.material.mainTexture != null)
        {
            text += " texture " + mesh.material.mainTexture.name + " " + mesh.material.mainTexture.width + "x" + mesh.material.mainTexture.height;
        }
        if (tk2d != null)
        {
            // Dimensions are added only when the tk2d sprite is a sliced one.
            tk2dSlicedSprite sliced = tk2d as tk2dSlicedSprite;
            text += string.Format(CultureInfo.InvariantCulture, " tk2d scale {0:0.####}x{1:0.####} object {2}x{3}", tk2d.scale.x, tk2d.scale.y, go.transform.localScale.x, go.transform.localScale.y)
                + (sliced == null ? string.Empty : string.Format(CultureInfo.InvariantCulture, " dimensions {0}x{1}", sliced.dimensions.x, sliced.dimensions.y));
        }
        Console.WriteLine(text);
        // Each child prints two spaces deeper than its parent.
        foreach (Transform child in go.transform)
        {
            Show(child.gameObject, depth + 1, seen);
        }
    }
}
