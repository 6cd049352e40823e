using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a player would, through the example's own commands, and reads what results.
/// Each test starts the game afresh, as the built game starts.
/// </summary>
public abstract class Player : IDisposable {
    readonly TextWriter console = Console.Out;
    readonly StringWriter heard = new StringWriter();
    protected static readonly Vector3 S = global::Scenes.S;

    protected Player() {
        Console.SetOut(heard);
        Game.Start();
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>What the game has printed so far.</summary>
    protected string Output => heard.ToString();

    protected static void Play(string commands) => Game.Play(commands);

    protected static void Wait(float seconds) => Play($"wait {Mathf.Max(1, (int)(seconds * 50))}");

    protected static string Scenes() =>
        string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));

    protected static GameObject Find(string name) {
        var found = Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects())
            .SelectMany(Tree).FirstOrDefault(go => go.name == name);
        Assert.NotNull(found);
        return found;
    }

    static System.Collections.Generic.IEnumerable<GameObject> Tree(GameObject go) =>
        new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));

    static string N(float f) => f.ToString("F0", CultureInfo.InvariantCulture);

    /// <summary>The commands that move the mouse over points of the world as the screen shows them now,
    /// one frame each.</summary>
    protected static string Moves(System.Collections.Generic.IEnumerable<Vector2> points) {
        Vector2 camera = Camera.main.transform.position;
        return string.Concat(points.Select(p => $"mouse {N((p.x - camera.x) * 100 + 400)} {N((p.y - camera.y) * 100 + 300)}\nwait 1\n"));
    }

    /// <summary>The points of an ellipse round a point, starting with the four unreliable points of a
    /// stroke's start that the cursor clips.</summary>
    protected static Vector2[] Ring(Vector2 centre, float radius, int points, float squash = 1) =>
        Enumerable.Range(-4, points + 4).Select(k => 2 * (float)Math.PI * k / points)
            .Select(a => centre + new Vector2(radius * Mathf.Cos(a), radius * squash * Mathf.Sin(a))).ToArray();

    /// <summary>A round stroke of the left button round a point of the world.</summary>
    protected static void Circle(Vector3 centre, float radius = 1.2f, int points = 12) => Stroke(Ring(centre, radius, points));

    protected static void Stroke(Vector2[] points) =>
        Play(Moves(points.Take(1)) + "down\n" + Moves(points.Skip(1)) + "up\nwait 2");

    /// <summary>Walks the player with the axes until it stands at the point, or falls.</summary>
    protected static void WalkTo(Vector3 target) {
        for (int frame = 0; frame < 600 && !PlayerController.main.isDead; frame++) {
            Vector2 d = target - PlayerController.main.transform.position;
            if (d.sqrMagnitude < 0.01f && PlayerController.main.rb2d.velocity.sqrMagnitude < 0.01f) break;
            Play(FormattableString.Invariant($"axis Horizontal {Mathf.Clamp(d.x, -1, 1)}\naxis Vertical {Mathf.Clamp(d.y, -1, 1)}\nwait 1"));
        }
        Play("axis Horizontal 0\naxis Vertical 0");
    }

    /// <summary>From the Menu's Start button to the player standing in the Tutorial.</summary>
    protected static void StartGame() {
        Circle(new Vector3(0, 1, 0), 1.5f);
        Wait(5);
    }

    /// <summary>From the start to the Main level, through the Tutorial's pit and the reset.</summary>
    protected static void ReachMain() {
        StartGame();
        ReachMainFromTutorial();
    }

    protected static void ReachMainFromTutorial() {
        WalkTo(S + new Vector3(0, -4, 0));
        Wait(8);
    }

    /// <summary>From the start, with the Damage chest and the key, through the gate and the boss door.</summary>
    protected static void ReachBoss() {
        ReachMain();
        WalkTo(S + new Vector3(3, 1, 0));
        Play("press Interact\nwait 1");
        ThroughTheDoors();
    }

    /// <summary>From the Main level's start, with the key, through the gate and the boss door.</summary>
    protected static void ThroughTheDoors() {
        WalkTo(S + new Vector3(12, 1, 0));
        Play("press Interact\nwait 1");
        WalkTo(S);
        WalkTo(S + new Vector3(0, -5.2f, 0));
        Play("press Interact\nwait 60");
        WalkTo(S + new Vector3(0, -9.2f, 0));
        Play("press Interact\nwait 60");
    }

    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.02f, $"{actual} is not at {expected}");

    protected static T Script<T>(string name) => Find(name).GetComponent<T>();
}
