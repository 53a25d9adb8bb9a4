/*
 * When the stored "Language" preference equals LanguageToFix, replaces it with NewLanguageName.
 * Before localization is set it rewrites PlayerPrefs; afterwards it sets Localization.language
 * directly.
 */
using UnityEngine;

public class FixLanguageKey : TPBehavior
{
	public string LanguageToFix = "Руский";
	public string NewLanguageName = "Русский";


	protected override void Awake()
	{
		base.Awake();
		if (!enabled)
		{
			return;
		}

		if (PlayerPrefs.GetString("Language", "None") == LanguageToFix)
		{
			if (!Localization.localizationHasBeenSet)
			{
				PlayerPrefs.SetString("Language", NewLanguageName);
			}
			else
			{
				Localization.language = NewLanguageName;
			}
		}
	}
}
