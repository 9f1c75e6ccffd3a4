// Stand-in for Unity's UnityEngine.Object: names, instance ids, "fake null" once destroyed, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        /// <summary>
        /// Ids here count up from 1 in creation order and are shared by all objects. Unity gives
        /// objects made at run time negative ids.
        /// </summary>
        readonly int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        /// <summary>
        /// Reading or setting name after Destroy still works in this stub. Unity throws a
        /// MissingReferenceException for a destroyed object.
        /// </summary>
        public string name
        {
            get => this is Component c && c.gameObject is not null ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c && c.gameObject is not null)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => ReferenceEquals(this, other) || other is null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Serialization.Instantiate(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Serialization.Instantiate(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Serialization.Instantiate(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Serialization.Instantiate(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Serialization.Instantiate(original, parent, false, (position, rotation));

        public static void Destroy(Object obj, float delay = 0f)
        {
            if (obj)
            {
                Engine.pendingDestroys.Add((obj, Time.time + delay));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go || go.scene == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetScene(SceneManager.dontDestroyOnLoad);
        }
    }
}
