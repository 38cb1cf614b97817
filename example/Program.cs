// The host: what the Unity player does for this game. It holds the build list, each scene given as
// the code that creates its objects and sets their fields as a scene file would, and plays the game
// from typed commands on standard input, printing the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Scenes get build indices in the order they are added, so LoadScene(0) queues MainMenu.
    /// Frame(0) runs a zero-length frame whose end builds that scene and sends Awake; Start follows
    /// on the first frame of a wait. Input is read until the stream ends.
    /// </summary>
    static void Main()
    {
        SceneManager.AddToBuild("MainMenu", MenuScene);
        // A hole is (name, x, y, big), with x and y relative to the Barrel object, which sits at
        // the origin.
        SceneManager.AddToBuild("Level1", () => Level("Level1Theme", 0, ("SmallHole", -3, 2, false), ("BigHole", 0, 2, true)));
        SceneManager.AddToBuild("Level2", () => Level("Level2Theme", 2, ("LeftHole", -3, 2, false), ("RightHole", 3, 2, false)));
        SceneManager.AddToBuild("Credits", CreditsScene);
        SceneManager.LoadScene(0);
        Engine.Frame(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The words after the first are joined back together, so a key name may hold spaces,
            // as in "press left shift".
            var words = line.Trim().Split(' ');
            var rest = string.Join(" ", words.Skip(1));
            if (words[0] == "press")
                Input.Press(rest);
            else if (words[0] == "axis" && words.Length == 3)
                Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
            else if (words[0] == "wait" && words.Length == 2)
            {
                // Runs one frame per 1/60 s of the requested time, rounded: "wait 0.5" gives 30
                // frames and "wait 0.001" gives none, but the screen is still printed.
                for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0; i--)
                    Engine.Frame(1 / 60f);
                // Time.time is the scaled clock, so it stands still while the time scale is 0,
                // even though frames run.
                Console.WriteLine($"== {SceneManager.GetActiveScene().name}, {Time.time:0.00} s");
                foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
                    Print(root);
                Console.WriteLine();
            }
            else if (words[0] != "")
                Console.WriteLine("commands: press KEY, axis NAME VALUE, wait SECONDS");
        }
    }

    /// <summary>
    /// An inactive object is skipped along with its whole subtree. An active one prints only if it
    /// has something to show, but its children are visited either way.
    /// </summary>
    static void Print(GameObject g)
    {
        if (!g.activeSelf)
            return;
        var shows = new List<string>();
        if (g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
            shows.Add($"text \"{text.text}\"");
        if (g.GetComponent<Image>() is Image image)
            shows.Add($"fill {image.fillAmount:0.00}");
        if (g.GetComponent<SpriteMask>() is SpriteMask mask)
            shows.Add($"cutoff {mask.alphaCutoff:0.00}");
        if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite)
            shows.Add(sprite.enabled ? $"sprite {sprite.sortingOrder}" : "hidden");
        if (g.GetComponent<Animator>() is Animator animator)
        {
            // Parameters that are false or 0 are left out. A true bool or a set trigger shows its
            // bare name; any other value shows as name=value, so a float of 1.25 gives name=1.25.
            shows.AddRange(animator.parameters.Where(p => !p.Value.Equals(false) && !p.Value.Equals(0f))
                .Select(p => p.Value.Equals(true) ? p.Key : $"{p.Key}={p.Value:0.##}"));
            if (animator.speed != 1)
                shows.Add($"speed {animator.speed:0.00}");
        }
        if (shows.Count > 0)
            Console.WriteLine($"{g.name} {g.transform.position}: {string.Join(", ", shows)}");
        for (int i = 0; i < g.transform.childCount; i++)
            Print(g.transform.GetChild(i).gameObject);
    }

    /// <summary>
    /// Setting the parent before localPosition makes x and y relative to that parent; without a
    /// parent the object stays a root at (x, y).
    /// </summary>
    static GameObject Obj(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null)
            g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    // Adds a component and sets its serialized fields, private ones included.
    static T Add<T>(GameObject g, params (string name, object value)[] fields) where T : Component
    {
        var component = g.AddComponent<T>();
        foreach (var (name, value) in fields)
        {
            FieldInfo field = null;
            // Walks from T up through its base classes, so inherited private fields such as
            // Behaviour's isEnabled can be set. A name that no class declares runs t to null and
            // throws NullReferenceException.
            for (var t = typeof(T); field == null; t = t.BaseType)
                field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Enum fields accept plain ints, which Enum.ToObject converts, so a scene can pass a
            // number for an enum field.
            field.SetValue(component, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, value) : value);
        }
        return component;
    }

    /// <summary>
    /// Maps each clip name to its length in seconds and the event sent when it ends, or null for
    /// none.
    /// </summary>
    static Dictionary<string, (float, string)> Clips(params (string name, float length, string end)[] clips) =>
        clips.ToDictionary(c => c.name, c => (c.length, c.end));

    // Lower on the floor draws on top: the sorting order is -10 y, floored.
    static void SortByHeight(GameObject g) =>
        Add<AutomaticLayerOrdering>(g, ("tracker", g.transform), ("coordinateToTrack", 1), ("invertAxis", true), ("precision", 1));

    static GameObject Panel(string name, string text)
    {
        var panel = Obj(name);
        Add<TextMeshProUGUI>(panel, ("text", text));
        panel.SetActive(false);
        return panel;
    }

    static void MenuScene()
    {
        Add<GameManager>(Obj("GameManager"));
        var audio = Obj("AudioManager");
        Add<AudioSource>(audio);
        // Makes one clip per SFX member, named after it and in the enum's order.
        Add<AudioManager>(audio, ("clips", Enum.GetNames(typeof(SFX)).Select(n => new AudioClip { name = n }).ToArray()));
        // Entries stack downward from y 0 to -2. Select is deferred, so these objects are made
        // only when ToArray runs inside the MainMenu call, after MainMenu and LevelText.
        // Enumerating it again would make new objects.
        var highlights = new[] { "Play", "Credits", "Quit" }
            .Select((entry, i) => Add<TextMeshProUGUI>(Obj(entry, 0, -i), ("text", $"[{entry}]")).gameObject);
        Add<MainMenu>(Obj("MainMenu"), ("levelText", Add<TextMeshProUGUI>(Obj("LevelText", 0, 1))),
            ("levelnames", new[] { "Level 1", "Level 2" }), ("highlights", highlights.ToArray()));
    }

    static void CreditsScene()
    {
        Add<Credits>(Obj("Credits"));
        Add<TextMeshProUGUI>(Obj("CreditsText"), ("text", "CREDITS - A: back to the menu"));
    }

    static void Level(string track, float timeToLeak, params (string name, float x, float y, bool big)[] holes)
    {
        var camera = Obj("Main Camera", tag: "MainCamera");
        Add<Camera>(camera);
        Add<Animator>(camera, ("clips", Clips(("Shake", .5f, null))));
        var readyPanel = Obj("ReadyPanel");
        Add<TextMeshProUGUI>(Obj("ReadyText", parent: readyPanel));
        Add<BattleController>(Obj("BattleController"), ("waterLevelUI", Add<Image>(Obj("Water", 0, -5), ("fillAmount", 0f))),
            ("readyPanel", readyPanel), ("victoryPanel", Panel("VictoryPanel", "VICTORY")), ("losePanel", Panel("LosePanel", "FLOODED")));
        var music = Obj("Music");
        Add<AudioSource>(music, ("clip", new AudioClip { name = track }));
        Add<Music>(music);
        Add<BananaDirector>(Obj("BananaDirector"));

        // Holes are children of the Barrel, tagged Hole, each with a trigger circle of radius 1 if
        // big and 0.5 if small. Each hole's tape animator sits on its own child object.
        var barrel = Obj("Barrel");
        Add<Animator>(barrel);
        Add<Barrel>(barrel, ("timeToLeak", timeToLeak));
        foreach (var (name, x, y, big) in holes)
        {
            var hole = Obj(name, x, y, "Hole", barrel);
            Add<Animator>(hole);
            Add<SpriteRenderer>(hole);
            Add<CircleCollider2D>(hole, ("isTrigger", true), ("radius", big ? 1f : .5f));
            Add<HoleController>(hole, ("imBig", big), ("bigWaterFlow", 3f), ("smallWaterFlow", 2f),
                ("_tapedAnimator", Add<Animator>(Obj(name + "Tape", parent: hole))));
        }

        // Player 1 stands at x -1 and slaps with Space; player 2 stands at x 1 and slaps with
        // Return. Each player's tag is its name, and each gets an ammo display at (-4, -4) or (4,
        // -4) that starts as "iiiii".
        for (int i = 1; i <= 2; i++)
        {
            var player = Obj("Player" + i, i == 1 ? -1 : 1, 0, "Player" + i);
            var bubble = Obj("ShoutBubble" + i, parent: player);
            Add<SpriteRenderer>(bubble);
            bubble.SetActive(false);
            var popUp = Obj("AmmoPopUp" + i, parent: player);
            // OutOfAmmo sends SetFalse to the popup object when its one second ends; AmmoTrigger
            // ends without an event.
            Add<Animator>(popUp, ("clips", Clips(("OutOfAmmo", 1f, "SetFalse"), ("AmmoTrigger", 1f, null))));
            Add<PopupComponent>(popUp);
            // Slap lasts 0.3 s, then sends FinishedSlap to the player's scripts.
            Add<Animator>(player, ("clips", Clips(("Slap", .3f, "FinishedSlap"))));
            Add<Rigidbody2D>(player);
            Add<CircleCollider2D>(player);
            Add<SpriteRenderer>(player);
            SortByHeight(player);
            Add<FlexBoyController>(player, ("speed", 2.5f), ("playerIndex", i), ("slapKey", i == 1 ? KeyCode.Space : KeyCode.Return),
                ("ShoutBubble", bubble), ("ammoPopUpAnimator", popUp.GetComponent<Animator>()));
            var ammo = Obj("Ammo" + i, i == 1 ? -4 : 4, -4);
            Add<AmmosUI>(ammo, ("playerIndex", i), ("text", Add<TextMeshProUGUI>(ammo, ("text", "iiiii"))));
        }
        // A solid circle with no Rigidbody2D, so contacts with it come only from bodies that carry
        // one, such as the players.
        var storage = Obj("AmmoStorage", 3, -1, "AmmoStorage");
        Add<SpriteRenderer>(storage);
        Add<CircleCollider2D>(storage);

        var banana = GameObject.Prefab("BananaBoy");
        banana.tag = "BananaBoy";
        Add<Animator>(banana, ("clips", Clips(("Taped", 1f, null))));
        Add<SpriteRenderer>(banana);
        SortByHeight(banana);
        Add<CircleCollider2D>(banana, ("isTrigger", true));
        Add<Seeker>(banana);
        Add<BananaAI>(banana);
        // The tape object is created as a root and then attached to the template, so each copy
        // made from it gets its own tape.
        Add<BananaBoyController>(banana, ("tapedAnimator", Add<Animator>(Obj("BananaTape", parent: banana))));
        var particle = GameObject.Prefab("SpawnParticle");
        Add<SpriteRenderer>(particle);
        // Two spawners at y 3: one at x 4 with timer 3, one at x -4 with timer 8. Each passes its
        // own transform as particlePointer.
        foreach (var (x, timer) in new[] { (4f, 3f), (-4f, 8f) })
        {
            var spawner = Obj("Spawner", x, 3);
            Add<BananaBoySpawner>(spawner, ("timer", timer), ("bananaBoyPrefab", banana), ("spawnParticlePrefab", particle), ("particlePointer", spawner.transform));
        }

        Add<FloodController>(Obj("Flood"), ("baseMask", Add<SpriteMask>(Obj("BaseMask"))),
            ("midMask", Add<SpriteMask>(Obj("MidMask"))), ("deepMask", Add<SpriteMask>(Obj("DeepMask"))));
        var background = Obj("Background");
        Add<Animator>(background, ("clips", Clips(("FishAnim", 1f, null))));
        Add<SubmarineBackgroundComponent>(background);
    }
}
