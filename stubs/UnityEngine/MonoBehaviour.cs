// Stand-in for the Unity engine (not Unity's code): scripts with coroutines, Invoke and print.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Engine.CallReturning(this, methodName, value);
            return result is IEnumerator e ? StartRoutine(e, methodName) : null;
        }

        Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            routines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(string methodName) { foreach (Coroutine c in routines.Where(r => r.methodName == methodName)) c.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in routines.Where(r => r.root == routine)) c.done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in routines) c.done = true; routines.Clear(); }

        public void Invoke(string methodName, float time) { invokes.Add(new Engine.InvokeEntry(methodName, time, -1f)); }
        /// <summary>
        /// No check is made on repeatRate here, while Unity throws a UnityException for a nonzero
        /// repeat rate of 0.00001 or less.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new Engine.InvokeEntry(methodName, time, repeatRate)); }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking() { return invokes.Count > 0; }
        public bool IsInvoking(string methodName) { return invokes.Any(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
