// Stand-in for Chronos (Asset Store time control): a Timekeeper keeps the global time scale, and each Timeline's time
// runs at that scale, so what waits on a Timeline stops while the scale is 0.
using System.Collections;
using UnityEngine;

namespace Chronos
{
    public class Timekeeper : MonoBehaviour
    {
        internal static Timekeeper Instance;

        public float timeScale = 1f;

        private void Awake() => Instance = this;

        private void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }
    }

    public class Timeline : MonoBehaviour
    {
        public float timeScale => Timekeeper.Instance != null ? Timekeeper.Instance.timeScale : 1f;

        public float deltaTime => Time.deltaTime * timeScale;

        public IEnumerator WaitForSeconds(float seconds)
        {
            for (var waited = 0f; waited < seconds; waited += deltaTime) yield return null;
        }
    }
}
