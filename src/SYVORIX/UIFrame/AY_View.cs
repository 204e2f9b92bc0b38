/*
 * The base of every screen and dialog: lifecycle hooks for subclasses, input gating through the
 * view manager, and a framework side that AY_ViewManager calls. Setup uses reflection to bind each
 * Button and AY_Button under the view to a handler method found by name. Each Do method runs its
 * hook, then passes the event by reflection to the attachments the view owns and plays its
 * animation clips. Components that belong to a nested view are left to that view.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A screen or dialog: the root of a Views/&lt;viewName&gt; prefab, driven by AY_ViewManager.
    /// </summary>
    public class AY_View : MonoBehaviour
    {
        public const string SCREEN_FORWARD = "screenForward";
        public const string SCREEN_BACK = "screenBack";
        public const string DIALOG_CLOSE = "dialogClose";

        [SerializeField]
        protected string buttonClickAudio = "OnButtonClick";

        private bool _disabled;
        /// <summary>
        /// Holds the pending re-enable, so only the latest SetDisable timer can run.
        /// </summary>
        private Coroutine _enableCoroutine;

        public string viewName { get; internal set; }

        protected AY_ViewManager viewManager { get; private set; }

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>The screen a view added by AddView sits on.</summary>
        internal AY_ScreenView parentView;
        internal bool ignoreParentInteractable;
        internal bool disabled { get { return _disabled; } }

        public virtual void OnInit() { }
        public virtual void OnUninit() { }
        public virtual void OnLoad(object args) { }
        public virtual void OnUnload() { }
        public virtual void OnEnterBegin() { }
        public virtual void OnEnterEnd() { }
        public virtual void OnExitBegin() { }

        /// <summary>
        /// True when a click on this view is taken: the view is not disabled and is the one on top.
        /// </summary>
        public bool IsInteractable()
        {
            // Works only after Setup, because viewManager is null before it.
            return !_disabled && viewManager.AcceptsInput(this);
        }

        protected void SetDisable(float duration = 0)
        {
            _disabled = true;
            viewManager.RefreshInput();
            // Stopping the old timer lets a later call replace an earlier one: SetDisable(0.5)
            // then SetDisable(2) re-enables the view 2 s after the second call.
            if (_enableCoroutine != null)
            {
                StopCoroutine(_enableCoroutine);
                _enableCoroutine = null;
            }
            // With no duration, the view stays disabled until SetEnable is called.
            if (duration > 0)
            {
                _enableCoroutine = StartCoroutine(DoAfter(new WaitForSeconds(duration), 1, SetEnable));
            }
        }

        protected void SetEnable()
        {
            _disabled = false;
            viewManager.RefreshInput();
        }

        internal void SetInputGroup(bool on)
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (group == null) group = gameObject.AddComponent<CanvasGroup>();
            group.interactable = on;
            group.blocksRaycasts = on;
        }

        protected Hashtable GetEffectParam(string toView, string fromView, string effectName)
        {
            // Only SCREEN_BACK maps to 1; every other effect name passes 0.
            return viewManager.GetEffectParam(toView, fromView, effectName == SCREEN_BACK ? 1 : 0, effectName);
        }

        protected void WaitForFramesDo(int frameCount, Action func)
        {
            // A frameCount of 0 runs func at once inside this call, because a coroutine runs up to
            // its first yield when started. Coroutines stop when the object is disabled or
            // destroyed, so func may never run.
            StartCoroutine(DoAfter(null, frameCount, func));
        }

        protected void WaitForSecondsDo(float seconds, Action func)
        {
            StartCoroutine(DoAfter(new WaitForSeconds(seconds), 1, func));
        }

        private IEnumerator DoAfter(object wait, int times, Action func)
        {
            for (int i = 0; i < times; i++)
            {
                yield return wait;
            }
            func();
        }

        #region Framework side

        internal void Setup(AY_ViewManager manager, string name)
        {
            viewManager = manager;
            viewName = name;
            // Handlers follow "On" + object name + "Click", so a button named BtnBack calls
            // OnBtnBackClick. Inactive buttons are included so they work once shown.
            foreach (Button b in GetComponentsInChildren<Button>(true))
            {
                Button button = b;
                MethodInfo m = FindHandler(button);
                // Listeners are only ever added, so a second Setup would run each handler twice
                // per click.
                if (m != null) button.onClick.AddListener(() => OnButtonClick(m, button));
            }
            foreach (AY_Button b in GetComponentsInChildren<AY_Button>(true))
            {
                MethodInfo m = FindHandler(b);
                if (m != null) b.onClick.AddListener(button => OnButtonClick(m, button));
            }
        }

        private MethodInfo FindHandler(Component button)
        {
            string name = "On" + button.name + "Click";
            MethodInfo m = FindMethod(GetType(), name, 0);
            if (m == null)
            {
                m = FindMethod(GetType(), name, 1);
                // A handler with no parameters wins; a one-parameter handler is taken only when
                // its parameter type accepts this button, such as Button or Component.
                if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(button)) m = null;
            }
            return m;
        }

        private void OnButtonClick(MethodInfo handler, Component button)
        {
            // A click while the view is disabled or not on top is dropped without sound.
            if (!IsInteractable()) return;
            if (!string.IsNullOrEmpty(buttonClickAudio)) AY_AudioMgr.PlaySound(buttonClickAudio);
            Invoke(handler, this, handler.GetParameters().Length == 0 ? new object[0] : new object[] { button });
        }

        internal void DoInit()
        {
            OnInit();
            Notify("OnViewInit");
        }

        internal void DoLoad(object args)
        {
            OnLoad(args);
            Notify("OnViewLoad", args);
        }

        internal void DoEnterEnd()
        {
            OnEnterEnd();
            Notify("OnViewEnterEnd");
            // The clips play after OnEnterEnd and its messages.
            foreach (IAY_AnimClip clip in Owned<IAY_AnimClip>()) clip.Play("enter");
        }

        /// <summary>
        /// OnExitBegin (with its messages and the "exit" clips), OnUnload, OnUninit.
        /// </summary>
        internal void DoExit()
        {
            OnExitBegin();
            Notify("OnViewExitBegin");
            foreach (IAY_AnimClip clip in Owned<IAY_AnimClip>())
            {
                clip.Play("exit");
                Call(clip, "Stop", "exit");
            }
            // OnUnload runs before OnUninit, and both run after the exit messages.
            OnUnload();
            OnUninit();
        }

        private void Notify(string message, params object[] args)
        {
            // Attachments without a method of that name and argument count are skipped, so
            // OnViewLoad handlers take one parameter and the others take none.
            foreach (IAY_ViewAttachment a in Owned<IAY_ViewAttachment>()) Call(a, message, args);
        }

        /// <summary>
        /// The components of type T in this view, leaving out those of views inside it.
        /// </summary>
        private System.Collections.Generic.List<T> Owned<T>() where T : class
        {
            var list = new System.Collections.Generic.List<T>();
            // Unlike Setup, this leaves out inactive objects.
            foreach (MonoBehaviour c in GetComponentsInChildren<MonoBehaviour>())
            {
                // A component on the view's own object counts, since ViewOf starts at the
                // component itself.
                if (c is T && ViewOf(c) == this) list.Add(c as T);
            }
            return list;
        }

        /// <summary>
        /// The nearest view at or above the component, or null.
        /// </summary>
        internal static AY_View ViewOf(Component c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                AY_View v = t.GetComponent<AY_View>();
                if (v != null) return v;
            }
            return null;
        }

        /// <summary>
        /// Whether a click on the component is taken (always when it is in no view).
        /// </summary>
        internal static bool AcceptsClick(Component c)
        {
            AY_View v = ViewOf(c);
            return v == null || v.IsInteractable();
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            // DeclaredOnly combined with the walk up the hierarchy lets the most derived
            // declaration win; stopping at MonoBehaviour keeps Unity's own methods out.
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount) return m;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls the method of that name on the target, whatever its access; nothing when it has none.
        /// </summary>
        internal static void Call(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m != null) Invoke(m, target, args);
        }

        private static void Invoke(MethodInfo m, object target, object[] args)
        {
            // DoNotWrapExceptions lets a handler's exception come out as itself rather than
            // wrapped in TargetInvocationException; static methods get no target.
            m.Invoke(m.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        #endregion
    }
}
