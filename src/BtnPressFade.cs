/*
 * While a pointer is held down, the object fades to half opacity over 0.1 seconds. On release it
 * fades back to full opacity over 0.1 seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using SYVORIX.UIFrame;
public class BtnPressFade : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {
    public void OnPointerDown(PointerEventData eventData)
    {
        AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("time", 0.1f, "alpha", 0.5f));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("time", 0.1f, "alpha", 1f));
    }
}
