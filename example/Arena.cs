/*
 * Builds a small arena scene from stub objects and drives it from text input, one line at a time.
 * Build fills the engine with a menu canvas, a player whose whip chain is a row of joint-linked
 * rigidbodies, and an enemy spawner with two enemy prefabs and four placed clones. It also adds a
 * counter, a following camera, music and water. Run turns one line into a frame count, held axes,
 * one-frame key presses or menu messages, then steps the engine. Main repeats this for each line
 * of standard input and prints the resulting state. Build has to run first, because Run and Main
 * find everything through FindObjectOfType.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using static UnityEngine.Object;

// Does the engine's part: builds the editor's scene, runs typed input, prints what the screen shows.
public static class Arena
{
    public static void Build()
    {
        // Clears the engine's objects, coroutines and contacts and sets the clock to 0, so calling
        // Build again (each test does) starts a fresh scene instead of adding to the last one.
        Engine.Clear();
        var menu = Make("Menu").AddComponent<Canvas>();
        menu.gameObject.AddComponent<MenuController>();

        var body = Make("Player", "Player");
        body.AddComponent<Rigidbody>();
        body.AddComponent<BoxCollider>();
        body.AddComponent<MeshRenderer>();
        var player = body.AddComponent<PlayerController>();
        // Bar takes the maximum before the value: stamina starts full at 50 of 50, health at 100
        // of 100, and special empty at 0 of 20.
        player.stamina = Bar("Stamina", 50, 50);
        player.health = Bar("Health", 100, 100);
        player.special = Bar("Special", 20, 0);
        player.scoreUI = Make("Score").AddComponent<Text>();
        player.scoreUI.text = "0";
        player.menu = menu;
        player.growLimit = 0;

        player.chain = Make("Chain", parent: body.transform);
        player.chain.AddComponent<WhipController>().damage = 50;
        player.chain.AddComponent<AudioSource>();
        // chainControl is the body of ChainEnd, the last link, at local x 4.875 along the chain;
        // ChainTip sits just short of it at x 4.
        player.chainControl = Link("ChainEnd", 4.875f, player.chain).GetComponent<Rigidbody>();
        player.chainTip = Make("ChainTip", position: new Vector3(4, 0, 0), parent: player.chain.transform).transform;
        var next = player.chainControl;
        // Builds the links from the far end back toward the handle, joining each to the body built
        // before it: Link3 at x 0.5 + 0.875*3 = 3.125 joins ChainEnd, then Link2 at 2.25, Link1 at
        // 1.375 and Link0 at 0.5.
        for (int i = 3; i >= 0; i--)
        {
            var joint = Link("Link" + i, 0.5f + 0.875f * i, player.chain);
            joint.connectedBody = next;
            next = joint.GetComponent<Rigidbody>();
            // The ??= sets resetLink only on the first pass, so resetLink (and prevJoint below) is
            // Link3, the link joined directly to ChainEnd.
            player.resetLink ??= joint;
        }
        player.prevJoint = player.resetLink;
        // With no chain given, Link makes a prefab with no parent, so this template link is kept
        // out of the frame step.
        player.chainLink = Link("Link", 0, null).gameObject;

        var handle = Make("Handle", parent: player.chain.transform);
        handle.AddComponent<LineRenderer>();
        handle.AddComponent<HingeJoint>().connectedBody = player.chainControl;
        handle.AddComponent<LinkController>();

        var spawner = Make("Spawner").AddComponent<EnemySpawnerScript>();
        // Both enemy types are prefabs, so they neither update nor collide; only the clones placed
        // below take part in the scene.
        spawner.enemyArray = new[] { Enemy<FastWeakEnemy>(spawner, 0), Enemy<SlowStrongEnemy>(spawner, 1) };
        // Places three clones of enemy 0 and one of enemy 1, which is why enemyAmount is set to 4;
        // Instantiate sends each clone Awake.
        foreach (var (enemy, x, z) in new[] { (0, 5, 0), (0, -6, 6), (0, 0, 12), (1, 0, -30) })
            Instantiate(spawner.enemyArray[enemy], new Vector3(x, 0, z), Quaternion.identity);
        spawner.enemyAmount = 4;

        var count = Make("Counter");
        count.AddComponent<Text>();
        count.AddComponent<counter>().tracker = spawner;

        var view = Make("Camera", position: new Vector3(0, 10, -10));
        view.AddComponent<Camera>();
        view.AddComponent<CameraController>().player = body.transform;

        var music = Make("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<RandomAudio>().soundtrack = new[] { new AudioClip { name = "Arena", length = 3 }, new AudioClip { name = "Chase", length = 4 } };

        var water = Make("Water", position: new Vector3(0, -1, 0));
        water.AddComponent<PlanarReflection>();
        water.AddComponent<WaterBase>();
        var tile = Make("Tile", parent: water.transform);
        tile.AddComponent<MeshRenderer>();
        tile.AddComponent<WaterTile>();
    }

    public static void Run(string line)
    {
        int frames = 1;
        foreach (var token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            var pair = token.Split('=');
            // Tokens are tried in order. A whole number sets the frame count, and the last one
            // wins. A name=value pair holds an axis. A KeyCode name presses a key. Any other word
            // is sent as a message to the MenuController, as in "10 Joystick1Button3
            // Horizontal_Right=1 StartGame".
            if (int.TryParse(token, out int n))
                frames = n;
            else if (pair.Length == 2)
                Input.axes[pair[0]] = float.Parse(pair[1]);
            else if (Enum.TryParse(token, out KeyCode key))
                Input.keysDown.Add(key);
            else
                FindObjectOfType<MenuController>().SendMessage(token);
        }
        // Keys are cleared after every frame, so a key counts as pressed only in the first frame
        // of the line. Axes stay held for all frames and are cleared only after the loop, so each
        // line starts with the sticks released. An empty line runs one frame with nothing held.
        for (int i = 0; i < frames; i++, Input.keysDown.Clear())
            Engine.Frame();
        Input.axes.Clear();
    }

    static void Main()
    {
        Build();
        string line;
        // Stops at the end of input, or once something has called Application.Quit.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
            var player = FindObjectOfType<PlayerController>();
            var chainLine = FindObjectOfType<LineRenderer>();
            // The tile uses ?. because PlanarReflection.tile stays null until
            // WaterTileBeingRendered hands it a tile.
            Console.WriteLine($"t={Time.time:0.00} scene={SceneManager.loadedScene} player={player.transform.position} health={player.health.value}"
                + $" stamina={player.stamina.value}/{player.stamina.maxValue} special={player.special.value:0.00} links={player.numLinks}"
                + $" score={player.scoreUI.text} counter={FindObjectOfType<counter>().countText.text} enemies={FindObjectsOfType<_EnemyBaseClass>().Length}"
                + $" camera={FindObjectOfType<Camera>().transform.position} menu={player.menu.enabled} music={FindObjectOfType<RandomAudio>().GetComponent<AudioSource>().clip.name}"
                + $" line={chainLine.GetPosition(0)}-{chainLine.GetPosition(1)} tile={FindObjectOfType<PlanarReflection>().tile?.gameObject.name}");
        }
    }

    static GameObject Make(string name, string tag = "Untagged", Vector3 position = default, Transform parent = null, bool prefab = false)
    {
        var o = new GameObject(name, prefab) { tag = tag };
        // The parent is set before localPosition because the parent setter keeps the world
        // position; the position given is then applied relative to the new parent.
        o.transform.parent = parent;
        o.transform.localPosition = position;
        return o;
    }

    static Slider Bar(string name, float maxValue, float value)
    {
        var bar = Make(name).AddComponent<Slider>();
        // maxValue must come first: Slider clamps every value to the range, which starts at 0 to
        // 1, so setting 50 first would store 1.
        bar.maxValue = maxValue;
        bar.value = value;
        return bar;
    }

    // hidden and off until an attack
    static ConfigurableJoint Link(string name, float x, GameObject chain)
    {
        var link = Make(name, "Chain", new Vector3(x, 0, 0), chain?.transform, chain == null);
        link.AddComponent<BoxCollider>().enabled = false;
        link.AddComponent<MeshRenderer>().enabled = false;
        link.AddComponent<Rigidbody>();
        return link.AddComponent<ConfigurableJoint>();
    }

    static GameObject Enemy<T>(EnemySpawnerScript spawner, int index) where T : _EnemyBaseClass
    {
        // As a prefab, the enemy gets no Awake from AddComponent; Instantiate sends Awake to each
        // clone, and Clone copies spawner, enemy and both colours into it.
        var enemy = Make(typeof(T).Name, "Enemy", prefab: true);
        enemy.AddComponent<AudioSource>();
        enemy.AddComponent<BoxCollider>();
        enemy.AddComponent<MeshRenderer>();
        var script = enemy.AddComponent<T>();
        script.spawner = spawner;
        script.enemy = index;
        (script.colorBase, script.colorHit) = (new Color(0, 0, 1), new Color(1, 0, 0));
        return enemy;
    }
}
