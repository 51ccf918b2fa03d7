/*
 * A handle for a coroutine run on one shared, hidden runner object, which is created on first use
 * and persists across scene loads. StartNew stops whatever the passed variable held and stores a
 * new handle in it. The equality operators treat a finished or disposed handle as equal to null,
 * so handle == null asks whether the routine is done.
 */
using System.Collections;
using UnityEngine;

namespace wcbm
{
    public class EasyCoroutine
    {
        private static EasyCoroutineRunner runner;
        private Coroutine coroutine;
        private bool ended;

        public static void StartNew(ref EasyCoroutine easyCoroutine, IEnumerator routine)
        {
            Dispose(ref easyCoroutine);
            if (!runner)
            {
                runner = new GameObject(nameof(EasyCoroutineRunner)).AddComponent<EasyCoroutineRunner>();
                Object.DontDestroyOnLoad(runner.gameObject);
            }
            var started = new EasyCoroutine();
            easyCoroutine = started;
            started.coroutine = runner.StartCoroutine(started.Run(routine));
        }

        public static void Dispose(ref EasyCoroutine easyCoroutine)
        {
            if (!ReferenceEquals(easyCoroutine, null))
            {
                if (easyCoroutine.coroutine != null && runner) runner.StopCoroutine(easyCoroutine.coroutine);
                // Any other variable still holding this handle then compares equal to null.
                easyCoroutine.ended = true;
            }
            easyCoroutine = null;
        }

        private IEnumerator Run(IEnumerator routine)
        {
            yield return routine;
            ended = true;
        }

        private static bool Ended(EasyCoroutine c) => ReferenceEquals(c, null) || c.ended;

        /// <summary>
        /// Any two ended handles are equal; otherwise equality is by reference.
        /// </summary>
        public static bool operator ==(EasyCoroutine a, EasyCoroutine b) => Ended(a) ? Ended(b) : ReferenceEquals(a, b);

        public static bool operator !=(EasyCoroutine a, EasyCoroutine b) => !(a == b);

        public override bool Equals(object obj) => obj is EasyCoroutine other ? this == other : obj == null && ended;

        public override int GetHashCode() => base.GetHashCode();
    }
}
