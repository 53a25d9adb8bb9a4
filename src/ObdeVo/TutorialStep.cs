using UnityEngine;
using System.Collections.Generic;

namespace ObdeVo
{
	/// <summary>
	/// Enters when its in-condition turns true and applies its in-flags. It exits according to its
	/// out-condition and applies its out-flags.
	/// </summary>
	public class TutorialStep
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="condition">Step activation condition</param>
		public TutorialStep(DataCondition condition)
		{
			_inCondition = condition;
		}

		/// <summary>
		/// Step exit condition
		/// </summary>
		/// <param name="outCondition">Exit condition</param>
		public TutorialStep SetOutCondition(DataCondition outCondition)
		{
			_outCondition = outCondition;

			return this;
		}

		/// <summary>
		/// Flag to change on step enter
		/// </summary>
		/// <param name="flagID">Flag ID</param>
		/// <param name="value">Value</param>
		public TutorialStep AddInFlagChange(string flagID, bool value = true)
		{
			if (flagID != null)
			{
				// Keyed by flag, so a repeated id overwrites the earlier value. Null ids are
				// ignored.
				_inFlagChanges[flagID] = value;
			}

			return this;
		}

		/// <summary>
		/// Flag to change on step exit
		/// </summary>
		/// <param name="flagID">Flag ID</param>
		/// <param name="value">Value</param>
		public TutorialStep AddOutFlagChange(string flagID, bool value = true)
		{
			if (flagID != null)
			{
				_outFlagChanges[flagID] = value;
			}

			return this;
		}

		/// <summary>
		/// Init the step
		/// </summary>
		public void Init()
		{
			if (_inCondition != null)
			{
				// Dynamic so Changed is raised. Init only marks the step inside. It neither writes
				// in-flags nor checks the out-condition.
				_inCondition.EventsType = E_DataConditionEventsType.Dynamic;
				_inCondition.Changed += OnConditionChanged;

				// IN = true, OUT can be true
				if (_inCondition.IsConditionMet())
				{
					_inside = true;
				}
			}
			if (_outCondition != null)
			{
				_outCondition.EventsType = E_DataConditionEventsType.Dynamic;
				_outCondition.Changed += OnConditionChanged;
			}
		}

		/// <summary>
		/// Step enter
		/// </summary>
		public void StepInside()
		{
			// Set before the flag writes, so any Changed raised during them takes the exit branch,
			// not the enter branch.
			_inside = true;

			// Change flags
			foreach (KeyValuePair<string, bool> pair in _inFlagChanges)
			{
				GameFlag gameFlag = TPSingleton<GameFlags>.Get(false).GetFlag(pair.Key);
				if (gameFlag != null)
				{
					gameFlag.value = pair.Value;
				}
			}
		}

		/// <summary>
		/// Step exit
		/// </summary>
		public void StepOutside()
		{
			// Change flags
			foreach (KeyValuePair<string, bool> pair in _outFlagChanges)
			{
				GameFlag gameFlag = TPSingleton<GameFlags>.Get(false).GetFlag(pair.Key);
				if (gameFlag != null)
				{
					gameFlag.value = pair.Value;
				}
			}

			// Cleared only after the out-flags are written, so changes raised during those writes
			// still see the step as inside.
			_inside = false;
		}

		/// <summary>
		/// Data destruction
		/// </summary>
		public void OnDestroy()
		{
			if (_inCondition != null)
			{
				_inCondition.Changed -= OnConditionChanged;
			}
			if (_outCondition != null)
			{
				_outCondition.Changed -= OnConditionChanged;
			}
		}

		#region Condition
		/// <summary>
		/// On condition changed
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="value">Value</param>
		protected void OnConditionChanged(DataCondition sender, bool value)
		{
			// Step enter
			if (!_inside && sender == _inCondition && value)
			{
				// Entry happens only when the in-condition turns true while the step is outside.
				// An out-condition that already holds exits at once.
				StepInside();

				// Instant change
				if (_outCondition != null && _outCondition.IsConditionMet())
				{
					StepOutside();
				}
			}
			// Step exit
			else if (_inside)
			{
				// Out condition is changed
				if ((_outCondition == null && !value) || (sender == _outCondition && value))
				{
					// Without an out-condition, only the in-condition is subscribed, so it turning
					// false exits. With one, only the out-condition turning true exits, and a
					// falling in-condition is ignored.
					StepOutside();
				}
			}
		}
		#endregion

		#region Protected members
		protected DataCondition _inCondition;
		protected DataCondition _outCondition;
		protected bool _inside;

		protected Dictionary<string, bool> _inFlagChanges = new Dictionary<string, bool>();
		protected Dictionary<string, bool> _outFlagChanges = new Dictionary<string, bool>();
		#endregion
	}
}
