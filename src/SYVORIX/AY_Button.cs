using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SYVORIX.UIFrame;

namespace SYVORIX
{
    /// <summary>
    /// The framework's button: a click raises onClick with the button, unless its view does not
    /// take input.
    /// </summary>
    public class AY_Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent<AY_Button> { }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (AY_View.AcceptsClick(this)) onClick.Invoke(this);
        }
    }
}
