/*
 * A concrete UnityEvent type whose listeners each receive one object argument when it is invoked.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using SYVORIX;


namespace SYVORIX.UIFrame
{
    public class OnEffectEvent : UnityEngine.Events.UnityEvent<object>
    {
        public OnEffectEvent() : base()
        {

           

        }
    }

   

   
}
