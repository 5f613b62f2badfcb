/*
 * Returns a pooled object to its pool once it has been enabled for longer than lifetime seconds.
 * Time is counted from a Chronos Timeline on the same object when one exists, and from Unity's
 * frame time otherwise.
 */
using System;
using Chronos;
using LannoLor.Application.Pools;
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.Game
{
    [RequireComponent(typeof(PoolMember))]
    public class TimedDespawn : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private float lifetime = 1f;

        private PoolMember poolMember;
        private Timeline timeline;
        private float timeAlive;
        private Func<float> deltaTime = DefaultDeltaTime;

        private void Awake()
        {
            this.poolMember = this.GetComponent<PoolMember>();
            this.timeline = this.GetComponent<Timeline>();
            // The time source is chosen once here, so a Timeline added after Awake is not used.
            if (this.timeline != null)
            {
                this.deltaTime = this.TimelineDeltaTime;
            }
        }

        private void OnEnable()
        {
            // Resets the count each time the pooled object is enabled again, so each reuse starts
            // from zero.
            this.timeAlive = 0f;
        }

        private void Update()
        {
            this.timeAlive += this.deltaTime();
            if (this.timeAlive > this.lifetime)
            {
                this.poolMember.Pool.DeSpawn(this.poolMember);
            }
        }

        private static float DefaultDeltaTime()
        {
            return UnityEngine.Time.deltaTime;
        }

        private float TimelineDeltaTime()
        {
            return this.timeline.deltaTime;
        }
    }
}
