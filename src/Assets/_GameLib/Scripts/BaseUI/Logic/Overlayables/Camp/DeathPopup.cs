/*
 * Fills and shows the popup that announces a camp member's death. PrepareContent must run with the
 * dead character first. It stores the character, sets both portraits, and writes the left label
 * from the death cause (or the sickness list) plus a per-character closing text. It writes the
 * right label from the living companions' reactions and the character's top activities. Showing
 * the popup starts the portrait animation, and hiding it empties both labels.
 */
using UnityEngine;

using System.Text;
using System.Collections.Generic;

public class DeathPopup : FadingPopup
{
/// <summary>
/// Attributes
/// </summary>
	protected const int __STATS_ENTITY_DISPLAY_COUNT = 4;

	#region Editor
	[SerializeField]
	protected float _transitionTimeBetweenPopups = .2f;
	public float _TransitionTimeBetweenPopups {get {return _transitionTimeBetweenPopups;}}
	#endregion

	#region Portrait
	[SerializeField][Header("Portrait")]
	protected UI2DSprite _portrait;
	[SerializeField]
	protected UI2DSprite _portraitDesaturated;
	[SerializeField]
	protected TPAnimatedDisplay _portraitAnim;
	#endregion
	
	#region Content
	[SerializeField][Header("Content")]
	protected UIScrollView _scrollview;
	[SerializeField]
	protected UILabel _leftPartLbl;
	[SerializeField]
	protected UILabel _rightPartLbl;
	#endregion

	#region Data
	[SerializeField][Header("Data")]
	protected DataFloatToStringTable _opinionReactionsTable;
	protected CharacterEntity _character;
	#endregion

/// <summary>
/// PUBLIC Accessors
/// </summary>
	public StringBuilder GetSicknessDesc()
	{
		// Relies on _character being set, which PrepareContent does before calling it. Builds an
		// indented header naming every disease, then one description per disease on its own line.
		StringBuilder sb = new StringBuilder();
		
		sb.Append("    ");
		
		List<CharacterTrait> diseases = new List<CharacterTrait>();
		if (_character._TraitsManager._Traits.ContainsKey(E_TraitType.Diseases) && _character._TraitsManager._Traits[E_TraitType.Diseases] != null)
		{
			// Building complete list of diseases
			foreach (CharacterTrait diseaseTrait in _character._TraitsManager._Traits[E_TraitType.Diseases])
			{
				// A disease counts only if it has a gendered death description key, so traits
				// without one are left out of both the name list and the descriptions.
				if (Localization.Exists(string.Format("Death_Trait_{0}_{1}_Desc", diseaseTrait._Data._ID, _character._IsMale ? "Male" : "Female")))
				{
					diseases.Add(diseaseTrait);
				}
			}
		}

		// With no describable disease, falls back to the default sickness text, given the current
		// day number and the bold name.
		if (diseases.Count <= 0)
		{
			sb.Append(Localization.Format(string.Format("Death_SicknessDefault_{0}_Desc", _character._IsMale ? "Male" : "Female"), TPSingleton<DayManager>.Get(false)._DayNumber, string.Format("[b]{0}[/b]", _character._Name)));
		}
		else
		{
			string headerKey = string.Format("DeathCause{0}{1}_Desc", _character._DeathCause, _character._IsMale ? "Male" : "Female");
			sb.Append(Localization.Format(headerKey, TPSingleton<DayManager>.Get(false)._DayNumber, string.Format("[b]{0}[/b]", _character._Name)));
			
			for (int i = 0; i < diseases.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(", ");
				}
				// Prefers the localized death name and falls back to the trait's data name when no
				// key exists.
				string diseaseNameKey = string.Format("Death_Trait_{0}", diseases[i]._Data._ID);
				if (Localization.Exists(diseaseNameKey))
				{
					sb.Append(Localization.Get(diseaseNameKey));
				}
				else
				{
					sb.Append(diseases[i]._Data._Name);
				}
			}

			sb.Append(". ");
			sb.AppendLine();

			for (int j = 0; j < diseases.Count; j++)
			{
				sb.AppendLine();
				// Only the first description is indented, matching the header's indent.
				if (j <= 0)
				{
					sb.Append("    ");
				}
				sb.Append(Localization.Get(string.Format("Death_Trait_{0}_{1}_Desc", diseases[j]._Data._ID, _character._IsMale ? "Male" : "Female")));
			}
		}
		
		return sb;
	}

/// <summary>
/// Methods
/// </summary>

