// Stand-in for Unity's UnityEngine.GameObject: components, activity, tag, layer, the scene it lives in, static Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData scene;
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneManager.active)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, SceneManager.active, components)
        {
        }

        internal GameObject(string name, SceneData scene, params Type[] types)
        {
            this.name = name;
            Type transformType = types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            AttachNew(transformType);
            if (scene != null)
            {
                this.scene = scene;
                Engine.roots.Add(this);
            }
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(t);
            }
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here; Unity rejects a layer outside 0 to 31 with an
        /// error.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Runs => !destroyed && scene != null && scene.loaded && activeInHierarchy;

        internal Component AttachNew(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Every Transform type is refused here, a RectTransform included; Unity instead swaps
            // a plain Transform for an added RectTransform.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Debug.LogError("Can't add a Transform component to '" + name + "': it already has one.");
                return null;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = AttachNew(type);
            Engine.Refresh(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Engine.Refresh(this);
            }
        }

        // Moves this object and its children to another scene (null: a prefab that never runs).
        internal void SetScene(SceneData target)
        {
            if (transform.parent == null && target == null)
            {
                Engine.roots.Remove(this);
            }
            else if (transform.parent == null && !Engine.roots.Contains(this))
            {
                Engine.roots.Add(this);
            }
            SetSceneDeep(this, target);
            Engine.Refresh(this);
        }

        static void SetSceneDeep(GameObject go, SceneData target)
        {
            go.scene = target;
            foreach (Transform child in go.transform.children)
            {
                SetSceneDeep(child.gameObject, target);
            }
        }

        // Unity's rule: "a/b" matches an active object named b whose parent is named a; a leading '/' demands a root.
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && (!fromRoot || t == null))
                {
                    return go;
                }
            }
            return null;
        }
    }
}
