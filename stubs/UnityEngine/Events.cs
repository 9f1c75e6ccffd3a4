// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvents with editor-wired (persistent) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    // One editor-wired call: a method of a scene object by name, with an optional fixed argument
    // (argument as text, or objectArgument); without one it gets the event's own arguments, or none.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
        public Object objectArgument;

        internal void Invoke(object[] eventArgs)
        {
            if (!target)
            {
                return;
            }
            bool fixedArgument = argument != null || objectArgument != null;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.Name != methodName)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = method.GetParameters();
                    object[] args = null;
                    // Unity keeps the call mode (no argument, fixed argument or event arguments)
                    // that was picked in the editor; this stub infers it from the stored argument
                    // and uses the first same-named method whose parameters suit, searching from
                    // the target's class up through its bases.
                    if (fixedArgument && ps.Length == 1)
                    {
                        args = new[] { objectArgument != null ? objectArgument : Convert(argument, ps[0].ParameterType) };
                    }
                    else if (!fixedArgument && ps.Length == eventArgs.Length && Fits(ps, eventArgs))
                    {
                        args = eventArgs;
                    }
                    else if (!fixedArgument && ps.Length == 0)
                    {
                        args = new object[0];
                    }
                    if (args != null)
                    {
                        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                        return;
                    }
                }
            }
            throw new MissingMethodException(target.GetType().Name, methodName);
        }

        private static bool Fits(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
            {
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private static object Convert(string text, Type type)
        {
            return type.IsEnum ? Enum.Parse(type, text) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Stand-in call (the editor's wiring): call.Target must be a UnityEngine.Object; its method runs by name.
        protected void AddPersistent(Delegate call, string argument, Object objectArgument)
        {
            if (!(call.Target is Object target))
            {
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object: " + call.Method.Name);
            }
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name, argument = argument, objectArgument = objectArgument });
        }

        // Stand-in call: a persistent listener without arguments (also allowed on events that pass some, as in the editor).
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call, null, null);
        }

        // Stand-in call: a persistent listener with a fixed argument (the editor's int/float/string/bool/Object argument).
        public void AddPersistentListener<TArg>(UnityAction<TArg> call, TArg argument)
        {
            Object obj = argument as Object;
            AddPersistent(call, obj != null ? null : System.Convert.ToString(argument, CultureInfo.InvariantCulture), obj);
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.Invoke(args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        /// <summary>
        /// If the same call was added twice, List.Remove drops only the first copy, whereas Unity's
        /// RemoveListener drops every runtime listener with that target and method.
        /// </summary>
        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistent(call, null, null);
        }

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        /// <summary>
        /// As in UnityEvent above, this removes only the first matching copy, unlike Unity.
        /// </summary>
        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
