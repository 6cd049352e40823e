// Stand-in for the Unity engine: 2D physics, camera, sound, particles, animation and sprites. They keep
// the state that the scripts set and read; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float drag;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        internal static void Clear() { ignored.Clear(); touching.Clear(); }

        /// <summary>Moves each body by its velocity, slowed by drag, then sends the trigger messages of
        /// every pair of overlapping colliders whose layers meet.</summary>
        internal static void Simulate(float dt) {
            var live = Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToArray();
            foreach (var rb in live.OfType<Rigidbody2D>()) {
                // No gravity is added here, unlike Unity, where a dynamic Rigidbody2D falls at
                // gravityScale times the world gravity.
                rb.transform.position += (Vector3)(rb.velocity * dt);
                rb.velocity *= 1f / (1f + rb.drag * dt);
            }
            // Only unrotated box colliders meet, and each overlapping pair gets trigger messages
            // even if neither is a trigger or has a Rigidbody2D, unlike Unity, which sends trigger
            // messages only when one collider is a trigger and one side has a Rigidbody2D.
            var colliders = live.OfType<BoxCollider2D>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Meet(colliders[i], colliders[j])) now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2)) Tell(a, b, "OnTriggerExit2D");
            foreach (var (a, b) in now) {
                if (!touching.Contains((a, b))) Tell(a, b, "OnTriggerEnter2D");
                Tell(a, b, "OnTriggerStay2D");
            }
            touching = now;
        }

        static bool Meet(BoxCollider2D a, BoxCollider2D b) {
            int la = a.gameObject.layer, lb = b.gameObject.layer;
            if (ignored.Contains((Math.Min(la, lb), Math.Max(la, lb)))) return false;
            Vector2 d = a.transform.position - b.transform.position, sa = a.transform.lossyScale, sb = b.transform.lossyScale;
            return Math.Abs(d.x) < (Math.Abs(a.size.x * sa.x) + Math.Abs(b.size.x * sb.x)) / 2
                && Math.Abs(d.y) < (Math.Abs(a.size.y * sa.y) + Math.Abs(b.size.y * sb.y)) / 2;
        }

        static void Tell(Collider2D a, Collider2D b, string message) {
            foreach (var s in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (s) Engine.Send(s, message, b);
            foreach (var s in b.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (s) Engine.Send(s, message, a);
        }
    }

    /// <summary>Orthographic, 800 x 600 pixels at 100 pixels a unit, the screen's centre on the camera.</summary>
    public class Camera : Behaviour {
        public static Camera main => Engine.objects
            .Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            var at = transform.position;
            return new Vector3(at.x + (position.x - 400) / 100f, at.y + (position.y - 300) / 100f, at.z + position.z);
        }
    }

    /// <summary>Plays from Play until Stop; each Play prints "♪ name".</summary>
    public class AudioSource : Behaviour {
        public float volume = 1, pitch = 1;
        public bool playOnAwake;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Console.WriteLine("♪ " + name); }
        public void Play(ulong delay) => Play();
        public void Stop() => isPlaying = false;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public bool isEmitting => isPlaying;
        public void Play() => isPlaying = true;
        /// <summary>
        /// Both arguments are ignored, so child systems keep playing, while Unity stops them too
        /// when withChildren is true.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => isPlaying = false;
    }

    public class Animator : Behaviour {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour {
        public Sprite sprite;
        public bool flipX;
        public Color color = new Color(1, 1, 1, 1);
    }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Material : Object {
        public Texture mainTexture = new Texture();
    }

    public class Font : Object {
        public Material material = new Material();
    }
}

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Color color = new Color(1, 1, 1, 1);
        public RectTransform rectTransform => transform as RectTransform;
    }
}
