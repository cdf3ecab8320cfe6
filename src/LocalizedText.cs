/*
 * Sets a TextMeshPro UGUI label to the translation of m_Key and to the current language's font. It
 * refreshes on every language change and unsubscribes when destroyed.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class LocalizedText : MonoBehaviour
{
	public string m_Key;

	private TextMeshProUGUI m_Text;

	private void Start()
	{
		m_Text = GetComponent<TextMeshProUGUI>();
		if (m_Text == null)
		{
			Object.Destroy(this);
		}
		else
		{
			update_text();
			GameLocalization.s_LanguageChanged += update_text;
		}
	}

	private void OnDestroy()
	{
		GameLocalization.s_LanguageChanged -= update_text;
	}

	public void update_text()
	{
		// An empty key leaves the text as it is but still swaps the font.
		if (m_Key.Length > 0)
		{
			m_Text.text = GameLocalization.GetTerm(m_Key);
		}
		m_Text.font = GameLocalization.GetFont();
	}
}
