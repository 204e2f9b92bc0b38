using UnityEngine;

namespace SYVORIX.UIFrame
{
    public enum AY_EffectType
    {
        None = 0
    }

    public enum AY_ViewType
    {
        Dialog = 0
    }

    public enum ADBannerMode
    {
        show = 0,
        hide = 1
    }

    /// <summary>
    /// An animation a view plays: "enter" once it has entered, "exit" when it begins to exit
    /// (followed by Stop("exit") when the clip has that method).
    /// </summary>
    public interface IAY_AnimClip
    {
        void Play(string animName);
    }

    /// <summary>
    /// Marks a component that gets OnViewInit, OnViewLoad(args), OnViewEnterEnd and OnViewExitBegin
    /// from its view, by name and whatever their access.
    /// </summary>
    public interface IAY_ViewAttachment
    {
    }

    public static class AY_ViewUtil
    {
        /// <summary>
        /// Stretches the rect over its whole parent.
        /// </summary>
        public static void TransformFullParent(this RectTransform rt)
        {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }
    }
}
