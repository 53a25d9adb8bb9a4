/*
 * When no language is stored ("None" is the fallback for a missing key), applies DefaultLanguage.
 * Before localization is set it writes the preference; afterwards it sets Localization.language
 * directly.
 */
using UnityEngine;

public class ForceDefaultLanguage : TPBehavior
{
	#region Classes
	[System.Serializable]
	public class ForceDefaultLanguageDebug
	{
	}
	#endregion


	#region Public Fields
	#region Parameters
	public string DefaultLanguage = "English";
	#endregion


	#region Debug
	public ForceDefaultLanguageDebug CustomDebug;
	#endregion
	#endregion


	protected override void Awake()
	{
		base.Awake();
		// Unity calls Awake even on a disabled component of an active object, so this check lets
		// an unticked component skip the default.
		if (!enabled)
		{
			return;
		}

		if (PlayerPrefs.GetString("Language", "None") == "None")
		{
			if (!Localization.localizationHasBeenSet)
			{
				PlayerPrefs.SetString("Language", DefaultLanguage);
			}
			else
			{
				Localization.language = DefaultLanguage;
			}
		}
	}


	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
