// Stand-in for Chronos (Asset Store time control): a Timekeeper keeps the global clocks by key, and each Timeline's time
// runs at the scale of its global clock, so what waits on a Timeline stops while that clock's scale is 0.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Chronos
{
    public class Timekeeper : MonoBehaviour
    {
        private readonly Dictionary<string, GlobalClock> clocks = new Dictionary<string, GlobalClock>();

        public GlobalClock Clock(string key)
        {
            GlobalClock clock;
            if (!clocks.TryGetValue(key, out clock)) clocks[key] = clock = new GlobalClock();
            return clock;
        }
    }

    public class GlobalClock
    {
        public float localTimeScale = 1f;
    }

    public class Timeline : MonoBehaviour
    {
        public string globalClockKey = "Root";

        public float deltaTime => Time.deltaTime * TimeScale;

        private float TimeScale
        {
            get
            {
                var timekeeper = Engine.Find<Timekeeper>(false).FirstOrDefault();
                return timekeeper != null ? timekeeper.Clock(globalClockKey).localTimeScale : 1f;
            }
        }

        public IEnumerator WaitForSeconds(float seconds)
        {
            for (var waited = 0f; waited < seconds; waited += deltaTime) yield return null;
        }
    }
}
