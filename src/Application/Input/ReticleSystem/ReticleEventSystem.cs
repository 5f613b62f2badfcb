/*
 * Inside the Editor, focus is always reported as true, so events keep processing when the Game
 * view loses focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LannoLor.Application.Input.ReticleSystem
{
    internal sealed class ReticleEventSystem : EventSystem
    {
        protected override void OnApplicationFocus(bool hasFocus)
        {
            base.OnApplicationFocus(UnityEngine.Application.isEditor || hasFocus);
        }
    }
}
