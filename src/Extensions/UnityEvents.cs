/*
 * Declares concrete serializable UnityEvent types carrying a Collision, a Collider, a GameObject
 * or a reticle State, for use as serialized fields.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

namespace LannoLor
{
    [Serializable]
    public class UnityEventCollision : UnityEvent<Collision> { }

    [Serializable]
    public class UnityEventCollider : UnityEvent<Collider> { }

    [Serializable]
    public class UnityEventGameObject : UnityEvent<GameObject> { }

    [Serializable]
    public class ReticleStateEvent : UnityEvent<Application.Input.ReticleSystem.Reticle.State> { }
}
