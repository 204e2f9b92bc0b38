using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// The canvas root: one screen at a time, dialogs stacked over it, the loading HUD over
    /// everything. Each view is the prefab Views/&lt;viewName&gt;, named after the view.
    /// Effects are none: a view enters and leaves at once; only the order of its calls matters.
    /// </summary>
    public class AY_ViewManager : MonoBehaviour
    {
        public static AY_ViewManager main { get; private set; }

        /// <summary>The LoadingHud view, once SetLoadingHud has shown it.</summary>
        public static MonoBehaviour loadingInstance
        {
            get { return main != null ? main._hud : null; }
        }

        public string defaultViewName { get; set; }

        private AY_ScreenView _screen;
        private readonly List<AY_DialogView> _dialogs = new List<AY_DialogView>();
        private LoadingHud _hud;
        private bool _disabled;
        private readonly Dictionary<string, List<KeyValuePair<AY_View, UnityAction>>> _listeners =
            new Dictionary<string, List<KeyValuePair<AY_View, UnityAction>>>();

        void Awake()
        {
            main = this;
        }

        void OnDestroy()
        {
            if (main == this) main = null;
        }

        public void Init()
        {
            GotoScreen(defaultViewName, null, null);
        }

        #region Screens

        /// <summary>
        /// Removes the open dialogs (without their onClose) and the current screen (OnExitBegin,
        /// OnUnload, OnUninit, destroyed),
        /// then builds the new screen: OnInit, and once it reports back, OnLoad(args); once that is
        /// reported, OnEnterBegin and OnEnterEnd.
        /// </summary>
        public void GotoScreen(string screenName, Hashtable effectParam, object args = null)
        {
            for (int i = _dialogs.Count - 1; i >= 0; i--) RemoveDialog(_dialogs[i], false);
            if (_screen != null)
            {
                AY_ScreenView old = _screen;
                _screen = null;
                for (int i = old.subViews.Count - 1; i >= 0; i--) RemoveView(old.subViews[i], true, false);
                old.subViews.Clear();
                old.onInitUpdated = null;
                old.onLoadUpdated = null;
                old.onInitInvoked = old.onLoadInvoked = false;
                old.DoExit();
                DropListeners(old);
                Destroy(old.gameObject);
            }

            AY_ScreenView screen = (AY_ScreenView)LoadView(screenName);
            _screen = screen;
            screen.onInitUpdated = v =>
            {
                screen.DoLoad(args);
                screen.onLoadInvoked = true;
            };
            screen.onLoadUpdated = v =>
            {
                screen.OnEnterBegin();
                screen.UpdateAdBanner();
                screen.DoEnterEnd();
            };
            screen.DoInit();
            screen.onInitInvoked = true;
            RefreshInput();
        }

        public void GotoScreenForward(string screenName, object args)
        {
            GotoScreen(screenName, GetEffectParam(screenName, _screen != null ? _screen.viewName : null, 0, AY_View.SCREEN_FORWARD), args);
        }

        public AY_ScreenView GetCurrScreen()
        {
            return _screen;
        }

        internal AY_View AddSubView(AY_ScreenView screen, string viewName, object args)
        {
            AY_View view = LoadView(viewName);
            view.parentView = screen;
            screen.subViews.Add(view);
            Enter(view, args);
            RefreshInput();
            return view;
        }

        internal void CloseSubView(AY_ScreenView screen, AY_View view, bool destroyView)
        {
            if (!screen.subViews.Remove(view)) return;
            RemoveView(view, destroyView, true);
            RefreshInput();
        }

        #endregion

        #region Dialogs

        public void PopupDialogByDef(string dialogName, object args = null)
        {
            PopupDialog(dialogName, AY_EffectType.None, args);
        }

        /// <summary>
        /// Puts the dialog on top: OnInit, OnLoad(args), OnEnterBegin, OnEnterEnd.
        /// </summary>
        public void PopupDialog(string dialogName, AY_EffectType effect, object args)
        {
            AY_DialogView dialog = (AY_DialogView)LoadView(dialogName);
            _dialogs.Add(dialog);
            Enter(dialog, args);
            RefreshInput();
        }

        /// <summary>The topmost open dialog of that name, or null.</summary>
        public AY_DialogView GetDialog(string dialogName)
        {
            for (int i = _dialogs.Count - 1; i >= 0; i--)
            {
                if (_dialogs[i].viewName == dialogName) return _dialogs[i];
            }
            return null;
        }

        public string GetCurrDialogName()
        {
            return _dialogs.Count > 0 ? _dialogs[_dialogs.Count - 1].viewName : "";
        }

        /// <summary>The screen, the dialogs added to it, then the stacked dialogs, bottom first.</summary>
        public AY_View[] GetCurrViews()
        {
            var views = new List<AY_View>();
            if (_screen != null)
            {
                views.Add(_screen);
                views.AddRange(_screen.subViews);
            }
            views.AddRange(_dialogs);
            return views.ToArray();
        }

        public void CloseCurrDialog(AY_EffectType effect)
        {
            if (_dialogs.Count > 0) RemoveDialog(_dialogs[_dialogs.Count - 1], true);
        }

        public void CloseCurrDialogByDef()
        {
            CloseCurrDialog(AY_EffectType.None);
        }

        public void CloseDialog(string dialogName, AY_EffectType effect)
        {
            CloseDialog(dialogName, (Hashtable)null);
        }

        /// <summary>
        /// Closes the topmost dialog of that name (or one added to the screen): OnExitBegin, OnUnload,
        /// OnUninit, destroyed, then its onClose.
        /// </summary>
        public void CloseDialog(string dialogName, Hashtable effectParam)
        {
            AY_DialogView dialog = GetDialog(dialogName);
            if (dialog != null)
            {
                RemoveDialog(dialog, true);
                return;
            }
            if (_screen == null) return;
            AY_View view = _screen.subViews.Find(v => v.viewName == dialogName);
            if (view != null) CloseSubView(_screen, view, true);
        }

        private void RemoveDialog(AY_DialogView dialog, bool raiseClose)
        {
            _dialogs.Remove(dialog);
            RemoveView(dialog, true, raiseClose);
            RefreshInput();
        }

        private void RemoveView(AY_View view, bool destroyView, bool raiseClose)
        {
            view.DoExit();
            if (destroyView) Destroy(view.gameObject);
            else view.gameObject.SetActive(false);
            AY_DialogView dialog = view as AY_DialogView;
            if (dialog != null && raiseClose) dialog.RaiseClose();
        }

        #endregion

        #region Views

        private AY_View LoadView(string viewName)
        {
            GameObject prefab = Resources.Load<GameObject>("Views/" + viewName);
            if (prefab == null) throw new ArgumentException("No view prefab Views/" + viewName);
            GameObject go = Instantiate(prefab);
            go.name = viewName;
            go.transform.SetParent(transform, false);
            ((RectTransform)go.transform).TransformFullParent();
            AY_View view = go.GetComponent<AY_View>();
            view.Setup(this, viewName);
            if (_hud != null) _hud.transform.SetAsLastSibling();
            return view;
        }

        private void Enter(AY_View view, object args)
        {
            view.DoInit();
            view.DoLoad(args);
            view.OnEnterBegin();
            view.DoEnterEnd();
        }

        /// <summary>
        /// Whether a view takes input: the HUD always; otherwise nothing while input is disabled or
        /// the HUD shows, and only the top view (a dialog added to the screen is above the screen;
        /// it ignores the screen's own SetDisable when asked to).
        /// </summary>
        internal bool AcceptsInput(AY_View view)
        {
            if (view == _hud) return true;
            if (InputBlocked()) return false;
            AY_View top = TopView();
            AY_ScreenView parent = view.parentView;
            if (parent != null)
            {
                return parent == top && parent.subViews[parent.subViews.Count - 1] == view
                    && (view.ignoreParentInteractable || !parent.disabled);
            }
            return view == top && (_screen != view || _screen.subViews.Count == 0);
        }

        private bool InputBlocked()
        {
            return _disabled || (_hud != null && _hud.gameObject.activeSelf);
        }

        /// <summary>The top dialog, or else the screen.</summary>
        private AY_View TopView()
        {
            return _dialogs.Count > 0 ? _dialogs[_dialogs.Count - 1] : (AY_View)_screen;
        }

        #endregion

        #region Input, events, effects

        public void SetDisable()
        {
            _disabled = true;
            RefreshInput();
        }

        public void SetEnable()
        {
            _disabled = false;
            RefreshInput();
        }

        /// <summary>
        /// Each view's CanvasGroup lets pointers and its buttons through only while it takes input.
        /// </summary>
        internal void RefreshInput()
        {
            foreach (AY_View view in GetCurrViews()) view.SetInputGroup(view.IsInteractable());
            if (_hud != null) _hud.SetInputGroup(true);
        }

        /// <summary>
        /// The Android back key: the top dialog's (or else the screen's) OnAndroidBackClick.
        /// </summary>
        public void OnBackKey()
        {
            if (InputBlocked()) return;
            AY_View top = TopView();
            if (top != null) AY_View.Call(top, "OnAndroidBackClick");
        }

        public Hashtable GetEffectParam(string toView, string fromView, int direction = 0, string effectName = null)
        {
            Hashtable param = new Hashtable();
            param["name"] = effectName;
            param["to"] = toView;
            param["from"] = fromView;
            param["direction"] = direction;
            return param;
        }

        /// <summary>
        /// Adds a listener for Dispatch(eventName); one added while a screen is current goes with it.
        /// </summary>
        public void AddListener(string eventName, UnityAction callback)
        {
            List<KeyValuePair<AY_View, UnityAction>> list;
            if (!_listeners.TryGetValue(eventName, out list))
            {
                list = new List<KeyValuePair<AY_View, UnityAction>>();
                _listeners[eventName] = list;
            }
            list.Add(new KeyValuePair<AY_View, UnityAction>(_screen, callback));
        }

        public void Dispatch(string eventName)
        {
            List<KeyValuePair<AY_View, UnityAction>> list;
            if (!_listeners.TryGetValue(eventName, out list)) return;
            foreach (var pair in list.ToArray()) pair.Value();
        }

        private void DropListeners(AY_View owner)
        {
            foreach (var list in _listeners.Values) list.RemoveAll(p => p.Key == owner);
        }

        /// <summary>
        /// Shows (over everything) or hides the LoadingHud view; with cancelable it offers a cancel
        /// button. The delay is not used: the HUD shows at once.
        /// </summary>
        public static void SetLoadingHud(bool show, float delay = 0, bool cancelable = true)
        {
            AY_ViewManager m = main;
            if (show)
            {
                if (m._hud == null)
                {
                    m._hud = (LoadingHud)m.LoadView("LoadingHud");
                    m._hud.DoInit();
                }
                m._hud.gameObject.SetActive(true);
                m._hud.transform.SetAsLastSibling();
                m._hud.Show(cancelable);
            }
            else if (m._hud != null)
            {
                m._hud.gameObject.SetActive(false);
            }
            m.RefreshInput();
        }

        #endregion
    }
}
