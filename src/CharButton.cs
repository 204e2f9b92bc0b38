/*
 * A UI cell that shows one character and moves between four looks (normal, pressed, and each with
 * a solving look) by switching the bottom, cover and solution images, scaling the anim area and
 * tinting the text. Init takes the owner, style, size and data and snaps to Normal with no tween.
 * SetCurrState remembers the previous state and starts a coroutine that applies the new one either
 * instantly or with tweens. Enter, exit and fade animations use the same coroutine slot, so
 * starting one cancels a pending state change and the reverse. Alpha goes through a CanvasGroup,
 * and interactable switches raycasting on both trigger images.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CharButton : MonoBehaviour {
	public const string ENTER = "enter";
	public const string EXIT = "exit";
	public const string FADE_IN = "fadeIn";
	public const string FADE_OUT = "fadeOut";

	public enum State {
		Normal,
		Pressed,
		NormalAndSolving,
		PressedAndSolving,
	}

	[System.Serializable]
	public class Transition {
		public float pressTime = 0.2f;
		public AnimationCurve pressCurve = AnimationCurve.Linear(0,0,1,1);
		public float pressFadeTime = 0.05f;
		public AnimationCurve pressFadeCurve = AnimationCurve.Linear(0,0,1,1);
		public float releaseTime = 0.4f;
		public AnimationCurve releaseCurve = AnimationCurve.Linear(0,0,1,1);
		public float releaseFadeTime = 0.05f;
		public AnimationCurve releaseFadeCurve = AnimationCurve.Linear(0,0,1,1);
	}

	[SerializeField] private CharPressTrigger m_ClickTrigger = null;
	public CharPressTrigger clickTrigger {
		get { return m_ClickTrigger; }
	}
	[SerializeField] private CharHoverTrigger m_HoverTrigger = null;
	public CharHoverTrigger hoverTrigger {
		get { return m_HoverTrigger; }
	}
	[SerializeField] private GameObject m_Content = null;
	[SerializeField] private GameObject m_AnimArea = null;
	public GameObject animArea {
		get { return m_AnimArea; }
	}
	[SerializeField] private Image m_BottomImage = null;
	[SerializeField] private Image m_SolutionImage = null;
	[SerializeField] private Image m_CoverImage = null;
	[SerializeField] private Text m_CharText = null;
	
	[SerializeField] private Transition m_Transition = new Transition();
	public Transition transition {
		get { return m_Transition; }
	}

	private CoreController _owner;
	private CoreController.CharButtonStyle _style;
	private Vector2 _size = Vector2.one;
	private Vector2 _origPos = Vector2.zero;
	/// <summary>
	/// The anim area scale in both pressed states, which is 90% of normal size.
	/// </summary>
	private Vector2 pressedScale = new Vector2(0.9f, 0.9f);
	private CharItem _data;

	// --------------------------------------------------------------
	public void Init(CoreController owner, CharItem data, Vector2 size, CoreController.CharButtonStyle style) {
		_owner = owner;
		_style = style;
		AY_Tween.Stop(gameObject, true);
		
		SetSize(size);
		SetData(data);
		_currState = State.Normal;
		CommitCurrState(false);
		interactable = true;
		alpha = 1;
	}
	/// <summary>
	/// Moves back to the position recorded by MarkOrigPos and returns to Normal with no transition.
	/// If the button is already Normal, SetCurrState returns early and the images are not
	/// reapplied.
	/// </summary>
	public void Reset() {
		AY_Tween.Stop(gameObject, true);
		
		transform.localPosition = origPos;
		SetCurrState(State.Normal, false);
		alpha = 1;
	}

	// --------------------------------------------------------------
	public void SetSize(Vector2 value) {
		_size = value;
		(transform as RectTransform).sizeDelta = value;
		
		CoreController.CharBtnStyleSegment segment = _style.currSegment;
		m_BottomImage.sprite = segment.sprite;
		m_SolutionImage.sprite = segment.solutionSprite;
		m_CoverImage.sprite = segment.pressedSprite;
		m_CharText.fontSize = segment.fontSize;
		m_CharText.transform.localPosition = segment.fontPosOffset;
	}
	// --------------------------------------------------------------
	public Vector2 origPos {
		get { return _origPos; }
	}
	/// <summary>
	/// Reset moves the button back to the local position captured here.
	/// </summary>
	public void MarkOrigPos() {
		_origPos = transform.localPosition;
	}
	// --------------------------------------------------------------
	public CharItem data {
		get { return _data; }
	}
	public void SetData(CharItem value) {
		_data = value;
		
		UpdateCharDisplay();
	}
	/// <summary>
	/// Null and hold characters hide only the content object. The button stays active and still
	/// takes input unless interactable is cleared.
	/// </summary>
	public void UpdateCharDisplay() {
		m_CharText.text = _data.value.ToString();
		if (_data.IsNullChar() || _data.IsHoldChar()) {
			SetVisible(false);
		} else {
			SetVisible(true);
		}
	}
	// --------------------------------------------------------------
	public void SetVisible(bool value) {
		m_Content.SetActive(value);
	}

	// --------------------------------------------------------------
	// Private

	private Coroutine transCoroutine = null;

	// --------------------------------------------------------------
	private void TryDefaultCurve(ref AnimationCurve curve) {
		if (curve == null) {
			curve = AnimationCurve.Linear(0,0,1,1);
		}
	}
	/// <summary>
	/// Vector2 converts implicitly to Vector3, so Equals compares the full scale. The tween starts
	/// only when the current scale differs from the target.
	/// </summary>
	private void ScaleTo(Vector2 to, float time, AnimationCurve curve = null) {
		if (!m_AnimArea.transform.localScale.Equals(to)) {
			TryDefaultCurve(ref curve);
			AY_Tween.ScaleTo(m_AnimArea, AY_Tween.Hash("time", time, "x", to.x, "y", to.y, "easetype", curve));
		}
	}
	private void TextColorTo(Color color, float time, AnimationCurve curve = null) {
		if (!m_CharText.color.Equals(color)) {
			TryDefaultCurve(ref curve);
			AY_Tween.ColorTo(m_CharText.gameObject, AY_Tween.Hash("time", time, "color", color, "easetype", curve));
		}
	}
	// covered
	private void OnCoverFadeCmpl(System.Action callback = null) {
		if (callback != null) {
			callback();
		}
	}
	/// <summary>
	/// The cover is activated first so its alpha tween runs on a visible object. The fade to 0
	/// takes releaseFadeTime, and the callback runs when it completes.
	/// </summary>
	private void CoverImageFadeOut(System.Action callback = null) {
		m_CoverImage.gameObject.SetActive(true);
		Hashtable hash = AY_Tween.Hash(
			"time", m_Transition.releaseFadeTime, 
			"a", 0, 
			"easetype", m_Transition.releaseFadeCurve
		);
		if (callback != null) {
			hash.Add("oncomplete", "OnCoverFadeCmpl");
			hash.Add("oncompleteparams", callback);
			hash.Add("oncompletetarget", gameObject);
		}
		AY_Tween.ColorTo(m_CoverImage.gameObject, hash);
	}
	private void CoverImageFadeIn(System.Action callback = null) {
		m_CoverImage.gameObject.SetActive(true);
		Hashtable hash = AY_Tween.Hash(
			"time", m_Transition.pressFadeTime, 
			"a", 1, 
			"easetype", m_Transition.pressFadeCurve
		);
		if (callback != null) {
			hash.Add("oncomplete", "OnCoverFadeCmpl");
			hash.Add("oncompleteparams", callback);
			hash.Add("oncompletetarget", gameObject);
		}
		AY_Tween.ColorTo(m_CoverImage.gameObject, hash);
	}

	private void OnSlnFadeCmpl(System.Action callback = null) {
		if (callback != null) {
			callback();
		}
	}
	/// <summary>
	/// This fade uses pressTime and no easing curve.
	/// </summary>
	private void SlnImageFadeIn(System.Action callback = null) {
		m_SolutionImage.gameObject.SetActive(true);
		Hashtable hash = AY_Tween.Hash("time", m_Transition.pressTime, "a", 1);
		if (callback != null) {
			hash.Add("oncomplete", "OnSlnFadeCmpl");
			hash.Add("oncompleteparams", callback);
			hash.Add("oncompletetarget", gameObject);
		}
		AY_Tween.ColorTo(m_SolutionImage.gameObject, hash);
	}
	private void SlnImageFadeOut(System.Action callback = null) {
		m_SolutionImage.gameObject.SetActive(true);
		Hashtable hash = AY_Tween.Hash("time", m_Transition.pressTime, "a", 0);
		if (callback != null) {
			hash.Add("oncomplete", "OnSlnFadeCmpl");
			hash.Add("oncompleteparams", callback);
			hash.Add("oncompletetarget", gameObject);
		}
		AY_Tween.ColorTo(m_SolutionImage.gameObject, hash);
	}
	// --------------------------------------------------------------
	private IEnumerator FinishCurrState(bool useTransition) {
		AY_Tween.Stop(m_AnimArea, true);

		if (useTransition) {
			yield return new WaitForEndOfFrame();
		}

		m_BottomImage.color = new Color(1, 1, 1, 1);
		// Both solving states are detected by the text "Solving" in their enum names, so renaming
		// the members changes which branch runs.
		if (_currState.ToString().Contains("Solving")) {
			m_BottomImage.enabled = false;
			m_SolutionImage.gameObject.SetActive(true);

		} else {
			m_BottomImage.enabled = true;
			m_SolutionImage.gameObject.SetActive(false);
		}

		if (_currState == State.Normal) {
			// The solution image fades out only when the previous state was a solving one. The
			// cover always fades out and is then deactivated.
			if (useTransition) {
				m_BottomImage.gameObject.SetActive(true);
				m_BottomImage.enabled = true;
				if (_oldState.ToString().Contains("Solving")) {
					SlnImageFadeOut(() => {
						m_SolutionImage.gameObject.SetActive(false);
					});
				}
				CoverImageFadeOut(() => {
					m_CoverImage.gameObject.SetActive(false);
				});
				
				ScaleTo(Vector2.one, m_Transition.releaseTime, m_Transition.releaseCurve);
				TextColorTo(_style.textColor, m_Transition.releaseFadeTime, m_Transition.releaseFadeCurve);
			} else {
				// Cover and solution alphas are set to zero so a later fade-in starts from
				// transparent.
				m_AnimArea.transform.localScale = Vector2.one;
				m_CharText.color = _style.textColor;
				m_CoverImage.color = new Color(1, 1, 1, 0);
				m_SolutionImage.color = new Color(1, 1, 1, 0);
				m_CoverImage.gameObject.SetActive(false);
				m_BottomImage.gameObject.SetActive(true);
			}
		} else if (_currState == State.Pressed) {
			if (useTransition) {
				m_BottomImage.gameObject.SetActive(true);
				m_BottomImage.enabled = true;
				if (_oldState.ToString().Contains("Solving")) {
					SlnImageFadeOut(() => {
						m_SolutionImage.gameObject.SetActive(false);
					});
				}
				CoverImageFadeIn(() => {
					m_BottomImage.gameObject.SetActive(false);
				});
				
				ScaleTo(pressedScale, m_Transition.pressTime, m_Transition.pressCurve);
				TextColorTo(_style.pressedTextColor, m_Transition.pressFadeTime, m_Transition.pressFadeCurve);
			} else {
				m_AnimArea.transform.localScale = pressedScale;
				m_CharText.color = _style.pressedTextColor;
				m_CoverImage.color = Color.white;
				// With no transition the bottom image is made fully transparent here; the next state
				// sets its alpha back to 1 before its branch.
				m_BottomImage.color = new Color(1, 1, 1, 0);
				m_CoverImage.gameObject.SetActive(true);
				m_BottomImage.gameObject.SetActive(false);
			}
		} else if (_currState == State.NormalAndSolving) {
			// With a transition, the bottom image stays enabled under the fading solution image
			// and is disabled only when the fade-in completes. The cover fade runs only when
			// coming from a state that is not solving.
			m_BottomImage.gameObject.SetActive(true);
			if (useTransition) {
				m_BottomImage.enabled = true;
				if (!_oldState.ToString().Contains("Solving")) {
					CoverImageFadeOut(() => {
						m_CoverImage.gameObject.SetActive(false);
						m_BottomImage.enabled = false;
					});
				}
				SlnImageFadeIn(() => {
					m_BottomImage.enabled = false;
				});
				
				ScaleTo(Vector2.one, m_Transition.releaseTime, m_Transition.releaseCurve);
				TextColorTo(_style.textSlnColor, m_Transition.releaseFadeTime, m_Transition.releaseFadeCurve);
			} else {
				// The bottom image stays disabled from the solving check above.
				m_AnimArea.transform.localScale = Vector2.one;
				m_CharText.color = _style.textSlnColor;
				m_SolutionImage.color = Color.white;
				m_CoverImage.color = new Color(1, 1, 1, 0);
				m_CoverImage.gameObject.SetActive(false);
			}
		} else if (_currState == State.PressedAndSolving) {
			m_BottomImage.gameObject.SetActive(true);
			if (useTransition) {
				m_BottomImage.enabled = true;
				if (!_oldState.ToString().Contains("Solving")) {
					CoverImageFadeOut(() => {
						m_CoverImage.gameObject.SetActive(false);
						m_BottomImage.enabled = false;
					});
				}
				SlnImageFadeIn(() => {
					m_BottomImage.enabled = false;
				});
				
				ScaleTo(pressedScale, m_Transition.pressTime, m_Transition.pressCurve);
				TextColorTo(_style.textSlnColor, m_Transition.pressFadeTime, m_Transition.pressFadeCurve);
			} else {
				m_AnimArea.transform.localScale = pressedScale;
				m_CharText.color = _style.textSlnColor;
				m_SolutionImage.color = Color.white;
				m_CoverImage.color = new Color(1, 1, 1, 0);
				m_CoverImage.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Stops any pending coroutine so only the latest state or animation request is applied.
	/// </summary>
	private void CommitCurrState(bool useTransition = true) {
		StopTransCoroutine();
		transCoroutine = StartCoroutine(FinishCurrState(useTransition));
	}
	private void StopTransCoroutine() {
		if (transCoroutine != null) {
			StopCoroutine(transCoroutine);
			transCoroutine = null;
		}
	}

	/// <summary>
	/// FinishCurrState reads _oldState to decide whether the solution or cover images need fading
	/// out.
	/// </summary>
	private State _oldState, _currState;
	public State oldState {
		get { return _oldState; }
	}
	public State currState {
		get { return _currState; }
	}
	/// <summary>
	/// Setting the current state again does nothing, so _oldState keeps the origin of the last real
	/// change.
	/// </summary>
	public void SetCurrState(State newState, bool useTransition = true) {
		if (_currState == newState) return;

		_oldState = _currState;
		_currState = newState;
		
		CommitCurrState(useTransition);
	}
	// --------------------------------------------------------------
	// Action
	public void PrepareAnim(string name) {
		StopTransCoroutine();
		AY_Tween.Stop(m_AnimArea, true);

		if (name == ENTER) {
			animArea.transform.localScale = Vector2.zero;
		}
    }

	/// <summary>
	/// ENTER and EXIT scale the anim area to 1 or 0 over duration. The fade names change the whole
	/// object's alpha over a fixed 0.1 and ignore duration, and any other name does nothing.
	/// </summary>
	private IEnumerator FinishPlayAnim(string name, float duration = 0.3f, AnimationCurve curve = null, object args = null) {
        AY_Tween.Stop(m_AnimArea, true);
		
        yield return new WaitForEndOfFrame();
        TryDefaultCurve(ref curve);

		if (name == ENTER) {
			AY_Tween.ScaleTo(animArea, AY_Tween.Hash("time", duration, "x", 1, "y", 1, "easetype", curve));
		} else if (name == EXIT) {
			AY_Tween.ScaleTo(animArea, AY_Tween.Hash("time", duration, "x", 0, "y", 0, "easetype", curve));
		} else if (name == FADE_OUT) {
			AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("time", 0.1f, "alpha", 0));
		} else if (name == FADE_IN) {
			AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("time", 0.1f, "alpha", 1));
		}
    }
	public void PlayAnim(string name, float duration = 0.3f, AnimationCurve curve = null, object args = null) {
		StopTransCoroutine();
		transCoroutine = StartCoroutine(FinishPlayAnim(name, duration, curve, args));
	}

	// --------------------------------------------------------------
	public float preferredWidth {
		get { return _size.x; }
	}
	public float preferredHeight {
		get { return _size.y; }
	}
	// --------------------------------------------------------------
	private CanvasGroup _canvasGroup;
	public float alpha {
		get { return canvasGroup.alpha; }
		set {
			if (canvasGroup.alpha != value) {
				canvasGroup.alpha = value;
			}
		}
	}
	/// <summary>
	/// Uses the existing CanvasGroup, or adds one the first time it is needed.
	/// </summary>
	private CanvasGroup canvasGroup {
		get {
			if (_canvasGroup == null) {
				_canvasGroup = GetComponent<CanvasGroup>(); 
			}
			if (_canvasGroup == null) {
				_canvasGroup = gameObject.AddComponent<CanvasGroup>();
			}
			return _canvasGroup;
		}
	}
	// --------------------------------------------------------------
	private bool _interactable = true;
	/// <summary>
	/// Both triggers must carry an Image component. The images are changed only when the value
	/// actually changes.
	/// </summary>
	public bool interactable {
		get { return _interactable; }
		set {
			if (_interactable != value) {
				_interactable = value;
				m_ClickTrigger.GetComponent<Image>().raycastTarget = value;
				m_HoverTrigger.GetComponent<Image>().raycastTarget = value;
			}
		}
	}
}
