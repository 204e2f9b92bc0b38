// Stands in for UnityEngine.UI: components that hold what they show (nothing is drawn); Button clicks on a pointer click.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract partial class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract partial class MaskableGraphic : Graphic { }

	public partial class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize { get => m_FontSize; set => m_FontSize = value; }
	}

	public partial class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		/// <summary>Placeholder sprites have no pixels, so there is no native size to take.</summary>
		public virtual void SetNativeSize() { }
	}

	public partial class Selectable : UIBehaviour
	{
		/// <summary>Not blocked by a CanvasGroup above it.</summary>
		public virtual bool IsInteractable()
		{
			// Unlike Unity, the Selectable has no interactable flag of its own, and no group with
			// ignoreParentGroups stops the walk; only enabled CanvasGroups decide.
			for (var t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable) return false;
			}
			return true;
		}
	}

	public partial class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public partial class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick => m_OnClick;

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Unity's Button also ignores a click that is not the left button or that lands on an
			// inactive button; here only IsInteractable is checked.
			if (IsInteractable()) m_OnClick.Invoke();
		}
	}

	public partial class InputField : Selectable
	{
		[Serializable] public partial class SubmitEvent : UnityEvent<string> { }
		[Serializable] public partial class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] protected string m_Text = "";
		public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
		public SubmitEvent onEndEdit { get; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

		/// <summary>A change raises onValueChanged.</summary>
		public string text
		{
			get => m_Text;
			set
			{
				value = value ?? "";
				if (m_Text == value) return;
				m_Text = value;
				UpdateLabel();
				onValueChanged.Invoke(value);
			}
		}

		void OnEnable() => UpdateLabel();
		void UpdateLabel()
		{
			if (m_Placeholder != null) m_Placeholder.enabled = m_Text == "";
		}
	}
}
