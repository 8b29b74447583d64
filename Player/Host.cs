// The console start: does the engine's host part for the game's scripts. It registers the scenes,
// loads the main menu, then reads typed commands (click, drag, wait, show) until the input ends.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each command moves the pointer or invokes a click, sends the mouse messages the scripts listen
/// for, then runs Engine.Frame so the effects settle before the next line is read.
/// </summary>
public static class Host {
    const int DragFrames = 10;

    public static void Main() {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) {
            // Runs of spaces split as one, and a blank line gives no words, so it is skipped
            // without being echoed.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line);
            try {
                // The first word picks the command and the word count must match exactly; any
                // other form prints Unknown command.
                if (words[0] == "click" && words.Length == 2) Click(words[1]);
                else if (words[0] == "drag" && words.Length == 4) Drag(words[1], Number(words[2]), Number(words[3]));
                else if (words[0] == "wait" && words.Length == 2) Wait(Number(words[1]));
                else if (words[0] == "show" && words.Length == 1) Show();
                else Console.WriteLine("Unknown command: " + line);
            } catch (FormatException) {
                Console.WriteLine("Not a number in: " + line);
            }
        }
    }

    /// <summary>
    /// Invariant culture reads "1.5" as one and a half whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    public static void Start() {
        Scenes.Register();
        SceneManager.LoadScene("Scenes/MainMenu");
        // One frame runs after the load so the menu is in place before the first command or test
        // step.
        Engine.Frame();
    }

    static GameObject Find(string name) {
        // GameObject.Find sees only active objects, so a hidden one is reported missing and
        // callers return with nothing sent.
        var go = GameObject.Find(name);
        if (go == null) Console.WriteLine("No active object named " + name);
        return go;
    }

    static bool HasCollider(GameObject go, string name) {
        if (go.GetComponents<Collider2D>().Any(c => c.enabled)) return true;
        Console.WriteLine(name + " takes no pointer");
        return false;
    }

    /// <summary>A Button's click when it is enabled and interactable, else OnMouseDown and OnMouseUp.</summary>
    public static void Click(string name) {
        var go = Find(name);
        if (go == null) return;
        // The pointer is moved over the object on both paths, so scripts reading
        // Input.mousePosition during the click see it there.
        Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
        var button = go.GetComponent<Button>();
        if (button != null && button.enabled && button.interactable) {
            button.onClick.Invoke();
        } else if (HasCollider(go, name)) {
            Engine.SendToAll(go, "OnMouseDown");
            Engine.SendToAll(go, "OnMouseUp");
        }
        Engine.Frame();
    }

    public static void Drag(string name, float x, float y) {
        var go = Find(name);
        if (go == null || !HasCollider(go, name)) return;
        Vector3 start = Camera.main.WorldToScreenPoint(go.transform.position);
        Vector3 end = Camera.main.WorldToScreenPoint(new Vector3(x, y, go.transform.position.z));
        Input.mousePosition = start;
        Engine.SendToAll(go, "OnMouseDown");
        // A frame between the press and the first move lets the press take effect before dragging
        // starts.
        Engine.Frame();
        for (int i = 1; i <= DragFrames; ++i) {
            // Steps run from a tenth of the way to exactly the end: a drag from screen x 0 to 100
            // sends x 10, 20, up to 100.
            Input.mousePosition = Vector3.Lerp(start, end, (float)i / DragFrames);
            Engine.SendToAll(go, "OnMouseDrag");
            Engine.Frame();
        }
        Engine.SendToAll(go, "OnMouseUp");
        Engine.Frame();
    }

    public static void Wait(float seconds) {
        // Frames are seconds over the frame time, rounded: with deltaTime 0.02, Wait(1) runs 50
        // frames; zero or negative seconds run none.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); ++i) Engine.Frame();
    }

    public static void Show() {
        foreach (var root in Engine.Roots) Show(root, 0);
    }

    static void Show(GameObject go, int depth) {
        // activeSelf is checked, so an inactive object hides its whole subtree.
        if (!go.activeSelf) return;
        var parts = go.GetComponents<Component>().Where(c => !(c is Behaviour b) || b.enabled)
            .Select(c => c.Describe()).Where(d => d != null).ToList();
        // The z angle is rounded to whole degrees before % 360, so 359.6 becomes 360 and then 0,
        // which is not printed.
        double angle = Math.Round(go.transform.eulerAngles.z) % 360;
        if (angle != 0) parts.Insert(0, "angle " + angle);
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go) parts.Add("selected");
        Console.WriteLine(new string(' ', 2 * depth) + go.name + " " + go.transform.position + (parts.Count > 0 ? " " + string.Join(", ", parts) : ""));
        for (int i = 0; i < go.transform.childCount; ++i) Show(go.transform.GetChild(i).gameObject, depth + 1);
    }
}
