using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One character of an answer: a letter stays hidden until its word is found or a hint reveals it;
/// punctuation always shows.
/// </summary>
public class AnswerBox : MonoBehaviour
{
	[SerializeField] private Text m_CharText = null;
	[SerializeField] private GameObject m_HintMark = null;

	private AnswerCharItem _data;

	public AnswerCharItem data
	{
		get { return _data; }
	}

	public void SetData(AnswerCharItem value)
	{
		_data = value;
		UpdateView();
	}

	public void UpdateView()
	{
		bool shown = _data.revealed || _data.hinted || _data.IsInactive();
		m_CharText.text = shown ? _data.value.ToString() : string.Empty;
		m_HintMark.SetActive(_data.hinted && !_data.revealed);
	}
}
