// Stand-in for the Unity engine's UI (UnityEngine.UI): images keep their fill and color, buttons invoke onClick on a pointer click.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : UIBehaviour
    {
        [SerializeField] private float fill = 1f;

        public Color color = Color.white;

        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable, IPointerClickHandler
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive()) onClick.Invoke();
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
    }
}
