/*
 * Gives the same press feedback as BtnPressScale, with two differences. It scales a separately
 * assigned RectTransform instead of its own object. It starts each tween at once rather than
 * through a frame wait.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using SYVORIX.UIFrame;
public class BtnPressScaleForShop : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    /// <summary>
    /// The object whose scale changes. It must be assigned in the Inspector, because both handlers
    /// use it whenever interactable is true.
    /// </summary>
    [SerializeField]
    private RectTransform scaleRectTF;

    /// <summary>
    /// Can the object be clicked on?
    /// </summary>

    [SerializeField]
    private bool _interactable = true;


    public bool interactable
    {
        get
        {
            return _interactable;
        }
        set
        {
            this._interactable = value;
        }
    }

    [SerializeField]
    private float minScale = 0.98f;
    public void OnPointerDown(PointerEventData eventData)
    {
        if (_interactable)
        {
            this.scaleRectTF.localScale = Vector3.one;
            AY_Tween.ScaleTo(scaleRectTF.gameObject, AY_Tween.Hash("time", 0.1f, "x", minScale, "y", minScale));            
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_interactable)
        {
            // Multiplying Vector3.one by minScale also sets z, e.g. to 0.98. The tween that
            // follows only brings x and y back to 1.
            this.scaleRectTF.localScale = Vector3.one * minScale;
            AY_Tween.ScaleTo(scaleRectTF.gameObject, AY_Tween.Hash("time", 0.1f, "x", 1, "y", 1));
        }
    }
}
