/*
 * Gives press feedback on the object itself, but only while interactable is true. On pointer down
 * it shrinks in x and y to minScale over 0.1 seconds; on pointer up it grows back to 1 over 0.1
 * seconds. Each tween is passed to GameUtils.WaitForFramesDo with a frame count of 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using SYVORIX.UIFrame;
public class BtnPressScale : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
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
            // Snaps to full size first, so every press tween starts from scale 1 whatever state an
            // earlier tween left behind.
            this.transform.localScale = Vector3.one;
            GameUtils.WaitForFramesDo(1, delegate
            {
                AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", 0.1f, "x", minScale, "y", minScale));
            });      
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_interactable)
        {
            // Starts the release from minScale even if the press tween was cut short, so the
            // grow-back always covers the same range.
            this.transform.localScale = new Vector3(minScale, minScale, 1f);
            GameUtils.WaitForFramesDo(1, delegate
            {

                AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", 0.1f, "x", 1, "y", 1));
            });
        }
    }
}
