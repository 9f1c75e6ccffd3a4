// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (enabled, coroutines, the engine's per-frame hook).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;

        public GameObject gameObject
        {
            get => owner;
            internal set => owner = value;
        }

        public Transform transform => owner.transform;

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(System.Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        /// <summary>
        /// Unity reports an error for a tag that is not defined; this stub only compares the
        /// strings.
        /// </summary>
        public bool CompareTag(string other) => owner.tag == other;

        // Stand-in hook: runs once a frame for every component of an active object in a loaded scene (after LateUpdate).
        protected internal virtual void EngineFrame()
        {
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Engine.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopCoroutine(IEnumerator routine) => Coroutine.StopAll(this, routine);

        public void StopAllCoroutines() => Coroutine.StopAll(this, null);

        public static void print(object message) => Debug.Log(message);
    }
}
