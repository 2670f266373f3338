// Stand-in for part of the Unity engine: MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);

        // Stops the coroutine running this very enumerator object.
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Player.coroutines)
                if (c.owner == this && ReferenceEquals(c.root, routine)) c.done = true;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Player.invokes.Add(new Player.Invoke
            {
                owner = this, method = Player.FindMethod(GetType(), methodName),
                next = Time.timeAsDouble + time, rate = repeatRate, name = methodName
            });
        }

        public void CancelInvoke() => Player.invokes.RemoveAll(i => i.owner == this);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object wait;          // what the coroutine yielded last
        internal int yieldFrame;       // the frame it yielded in
        internal double resumeAt;      // for WaitForSeconds
        internal bool endOfFrame;      // yielded while the end-of-frame phase ran
        internal bool done;
        internal Coroutine() { }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    /// <summary>
    /// Unity's AsyncOperation carries isDone and progress; this one carries nothing.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }
}

namespace UnityEngine.EventSystems
{
    // Base class of the UI components.
    public class UIBehaviour : MonoBehaviour { }
}
