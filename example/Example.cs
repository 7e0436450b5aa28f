// Does the engine's part for the scripts: builds one scene of the real classes, then runs its
// frames from commands read one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Reads commands until standard input ends, where ReadLine returns null, handing each line to
    /// Run on its own.
    /// </summary>
    public static void Main()
    {
        Build();
        for (string line; (line = Console.ReadLine()) != null;)
            Run(line);
    }

    /// <summary>
    /// Returns the first object with that name, or null; a destroyed object leaves Scene.objects at
    /// the end of the frame, so it is not found after that.
    /// </summary>
    public static GameObject Find(string name) => Scene.objects.Find(o => o.name == name);

    /// <summary>
    /// Scene.New empties any earlier scene first, so Build can run again for a fresh state.
    /// Scene.Frame updates objects in the order they are made here.
    /// </summary>
    public static void Build()
    {
        Scene.New();
        // Tagged MainCamera so Camera.main finds it; at x 0 and y 0 a screen point keeps its x and
        // y in the world.
        GameObject camera = Add("Main Camera", 0, 0, tag: "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        GameObject manager = Add("GameManager", 0, 0);
        GameObject gameOverScreen = Add("GameOverScreen", 0, 0, manager);
        gameOverScreen.SetActive(false);
        Scene.Set(manager.AddComponent<GameManager>(), "gameOverScreen", gameOverScreen);

        GameObject dialogue = Add("Dialogue", 0, 0);
        DialogueUI dialogueUI = dialogue.AddComponent<DialogueUI>();
        Add("GuideText", 0, 0, dialogue).AddComponent<TextMeshProUGUI>();

        GameObject fade = Add("Fade", 0, 0);
        // Starts fully transparent; FadeScreen reads this Image with GetComponent, so both must
        // sit on the same object.
        fade.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        FadeScreen fadeScreen = fade.AddComponent<FadeScreen>();

        GameObject player = Add("Player", 0, 0, tag: "Player");
        PlayerBehaviour playerBehaviour = player.AddComponent<PlayerBehaviour>();
        GameObject flashLight = Add("FlashLight", 0, 0, player);
        flashLight.SetActive(false);
        Scene.Set(playerBehaviour, "hasFlashLight", true);
        Scene.Set(playerBehaviour, "flashLight", flashLight);
        Scene.Set(playerBehaviour, "playerVision", Add("Vision", 0, 0, player));
        playerBehaviour.dialogueUI = dialogueUI;
        // The stub body moves the player by its velocity each frame, and the capsule counts as a
        // circle of radius 0.5 for triggers.
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CapsuleCollider2D>();
        player.AddComponent<Animator>();

        // The ExitPoint is a child of the HideSpot at (0, 5); Add sets its position after
        // parenting, so (2, 5) is its world position.
        Add("ExitPoint", 2, 5, Solid("HideSpot", 0, 5, "HideSpot"));

        // Items lie on the x axis 3 units apart, at 5, 8, 11 and 14; two radii of 0.5 touch only
        // below a distance of 1, so the player overlaps at most one item at a time.
        Item("Battery", 5, "Battery");
        Scene.Set(Item("Keycard", 8, "Keycard"), "keyCardName", "Red");
        Item("Fuse", 11, "Fuse");
        // The crate gets only the tag Item, with no kind after it.
        Item("Crate", 14);

        GameObject note = Solid("Note", -5, 0);
        ReadNote readNote = note.AddComponent<ReadNote>();
        readNote.dialogueUI = dialogueUI;
        GameObject noteImage = Add("NoteImage", -5, 0, note);
        noteImage.SetActive(false);
        Scene.Set(readNote, "noteImage", noteImage);

        TeleportManager teleportManager = Add("TeleportManager", 0, 0).AddComponent<TeleportManager>();
        // PadA sits at (0, -5) with ID 1 and PadB at (20, -20) with ID 2; Pad takes the ID before
        // the position.
        teleportManager.teleportPads = new[] { Pad("PadA", 1, 0, -5), Pad("PadB", 2, 20, -20) };
        teleportManager.fadeScreen = fadeScreen;

        GameObject keypad = Add("Keypad", 0, 0);
        NumPad numPad = keypad.AddComponent<NumPad>();
        Scene.Set(numPad, "contentText", Add("Display", 0, 0, keypad).AddComponent<TextMeshProUGUI>());
        Scene.Set(numPad, "passWord", "1234");
        Scene.Set(numPad, "keyCodeDoor", Add("Door", -10, 0).AddComponent<KeyCodeDoor>());

        GameObject guard = Add("Guard", 0, 0);
        NPC_Behaviour npc = guard.AddComponent<NPC_Behaviour>();
        guard.AddComponent<Animator>();
        // Waypoints are appended in order, W1 at (-20, 20) then W2 at (-10, 20).
        npc.waypoints.Add(Add("W1", -20, 20).transform);
        npc.waypoints.Add(Add("W2", -10, 20).transform);
        Scene.Set(npc, "player", player);
    }

    /// <summary>
    /// Parenting happens before the position is set, so x and y are world coordinates whatever the
    /// parent; z is always 0.
    /// </summary>
    private static GameObject Add(string name, float x, float y, GameObject parent = null, string tag = "Untagged")
    {
        GameObject gameObject = new GameObject(name) { tag = tag };
        if (parent != null)
            gameObject.transform.SetParent(parent.transform);
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    /// <summary>
    /// Adds a plain Collider2D, which the stub treats as a circle of radius 0.5.
    /// </summary>
    private static GameObject Solid(string name, float x, float y, string tag = "Untagged")
    {
        GameObject gameObject = Add(name, x, y, tag: tag);
        gameObject.AddComponent<Collider2D>();
        return gameObject;
    }

    /// <summary>
    /// The object gets the Unity tag Reveal and a tag list with Item first, then the kinds:
    /// Item("Keycard", 8, "Keycard") gives an object at (8, 0) tagged Item and Keycard.
    /// </summary>
    private static MultiTag Item(string name, float x, params string[] kinds)
    {
        MultiTag multiTag = Solid(name, x, 0, "Reveal").AddComponent<MultiTag>();
        Scene.Set(multiTag, "tags", kinds.Prepend("Item").ToList());
        return multiTag;
    }

    private static TeleportPad Pad(string name, int padID, float x, float y)
    {
        TeleportPad pad = Solid(name, x, y).AddComponent<TeleportPad>();
        pad.padID = padID;
        return pad;
    }

    public static void Run(string line)
    {
        // Runs of spaces are dropped, so a blank line has no first word and falls to the
        // unknown-command branch.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "hold":
                    // Every key name is parsed before the held set is cleared, so a bad name
                    // throws and leaves the held keys as they were; hold with no keys releases
                    // them all.
                    List<KeyCode> keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToList();
                    Input.held.Clear();
                    Input.held.UnionWith(keys);
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    break;
                case "press":
                    // Input.down is cleared at the end of each frame, so a press counts only
                    // during the next frame run.
                    Input.down.Add(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "frames":
                    // A count of zero or less runs no frame but still prints.
                    for (int frame = int.Parse(words[1]); frame > 0; frame--)
                        Scene.Frame();
                    Print();
                    break;
                case "call":
                    Call(words[1], words[2], words.Skip(3).ToArray());
                    break;
                default:
                    Console.WriteLine("Unknown command, skipped: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("Bad command, skipped: " + line);
        }
    }

    // Calls a public method of a component on the named object, as a UI button or a script would.
    private static void Call(string objectName, string methodName, string[] args)
    {
        GameObject target = Find(objectName);
        // The first component with a public method of that name is used; a missing object gives
        // null through ?. and reaches the same message.
        Component component = target?.GetComponents<Component>().FirstOrDefault(c => c.GetType().GetMethod(methodName) != null);
        if (component == null)
        {
            Console.WriteLine($"No method {methodName} on {objectName}, skipped");
            return;
        }
        MethodInfo method = component.GetType().GetMethod(methodName);
        // Arguments are converted to the parameter types by position; extra words are ignored and
        // too few throw IndexOutOfRangeException, so "call Player AddKeycard Blue" passes the
        // string Blue.
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray();
        object result = method.Invoke(component, values);
        // A non-void result is written out, such as True for a bool.
        if (method.ReturnType != typeof(void))
            Console.WriteLine(result);
    }

    /// <summary>
    /// One line an object in scene order, for example: Player active at (0.00, 0.00, 0.00) facing
    /// (0.00, 1.00, 0.00).
    /// </summary>
    private static void Print()
    {
        foreach (GameObject o in Scene.objects)
        {
            string line = $"{o.name} {(o.activeSelf ? "active" : "inactive")} at {o.transform.position} facing {o.transform.up}";
            // GetComponent gives null when the component is missing, so each pattern adds its part
            // only where the component exists.
            if (o.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
                line += $" text \"{text.text}\"";
            if (o.GetComponent<Image>() is Image image)
                line += $" alpha {image.color.a:F2}";
            if (o.GetComponent<Animator>() is Animator animator)
                line += $" isWalking {animator.GetBool("isWalking")} isRunning {animator.GetBool("isRunning")}";
            Console.WriteLine(line);
        }
    }
}
