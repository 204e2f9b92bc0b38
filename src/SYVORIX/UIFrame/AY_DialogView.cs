using UnityEngine;
using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A dialog: stacked over the screen by AY_ViewManager, or added to a screen by AddView.
    /// </summary>
    public class AY_DialogView : AY_View
    {
        public class CloseEvent : UnityEvent<int> { }

        private readonly CloseEvent m_OnBeginClose = new CloseEvent();
        private readonly CloseEvent m_OnClose = new CloseEvent();

        protected int closeDetail;
        protected bool _closing;
        protected bool _closeCancelled;

        /// <summary>Raised with closeDetail when a close begins; a listener may CancelClose.</summary>
        public UnityEvent<int> onBeginClose
        {
            get { return m_OnBeginClose; }
        }

        /// <summary>Raised with closeDetail once the dialog is gone.</summary>
        public UnityEvent<int> onClose
        {
            get { return m_OnClose; }
        }

        public bool closing
        {
            get { return _closing; }
            set { _closing = value; }
        }

        public void CancelClose()
        {
            _closeCancelled = true;
        }

        /// <summary>
        /// Keeps this view clickable while the screen it was added to is disabled.
        /// </summary>
        public void SetIgnoreParentInteractable(bool value)
        {
            ignoreParentInteractable = value;
        }

        protected virtual void NormalClose()
        {
            if (_closing) return;
            _closing = true;

            onBeginClose.Invoke(closeDetail);

            if (!_closeCancelled)
            {
                viewManager.CloseDialog(viewName, GetEffectParam(null, null, DIALOG_CLOSE));
            }
        }

        protected virtual void OnAndroidBackClick()
        {
            NormalClose();
        }

        /// <summary>
        /// A button named BtnClose closes any dialog that has no handler of its own for it.
        /// </summary>
        private void OnBtnCloseClick()
        {
            NormalClose();
        }

        internal void RaiseClose()
        {
            onClose.Invoke(closeDetail);
        }
    }
}
