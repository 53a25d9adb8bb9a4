using System;
using System.Collections;
using System.Collections.Generic;
using CydaRex;
using UnityEngine;

/// <summary>
/// Exploration action that applies its effects and may then start a battle when a stealth check
/// fails.
/// </summary>
public class ExplorationEntityAction : CampEntityAction
{
	#region Exposed
	/// <summary>
	/// Probability of a battle occuring when executing this action.
	/// </summary>
	[SerializeField]
	[Header("Battle")]
	[Range(0, 100)]
	[Tooltip("Base chance for a battle to occur")]
	protected float _battleProbability;
	
	/// <summary>
	/// Ids of the battles that can be launched when executing this action.
	/// </summary>
	[SerializeField]
	protected DataFloatToStringListTable _battleIDs;

	/// <summary>
	/// Used to run skill check to decide if player won a battle or not.
	/// </summary>
	protected DataSkillCheck _stealthSkillCheck;

	/// <summary>
	/// Percentage cut of the base battle chance when the camo capes flag is set. A base chance of
	/// 40 becomes 40 - 40 * 0.25 = 30.
	/// </summary>
	protected const float __EXPLO_UPGRADE_CHANCE_REDUC = 25;


	[Tooltip("Set this variable to true if you use the Stealth Mode")]
	public bool FlagValue;
	#endregion

	#region Debug

	[Serializable]
	public class ExplorationEntityActionDebug
	{
	}

	[Space(10)]
	public ExplorationEntityActionDebug DbgDataExplorationEntityAction;


	protected override void DebugInputs()
	{
		base.DebugInputs();

		if(Input.GetKeyDown(KeyCode.H))
		{
			string explorationMode = "Explo Mode";
			if(FlagValue)
				explorationMode = "Stealth Mode";
			TPDebug.Log("Base Battle Chance for mode : " + explorationMode + " are equal to : " + _BaseFightChanceToHappen, null);
			TPDebug.Log("Skill Check Chance Succes for mode : " + explorationMode + " are equal to : " + _SkillCheckChanceSucces, null);

		}
	}
	#endregion

	protected override void Start()
	{
		base.Start();

		// Both arrivals and departures recompute the averaged stealth skill.
		_OwnerEntity._OnCharacterIn.AddListener(this.OnCharacterAssigned);
		_OwnerEntity._OnCharacterOut.AddListener(this.OnCharacterAssigned);

		UpdateSkillCheck();

	}

	public override void InitWithChangingAction(CampEntityChangingAction changingAction)
	{
		base.InitWithChangingAction(changingAction);

		// Every member of the container gets this listener, and OnActionChanged filters for this
		// instance.
		changingAction._OnActionChanged.AddListener(this.OnActionChanged);
	}

	/// <summary>
	/// Executes this instance.
	/// </summary>
	/// <param name="actors">List of CharacterEntity used to execute the effects of this action.</param>
	public override IEnumerator Execute(List<CharacterEntity> actors)
	{
		TPSingleton<EffectsLog>.Get().FlushDynamicLog();

		if(_ActionSfxSource != null)
		{
			_ActionSfxSource.Play();
		}

		CActionEffect.ApplyEffectsList(actors, _EffectsListId);

		// The check is built in Start and rebuilt when assignments change. A failed check leads to
		// a battle.
		if(!_stealthSkillCheck.SkillCheck(null))
		{
			List<string> battleIds = new List<string>();

			// Battle ids are chosen by the current day number.
			if(_battleIDs.FindValue(ref battleIds, TPSingleton<DayManager>.Get()._DayNumber, TPHelpers.E_GenericComparison.Error, CydaRex.E_Bounds.Error))
			{
				// TrimEnd with an empty array strips trailing white space from the picked id.
				TPSingleton<BattleLauncher>.Get().SetBattle(TPHelpers.RandomElement(battleIds).TrimEnd(new char[0]), actors, true);

				if(TPSingleton<BattleLauncher>.Get()._BattleWaiting)
				{
					TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_FightAfterExploration(_OwnerEntity));
				}
			}
		}

		yield return StartCoroutine(TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog(false));

		// The battle launches only after the log has been shown.
		if(TPSingleton<BattleLauncher>.Get()._BattleWaiting)
		{
			yield return TPSingleton<BattleLauncher>.Get().TryLaunchBattle();
		}

		if(NbUses > 0)// => there remain uses
		{
			NbUses--;

			if(NbUses == 0) // => has been used as much as possible => kill it
			{
				yield return StartCoroutine(Kill());
			}
		}
	}

	void OnActionChanged(CampEntityAction newAction)
	{
		if(newAction == this)
		{
			// The stealth flag follows the selected variant and is only set when this one becomes
			// current.
			TPSingleton<GameFlags>.Get().GetFlag("CAMP_ENTITY_Exploration_StealthMode").value = FlagValue;
			UpdateSkillCheck();
		}
	}


	public float _BaseFightChanceToHappen
	{
		get
		{
			float val = _battleProbability;
			GameFlag camoCapesFlag = TPSingleton<GameFlags>.Get().GetFlag("CAMP_ENTITY_Exploration_CamoCapes");
			if(camoCapesFlag != null && camoCapesFlag.value)
			{
				val -= (val * (__EXPLO_UPGRADE_CHANCE_REDUC / 100f));
			}

			return val;
		}
	}

	public float _SkillCheckChanceSucces
	{
		get
		{
			return _stealthSkillCheck.GetSuccessOdds(null);
		}
	}

	public override string _EstimatedResultCustomText
	{
		get
		{
			UpdateSkillCheck();
			// Shows the chance of failing the check. Success odds of 70 give "30".
			return (100 - _SkillCheckChanceSucces).ToString();
		}
	}

	public void UpdateSkillCheck()
	{
		// Rebuilt each time so the base chance reflects the current camo capes flag.
		_stealthSkillCheck = new DataSkillCheck("Stealth", _BaseFightChanceToHappen);

		float charactersSkillSum = 0;
		// Prendre le skill amélioré du gars si il est assigné dans Exploration
		foreach(CharacterEntity characterEntitySkill in _OwnerEntity._AssignedCharacters)
		{
			charactersSkillSum += characterEntitySkill.GetSkillModifiedValue("Stealth", false, true);
		}

		// Faire la moyenne des skills de tous les perso assignés à la mission d'exploration
		charactersSkillSum = charactersSkillSum / _OwnerEntity._AssignedCharacters.Count;
		// The average stealth of the assigned characters replaces the check's skill value. Skills
		// of 4 and 8 give 6.
		_stealthSkillCheck.OverrideSkillValue = charactersSkillSum;
	}


	[ContextMenu("Simulate Exploration")]
	void SimulateExploDebug()
	{
		TPSingleton<Logic>.Get().StartCoroutine(Execute(_OwnerEntity._AssignedCharacters));

	}

	/// <summary>
	/// Called whenever a character is assigned to the owner entity.
	/// </summary>
	/// <param name="slot">Slot.</param>
	public void OnCharacterAssigned(CampEntitySlot slot = null)
	{
		UpdateSkillCheck();
	}
}
