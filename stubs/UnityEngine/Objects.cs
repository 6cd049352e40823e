// Stand-in for the Unity engine: objects, components, transforms and script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }
        internal virtual bool Alive => !destroyed;

        /// <summary>A destroyed or unloaded object tests false.</summary>
        public static implicit operator bool(Object o) => o is not null && o.Alive;

        /// <summary>Takes effect at the end of the frame; the scripts destroy whole objects only.</summary>
        public static void Destroy(Object obj) {
            // A Component passed here is ignored, unlike Unity, which removes that component from
            // its object.
            if (obj is GameObject go && go) Engine.doomed.Add(go);
        }

        /// <summary>An active copy named "name(Clone)" with copies of its components, in the newest loaded scene.</summary>
        public static GameObject Instantiate(GameObject original) {
            // The copy gets no children and keeps neither the original's rotation nor its inactive
            // state, unlike Unity, which clones the whole hierarchy with its rotation and
            // activeSelf.
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.tag = original.tag;
            copy.layer = original.layer;
            foreach (var c in original.components.Where(c => c is not Transform)) copy.Attach((Component)c.Copy());
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();

        public override string ToString() => name;
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        /// <summary>Belongs to the scene being built, else to the newest loaded one; a RectTransform in
        /// components becomes its transform.</summary>
        public GameObject(string name, params Type[] components) {
            this.name = name;
            sceneData = Engine.makingPrefab ? null : Engine.building ?? Engine.scenes.LastOrDefault();
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            if (sceneData != null) {
                sceneData.roots.Add(this);
                Engine.objects.Add(this);
            }
            foreach (var t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public Scene scene => new Scene(sceneData);
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && !destroyed && (transform.parent is null ? sceneData != null : transform.parent.gameObject.activeInHierarchy);
        internal bool Awakened => sceneData != null && sceneData != Engine.building;

        public void SetActive(bool value) {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (Awakened && was != activeInHierarchy) Activate(value);
        }

        /// <summary>Awake and OnEnable (or OnDisable) for this object and its active children.</summary>
        internal void Activate(bool on) {
            foreach (var c in components.ToArray()) {
                if (on) Engine.Wake(c);
                else if (c is MonoBehaviour b && b.awoken && b.enabled) Engine.Send(b, "OnDisable");
            }
            foreach (var child in transform.children.ToArray()) if (child.gameObject.active) child.gameObject.Activate(on);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type) {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            return Attach((Component)Activator.CreateInstance(type));
        }

        internal Component Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            if (Awakened && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => c.Alive).OfType<T>().FirstOrDefault();

        /// <summary>Itself first, then its active children.</summary>
        public T GetComponentInChildren<T>() {
            var found = GetComponent<T>();
            if (found != null) return found;
            foreach (var child in transform.children)
                if (child.gameObject.activeInHierarchy && child.gameObject.GetComponentInChildren<T>() is T t && t != null) return t;
            return default;
        }

        /// <summary>Calls the method on every behaviour of this active object and its active children.</summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options) {
            // options is never read, so RequireReceiver raises no error when no behaviour has the
            // method, unlike Unity, which logs one.
            if (!activeInHierarchy) return;
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) Engine.Send(b, methodName);
            foreach (var child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, options);
        }

        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => !destroyed && gameObject is not null && !gameObject.destroyed;
        internal object Copy() => MemberwiseClone();
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, options);
    }

    public class Transform : Component, IEnumerable<Transform> {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Quaternion rot = Quaternion.identity;

        /// <summary>A child moves with its parent.</summary>
        public Vector3 position {
            // Only the parent's position is added and its rotation and scale are ignored, unlike
            // Unity, which applies both.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }
        /// <summary>
        /// rotation and localRotation share one field, so a child's world rotation ignores its
        /// parent's, unlike Unity.
        /// </summary>
        public Quaternion rotation { get => rot; set => rot = value; }
        public Quaternion localRotation { get => rot; set => rot = value; }
        /// <summary>
        /// Reads back the stored angles exactly as set, so -90 stays -90. Unity instead works them
        /// out from the rotation and returns them in the range 0 to 360, so -90 reads as 270.
        /// </summary>
        public Vector3 eulerAngles { get => rot.euler; set => rot = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => rot.euler; set => rot = Quaternion.Euler(value); }
        /// <summary>
        /// z is always 1 here, unlike Unity, which multiplies z down the hierarchy too.
        /// </summary>
        internal Vector3 lossyScale => parentTransform is null ? localScale : new Vector3(localScale.x * parentTransform.lossyScale.x, localScale.y * parentTransform.lossyScale.y, 1);

        /// <summary>Null detaches the object to the root of its scene, keeping its world position.</summary>
        public Transform parent {
            get => parentTransform;
            set {
                var world = position;
                var roots = gameObject.sceneData?.roots;
                if (parentTransform is null) roots?.Remove(gameObject);
                else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value is null) roots?.Add(gameObject);
                else value.children.Add(this);
                position = world;
            }
        }

        public IEnumerator<Transform> GetEnumerator() => children.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component {
        bool isEnabled = true;
        public bool enabled {
            get => isEnabled;
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy) Engine.Send(b, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        /// <summary>Runs the first step at once; the rest one step a frame.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, steps = routine });

        /// <summary>Calls the method after delay seconds of game time, even while the object is inactive.</summary>
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time });

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName);
    }
}
