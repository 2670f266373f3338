// Stand-in for UnityEngine.Events: listener lists that a button or toggle invokes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners added at run time are not copied by Instantiate in Unity, so a clone starts with none.
    public class UnityEvent : ICloneable
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        /// <summary>
        /// In this stub, Invoke calls only listeners added through AddListener, whereas Unity also
        /// calls the persistent listeners set up in the Inspector.
        /// </summary>
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }

        public object Clone()
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = new List<UnityAction>();
            return copy;
        }
    }

    public class UnityEvent<T0> : ICloneable
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }

        public object Clone()
        {
            var copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = new List<UnityAction<T0>>();
            return copy;
        }
    }
}
