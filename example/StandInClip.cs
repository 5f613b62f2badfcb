using UnityEngine;

namespace LannoLor.Example
{
    /// <summary>
    /// Stands in for an animation clip, which is art and not written here: while its Animator's parameters are all on
    /// (or, with none, while its object is enabled) it fades a CanvasGroup in and then sends its intro event; when they go
    /// off it sends its outro event and fades out; an object it shows is active only meanwhile. A trigger starts a timed clip
    /// that ends in its trigger event.
    /// </summary>
    internal sealed class StandInClip : MonoBehaviour
    {
        internal Animator Animator;
        internal CanvasGroup CanvasGroup;
        internal GameObject Shows;
        internal string[] ShowWhile = new string[0];
        internal string IntroEvent;
        internal string OutroEvent;
        internal string Trigger;
        internal string TriggerEvent;
        internal float Seconds = 0.5f;

        private bool showing;
        private float shownTime;
        private float triggerTime = -1f;

        private bool Shown
        {
            get
            {
                foreach (var parameter in ShowWhile)
                {
                    if (!Animator.GetBool(Animator.StringToHash(parameter))) return false;
                }

                return true;
            }
        }

        private void Update()
        {
            var shown = Shown;
            if (showing && !shown && OutroEvent != null) Send(OutroEvent);
            if (shown && (shownTime += Time.deltaTime) >= Seconds && shownTime - Time.deltaTime < Seconds && IntroEvent != null) Send(IntroEvent);
            if (!shown) shownTime = 0f;
            showing = shown;
            if (Shows != null && Shows.activeSelf != shown) Shows.SetActive(shown);
            if (CanvasGroup != null) CanvasGroup.alpha += (shown ? 1f : -1f) * Time.deltaTime / Seconds;

            if (Trigger != null && Animator.GetBool(Animator.StringToHash(Trigger)))
            {
                Animator.ResetTrigger(Animator.StringToHash(Trigger));
                triggerTime = 0f;
            }

            if (triggerTime >= 0f && (triggerTime += Time.deltaTime) >= Seconds)
            {
                triggerTime = -1f;
                Send(TriggerEvent);
            }
        }

        private void Send(string clipEvent) => gameObject.SendMessage(clipEvent);
    }
}