#region Content Loading
	public void PrepareContent(CharacterEntity deadCharacter)
	{
		// A null character leaves the previous content and stored character untouched.
		if(deadCharacter == null)
		{
			return;
		}
		_character = deadCharacter;
		
		// GENERAL
		_portrait.sprite2D = _character._PortraitBig;
		_portraitDesaturated.sprite2D = _character._PortraitBig;
		
		StringBuilder deathDescSb = new StringBuilder();
		// Only the cause "Sickness" gets the disease breakdown; other causes use a single header
		// key built from cause and gender.
		if (_character._DeathCause == "Sickness")
		{
			deathDescSb = GetSicknessDesc();
		}
		else
		{
			string headerKey = string.Format("DeathCause{0}{1}_Desc", _character._DeathCause, _character._IsMale ? "Male" : "Female");

			deathDescSb.Append("    ");
			deathDescSb.Append(Localization.Format(headerKey, TPSingleton<DayManager>.Get(false)._DayNumber, string.Format("[b]{0}[/b]", _character._Name)));
		}

		deathDescSb.AppendLine();
		deathDescSb.AppendLine();

		deathDescSb.Append("    ");
		// This closing-text key is built from name, while the other texts use _Name.
		deathDescSb.Append(Localization.Get(string.Format("{0}_Static_Death_Desc", _character.name)));
		_leftPartLbl.text = deathDescSb.ToString();

		StringBuilder otherSb = new StringBuilder();
		for (int i = 0; i < TPSingleton<CharactersManager>.Get(false)._Characters.Count; ++i)
		{
			// Skips the deceased and anyone already dead. Each living companion gets one bullet,
			// whose key comes from mapping their opinion of the deceased (looked up by name)
			// through the reactions table.
			if (TPSingleton<CharactersManager>.Get(false)._Characters[i] != _character && !TPSingleton<CharactersManager>.Get(false)._Characters[i]._IsDead)
			{
				otherSb.AppendLine();

				string reactionKey = string.Format("Death_{0}", _opinionReactionsTable.GetStringForValue(TPSingleton<CharactersManager>.Get(false)._Characters[i].GetOpinionValue(_character._Name)));
				otherSb.Append("    • " + Localization.Format(reactionKey, string.Format("[b]{0}[/b]", TPSingleton<CharactersManager>.Get(false)._Characters[i]._Name)));
			}
		}

		StringBuilder statsSb = new StringBuilder();
		if (_character._SavedData.Statistics.ActivitiesCount.Count > 0)
		{
			List<KeyValuePair<string, float> > LeaderboardEntities = new List<KeyValuePair<string, float> >();
			foreach (KeyValuePair<string, float> activityCount in _character._SavedData.Statistics.ActivitiesCount)
			{
				LeaderboardEntities.Add(activityCount);
			}
			
			// The sort is ascending by count, so the loop below walks from the end to take the
			// largest. With 6 activities, i runs from 5 down to 2, giving four lines; with 3
			// activities, it runs from 2 down to 0.
			LeaderboardEntities.Sort((KeyValuePair<string, float> a, KeyValuePair<string, float> b) => { return a.Value.CompareTo(b.Value); });
			
			// NB: LeaderboardEntities is SORTED IN REVERSE
			for (int i = LeaderboardEntities.Count - 1; i >= (LeaderboardEntities.Count - __STATS_ENTITY_DISPLAY_COUNT) && i >= 0; i--)
			{
                statsSb.AppendLine();
                // Don't have a proper value for medic activity, to count as such we have to count both treat and use of MedicalTent.
				if (LeaderboardEntities[i].Key == "MedicalTent_Medic")
				{
				    statsSb.Append("    • " + Localization.Format(string.Format("Death_{0}_Desc", "MedicalTent"), LeaderboardEntities[i].Value));
				}
				else
				{
				    statsSb.Append("    • " + Localization.Format(string.Format("Death_{0}_Desc", LeaderboardEntities[i].Key), LeaderboardEntities[i].Value));
                }
			}
		}
		else
		{
			// With no recorded activity, a single placeholder bullet is written instead.
			statsSb.AppendLine();
			statsSb.Append("    • " + Localization.Format("Death_NoActivities_Desc"));
		}
		string rightPartKey = Localization.Get(string.Format("Headers_Death_Desc_{0}", _character._IsMale ? "Male" : "Female"));
		// The gendered header is itself a format string: {0} receives the reactions block and {1}
		// the statistics block.
		_rightPartLbl.text = string.Format(rightPartKey, otherSb.ToString(), statsSb.ToString());

		_scrollview.ResetPosition();
	}

	public override void OnPopupDisplayed()
	{
		base.OnPopupDisplayed();

		if (_portraitAnim != null)
		{
			StartCoroutine(_portraitAnim.Display(true));
		}
	}

	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		// The overlay is off while CharactersManager still has deaths to finalize.
		UseOverlay = !TPSingleton<CharactersManager>.Get(false)._NeedFinalizingDeaths;
	}
	
	public override void OnPopupHide()
	{
		base.OnPopupHide();
		
		// Because the labels are cleared on hide, they stay empty until PrepareContent runs again.
		CleanContent();
	}
	
	private void CleanContent()
	{
		_leftPartLbl.text = null;
		_rightPartLbl.text = null;
	}
#endregion

/// <summary>
/// Inputs
/// </summary>
	protected override void DebugInputs()
	{
		base.DebugInputs();
		
		// Debug shortcut: L toggles the popup.
		if (Input.GetKeyDown(KeyCode.L))
		{
			Toggle();
		}
	}

#pragma warning disable 414
#pragma warning disable 169
	[System.Serializable]
	/// <summary>
	/// Classe with all debug members
	/// </summary>
	public class DeathPopupDebug
	{
	}
	
	[Space(10f)]
	public DeathPopupDebug DbgDataDeathPopup;
#pragma warning restore

}
