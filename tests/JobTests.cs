/*
 * xUnit tests that check the arena's gameplay, each starting from a freshly built scene. Each test
 * drives frames through Arena.Run strings and then asserts on player, chain, enemy, camera, audio,
 * menu and water state. At the stub's fixed 0.02 s per frame, a run of "50" frames is one second.
 * Build resets only the engine's objects, coroutines, contacts and clock, so static fields such as
 * WhipController.special and SceneManager.loadedScene are not reset between tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Water;
using Xunit;
using static UnityEngine.Object;

public class JobTests
{
    PlayerController player;
    EnemySpawnerScript spawner;

    /// <summary>
    /// xUnit creates a new JobTests for every Fact, so each test gets its own Build at time 0.
    /// </summary>
    public JobTests()
    {
        Arena.Build();
        player = FindObjectOfType<PlayerController>();
        spawner = FindObjectOfType<EnemySpawnerScript>();
    }

    /// <summary>
    /// Collects the distinct enabled flags of every MeshRenderer and Collider under the chain:
    /// {true} means the whole chain is shown and solid, {false} means it is all hidden, and two
    /// entries mean it is mixed.
    /// </summary>
    bool[] Chain => player.chain.GetComponentsInChildren<MeshRenderer>().Select(r => r.enabled).Concat(player.chain.GetComponentsInChildren<Collider>().Select(c => c.enabled)).Distinct().ToArray();

    _EnemyBaseClass[] Enemies => FindObjectsOfType<_EnemyBaseClass>();

    [Fact]
    public void LeftStickMovesThePlayer()
    {
        // The two frames hold the left stick at (1, -0.5); the expected velocity (6, 0, -3) is
        // each axis times 6, with the vertical axis mapped to z.
        Arena.Run("2 Horizontal=1 Vertical=-0.5");
        Assert.Equal(new Vector3(6, 0, -3), player.GetComponent<Rigidbody>().velocity);
        Assert.True(player.transform.position.x > 0);
    }

    [Fact]
    public void RightStickThrowsTheChainUntilReleased()
    {
        Arena.Run("2 Horizontal_Right=1");
        Assert.Equal(new Vector3(1, 0, 0), player.chainControl.velocity);
        Assert.Equal(new[] { true }, Chain);
        // Two frames of throwing cost 1 of the 50 stamina; the empty line that follows releases
        // the stick, and after that one frame the chain is hidden and stamina is full again.
        Assert.Equal(49, player.stamina.value);
        Arena.Run("");
        Assert.Equal(new[] { false }, Chain);
        Assert.Equal(50, player.stamina.value);
    }

    [Fact]
    public void EmptiedStaminaHoldsTheChainBackForTheCooldown()
    {
        // 52 frames (1.04 s) with the stick held; the chain then stays hidden through the next 20
        // frames (0.4 s) even with the stick held, and shows again on the frame after.
        Arena.Run("52 Horizontal_Right=1");
        Arena.Run("20 Horizontal_Right=1");
        Assert.Equal(new[] { false }, Chain);
        Arena.Run("Horizontal_Right=1");
        Assert.Equal(new[] { true }, Chain);
    }

    [Fact]
    public void EnemyHitsPastTheLimitGrowTheChainUpToSevenLinks()
    {
        Arena.Run("30");
        var joint = player.resetLink.connectedBody.GetComponent<ConfigurableJoint>();
        // After 30 frames a new link is joined to resetLink's body; it sits under the chain at
        // world (4, 0, 0) and connects to chainControl.
        Assert.Equal((player.chain.transform, new Vector3(4, 0, 0), player.chainControl), (joint.transform.parent, joint.transform.position, joint.connectedBody));
        Assert.Equal((5, 7f, 3f, 60f, 6.666f), (player.numLinks, player.chainSpeedLimit, player.throwSpeed, player.stamina.maxValue, player.special.value));
        // With the count forced to the cap of 7, another 30 frames must add no link, leaving the
        // joint still connected to chainControl.
        player.numLinks = 7;
        Arena.Run("30");
        Assert.Equal((7, player.chainControl), (player.numLinks, joint.connectedBody));
    }

    [Fact]
    public void EnemyTouchesTakeHealthAndKillThePlayerAtZero()
    {
        player.health.value = 20;
        Arena.Run("30");
        // From 20 health, 30 frames leave 10 with the menu still off; 30 more reach 0, which shows
        // the menu and disables and hides the player. Ten frames of stick input then leave the
        // player at the origin.
        Assert.Equal((10f, false), (player.health.value, player.menu.enabled));
        Arena.Run("30");
        Assert.Equal((true, false, false), (player.menu.enabled, player.enabled, player.GetComponent<MeshRenderer>().enabled));
        Arena.Run("10 Horizontal=1");
        Assert.Equal(Vector3.zero, player.transform.position);
    }

    [Fact]
    public void SpecialDoublesTheScoreThenEndsAndShrinksTheChain()
    {
        Arena.Run("80");
        Arena.Run("10 Joystick1Button3 Horizontal_Right=1");
        Assert.True(WhipController.special);
        Arena.Run("110");
        Assert.Equal("18", player.scoreUI.text);
        // 890 frames is 17.8 s, enough for the special to run out and the chain to shrink back to
        // four links plus ChainEnd (five bodies).
        Arena.Run("890");
        Assert.Equal((false, 1, 4, 0f), (WhipController.special, player.multipler, player.numLinks, player.special.value));
        Assert.Equal(5, player.chain.GetComponentsInChildren<Rigidbody>().Length);
    }

    [Fact]
    public void SpawnAddsTwoEnemiesUnlessTheSpecialIsOn()
    {
        Arena.Run("");
        WhipController.special = true;
        // With special on, spawning leaves the count at 4; with it off, the count and the live
        // enemies both reach 6.
        spawner.spawn(0, Vector3.zero);
        Assert.Equal(4, spawner.enemyAmount);
        WhipController.special = false;
        spawner.spawn(0, Vector3.zero);
        Assert.Equal((6, 6), (spawner.enemyAmount, Enemies.Length));
    }

    [Fact]
    public void EnemiesChaseThePlayerAtTheirOwnSpeed()
    {
        var before = Enemies.Select(e => e.transform.position.magnitude).ToArray();
        Arena.Run("10");
        for (int i = 0; i < before.Length; i++)
            Assert.Equal(before[i] - Enemies[i].moveSpeed * 0.2f, Enemies[i].transform.position.magnitude, 3);
    }

    [Fact]
    public void WhippedEnemyFlashesThenDiesScoresAndSpawnsTwo()
    {
        var enemy = Enemies[0];
        Arena.Run("3 Horizontal_Right=1");
        Assert.Equal((enemy.colorHit, 0), (enemy.GetComponent<MeshRenderer>().material.color, enemy.health_curr));
        Arena.Run("105");
        // enemyAmount of 5 is the starting 4, minus the dead enemy, plus the two spawned, and it
        // matches the five live enemy objects.
        Assert.Equal(("3", 5, 5), (player.scoreUI.text, spawner.enemyAmount, Enemies.Length));
    }

    [Fact]
    public void CounterShowsTheSpawnersEnemyAmount()
    {
        spawner.enemyAmount = 9;
        Arena.Run("");
        Assert.Equal("9", FindObjectOfType<counter>().countText.text);
    }

    [Fact]
    public void CameraEasesToThePlayerPlusOffset()
    {
        Arena.Run("150");
        // After 150 frames (3 s), the camera, built at (0, 10, -10), must be within 0.01 of the
        // player plus (0, 5, 0).
        Assert.True((player.transform.position + new Vector3(0, 5, 0) - FindObjectOfType<Camera>().transform.position).magnitude < 0.01f);
    }

    [Fact]
    public void ChainLineRunsFromItsLinkToTheHeldLink()
    {
        Arena.Run("10 Horizontal_Right=1");
        var line = FindObjectOfType<LineRenderer>();
        Assert.Equal((Vector3.zero, player.chainControl.transform.position), (line.GetPosition(0), line.GetPosition(1)));
        // The second check makes sure chainControl has actually moved from its built position at x
        // 4.875.
        Assert.NotEqual(new Vector3(4.875f, 0, 0), line.GetPosition(1));
    }

    [Fact]
    public void SoundtrackPlaysAnotherClipWhenOneEnds()
    {
        var music = FindObjectOfType<RandomAudio>().GetComponent<AudioSource>();
        // 250 frames are 5 s, longer than either clip (3 s or 4 s), so the source only plays if
        // another clip was started.
        Arena.Run("250");
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesAndQuit()
    {
        foreach (var (button, scene) in new[] { ("StartGame", "Background"), ("Instructions", "Instructions"), ("Restart", "Start") })
        {
            // Each button name is neither a number, an axis nor a key, so Run sends it to the
            // MenuController as a message.
            Arena.Run(button);
            Assert.Equal(scene, SceneManager.loadedScene);
        }
        Arena.Run("Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void WaterTileHandsItselfAndTheCameraToTheWater()
    {
        // One frame is enough, because the frame step sends OnWillRenderObject to the tile's
        // enabled MeshRenderer.
        Arena.Run("");
        var tile = FindObjectOfType<WaterTile>().transform;
        var reflection = FindObjectOfType<PlanarReflection>();
        Assert.Equal((tile, tile, FindObjectOfType<Camera>()), (reflection.tile, FindObjectOfType<WaterBase>().tile, reflection.tileCamera));
    }
}
