using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets its Image's sprite from the texture named in its field when asked.
/// </summary>
public class StreamTextureLoader : MonoBehaviour
{
	[SerializeField] private string m_TextureName;

	public void Load()
	{
		GetComponent<Image>().sprite = Resources.Load<Sprite>(m_TextureName);
	}
}
