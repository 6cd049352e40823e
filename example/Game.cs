/*
 * Runs the example as a host: Start clears the engine, registers the scene builders, sets the one
 * layer rule and loads the Menu, and Play then feeds text commands one line at a time. Each line
 * is split on spaces and checked by Command, which advances frames through Engine.Frame, sets
 * input, or prints the scene tree. A line that matches no form is echoed back after "? ". Key
 * presses and mouse button changes reach scripts only once a later wait runs a frame, since
 * Input.NextFrame takes them at the frame's start.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: starts the game at the Menu and plays typed input, one command a line.
/// </summary>
public static class Game {
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static void Start() {
        // Reset clears the registered builders and Physics2D's ignored layers, so Register and the
        // layer rule must come after it; with the order swapped, loading Menu would only print the
        // build settings message.
        Engine.Reset();
        Scenes.Register();
        Physics2D.IgnoreLayerCollision(8, 8);
        SceneManager.LoadScene("Menu");
    }

    public static void Play(string commands) => Play(new StringReader(commands));

    public static void Play(TextReader input) {
        for (string line; (line = input.ReadLine()) != null;) {
            if (!Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))) Console.WriteLine("? " + line);
        }
    }

    static bool Command(string[] w) {
        // Each case calls Number only after its guard has parsed the same word, so float.Parse
        // here cannot throw.
        float Number(int i) => float.Parse(w[i], Invariant);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        switch (w[0]) {
            case "wait" when w.Length == 2 && int.TryParse(w[1], out int frames):
                for (int i = 0; i < frames; i++) Engine.Frame();
                return true;
            case "axis" when w.Length == 3 && (w[1] == "Horizontal" || w[1] == "Vertical") && float.TryParse(w[2], NumberStyles.Float, Invariant, out _):
                // Values beyond the range are clamped: "axis Vertical 3" sets 1.
                Input.SetAxis(w[1], Mathf.Clamp(Number(2), -1, 1));
                return true;
            case "press" when w.Length == 2 && (w[1] == "Space" || w[1] == "Escape" || w[1] == "Interact"):
                Input.Press(w[1]);
                return true;
            case "mouse" when w.Length == 3 && w.Skip(1).All(n => float.TryParse(n, NumberStyles.Float, Invariant, out _)):
                Input.mousePosition = new Vector3(Number(1), Number(2), 0);
                return true;
            case "down" when w.Length == 1:
            case "up" when w.Length == 1:
                Input.SetMouseButton(w[0] == "down");
                return true;
            case "show" when w.Length == 1:
                Show(Console.Out);
                return true;
        }
        // A known word with the wrong count or an unparsable value, such as "wait x", also ends
        // here.
        return false;
    }

    static string F(float f) => f.ToString("F2", Invariant);

    /// <summary>The time, the loaded scenes, and a line for each active object.</summary>
    public static void Show(TextWriter output) {
        var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).ToList();
        output.WriteLine($"t={F(Time.time)} scenes: {string.Join(", ", scenes.Select(s => s.name))}");
        foreach (var scene in scenes) {
            output.WriteLine(scene.name);
            foreach (var root in scene.GetRootGameObjects()) Show(output, root, "  ");
        }
    }

    static void Show(TextWriter output, GameObject go, string indent) {
        // Returning here also skips the children, so an inactive object hides its whole subtree.
        if (!go.activeSelf) return;
        var at = go.transform.position;
        var line = new StringBuilder($"{indent}{go.name} ({F(at.x)}, {F(at.y)})");
        var sprite = go.GetComponent<SpriteRenderer>();
        var image = go.GetComponent<Image>();
        if (sprite) {
            if (!sprite.enabled) line.Append(" hidden");
            if (sprite.sprite) line.Append(" sprite=" + sprite.sprite.name);
            if (sprite.flipX) line.Append(" flipX");
        }
        // Sprite alpha wins over Image alpha; an object with neither counts as 1 and adds nothing.
        float alpha = sprite ? sprite.color.a : image ? image.color.a : 1;
        if (alpha < 1) line.Append(" alpha=" + F(alpha));
        var scale = go.transform.localScale;
        if (scale.x != 1 || scale.y != 1) line.Append($" scale=({F(scale.x)}, {F(scale.y)})");
        var sound = go.GetComponent<AudioSource>();
        if (sound && sound.isPlaying) line.Append(" ♪" + F(sound.volume));
        var particles = go.GetComponent<ParticleSystem>();
        if (particles && particles.isPlaying) line.Append(" particles");
        output.WriteLine(line);
        foreach (Transform child in go.transform) Show(output, child.gameObject, indent + "  ");
    }
}
