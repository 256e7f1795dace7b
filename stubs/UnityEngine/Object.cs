// Stand-in for the Unity engine, not the engine: objects, components and behaviours, with only the
// members that src/ and the console host call, doing for them what the engine does (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal virtual bool alive => true;

        /// <summary>A destroyed or missing object tests false.</summary>
        public static implicit operator bool(Object o) => o is not null && o.alive;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
            => Instantiate(original, position, rotation, null);

        /// <summary>
        /// Clones the original's whole GameObject into the loaded scene: new components of the same types, with
        /// their public and [SerializeField] fields copied; runs the clone's Awake at once.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Component
        {
            GameObject source = original.gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)") { layer = source.layer, active = source.active };
            clone.transform.position = position;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.parent = parent;
            foreach (Component component in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType());
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            field.SetValue(copy, field.GetValue(component));
                        }
                    }
                }
                clone.Attach(copy);
            }
            Engine.Awake(clone);
            return (T)clone.components[source.components.IndexOf(original)];
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Only active objects of the loaded scene: never prefabs or destroyed objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
            => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public int layer;
        internal bool active = true, destroyed;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform => (Transform)components[0];

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            Attach(new Transform());
            if (inScene)
            {
                Engine.objects.Add(this);
            }
        }

        internal override bool alive => !destroyed;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>The first activation runs Awake; deactivating stops the behaviours' coroutines.</summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                Engine.Awake(this);
            }
            else
            {
                components.OfType<MonoBehaviour>().ToList().ForEach(Engine.StopCoroutines);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Awake runs at once, except while a scene is being built.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (!Engine.loading)
            {
                Engine.Awake(this);
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        internal override bool alive => owner.alive;

        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>Runs the routine to its first yield at once.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }
}
