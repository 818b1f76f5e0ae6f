// Stand-in for Unity: Behaviour, MonoBehaviour (coroutines, Invoke), yield instructions
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set { if (enabledValue == value) return; enabledValue = value; OnEnabledChanged(); }
        }
        internal virtual void OnEnabledChanged() { }
        public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<(string method, float time, float repeat)> invokes = new List<(string, float, float)>();

        public bool useGUILayout { get; set; }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || !gameObject.activeInHierarchy || gameObject.asset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Loop.AddCoroutine(co);
            co.Resume();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Loop.FindMessage(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(e);
            if (co != null) co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.ToArray()) if (co.routine == routine) co.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
        }
        public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }

        public void Invoke(string methodName, float time) { invokes.Add((methodName, Time.time + time, -1)); Loop.AddInvoker(this); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add((methodName, Time.time + time, repeatRate)); Loop.AddInvoker(this); }
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking() => invokes.Count > 0;
        public bool IsInvoking(string methodName) => invokes.Exists(i => i.method == methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal string methodName;
        internal bool done;
        // what the coroutine waits for
        internal int resumeFrame;        // frame-based wait (yield null / WaitForFixedUpdate / EndOfFrame)
        internal int waitKind;           // 0 next frame, 1 scaled time, 3 fixed update, 4 end of frame, 5 other coroutine, 6 custom, 7 async op
        internal float until;
        internal Coroutine waitingOn;
        internal IEnumerator custom;
        internal AsyncOperation op;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready(int phase)
        {
            if (done) return false;
            switch (waitKind)
            {
                case 0: return phase == 0 && Loop.frameCount >= resumeFrame;
                case 1: return phase == 0 && Time.time >= until;
                case 3: return phase == 3 && Loop.frameCount >= resumeFrame;
                case 4: return phase == 4 && Loop.frameCount >= resumeFrame;
                case 5: return phase == 0 && waitingOn.done;
                case 6: return phase == 0 && !custom.MoveNext();
                case 7: return phase == 0 && op.isDone;
            }
            return false;
        }

        internal void Resume()
        {
            if (done) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { Stop(); return; }
            object y = routine.Current;
            resumeFrame = Loop.frameCount + 1;
            switch (y)
            {
                case null: waitKind = 0; break;
                case WaitForSeconds w: waitKind = 1; until = Time.time + w.seconds; break;
                case WaitForFixedUpdate _: waitKind = 3; break;
                case WaitForEndOfFrame _: waitKind = 4; resumeFrame = Loop.frameCount; break;
                case Coroutine c: waitKind = 5; waitingOn = c; break;
                case AsyncOperation a: waitKind = 7; op = a; break;
                case CustomYieldInstruction cy: waitKind = 6; custom = cy; break;
                case IEnumerator e:
                    var nested = owner.StartCoroutine(e);
                    if (nested == null) { waitKind = 0; break; }
                    waitKind = 5; waitingOn = nested; break;
                default: waitKind = 0; break;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
}
