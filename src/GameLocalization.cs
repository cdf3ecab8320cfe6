/*
 * Keeps the chosen language in the save data and maps it to an I2 Localization language code and a
 * TextMeshPro font, then notifies s_LanguageChanged listeners whenever it is applied. Initialize
 * must subscribe before the save loads, because on_data_loaded is what first applies the stored
 * language, and it does so without saving. SetLanguage applies a later change and saves only when
 * the language actually differs.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class GameLocalization
{
	public enum eLanguage
	{
		English,
		Japanese,
		/// <summary>
		/// Count serves two roles: in save data it means no language has been chosen yet, and for
		/// GetFont it means use the current language.
		/// </summary>
		Count
	}

	[System.Serializable]
	public struct Fonts
	{
		public TMP_FontAsset m_EnglishFont;

		public TMP_FontAsset m_JapaneseFont;
	}

	public delegate void LanguageChanged();

	private static Fonts s_Fonts;

	public static LanguageChanged s_LanguageChanged;

	public static void Initialize(Fonts Fonts)
	{
		s_Fonts = Fonts;
		Save.Instance.DataLoaded += on_data_loaded;
	}

	public static string GetTerm(string Key)
	{
		return LocalizationManager.GetTermTranslation(Key);
	}

	public static void SetLanguage(eLanguage Language)
	{
		if (Language != GetLanguage())
		{
			set_language(Language);
			Save.Instance.SaveGame();
		}
	}

	public static eLanguage GetLanguage()
	{
		return (eLanguage)Save.Instance.Data.m_Language;
	}

	public static TMP_FontAsset GetFont(eLanguage Language = eLanguage.Count)
	{
		if (Language == eLanguage.Count)
		{
			Language = GetLanguage();
		}
		switch (Language)
		{
		case eLanguage.English:
			return s_Fonts.m_EnglishFont;
		case eLanguage.Japanese:
			return s_Fonts.m_JapaneseFont;
		default:
			return null;
		}
	}

	/// <summary>
	/// A text counts as a key when none of its letters is lowercase, so "GIFT_USE" passes, "Gift"
	/// fails, and an empty string passes.
	/// </summary>
	public static bool IsKey(string Text)
	{
		for (int i = 0; i < Text.Length; i++)
		{
			if (char.IsLetter(Text[i]) && !char.IsUpper(Text[i]))
			{
				return false;
			}
		}
		return true;
	}

	private static eLanguage get_default_language()
	{
		return eLanguage.English;
	}

	public static void set_language(eLanguage Language)
	{
		Save.Instance.Data.m_Language = (int)Language;
		switch (Language)
		{
		case eLanguage.English:
			LocalizationManager.CurrentLanguageCode = "en-US";
			break;
		case eLanguage.Japanese:
			LocalizationManager.CurrentLanguageCode = "ja";
			break;
		}
		if (s_LanguageChanged != null)
		{
			s_LanguageChanged();
		}
	}

	public static void on_data_loaded()
	{
		eLanguage language = (eLanguage)Save.Instance.Data.m_Language;
		if (language == eLanguage.Count)
		{
			language = get_default_language();
		}
		set_language(language);
	}
}
