/*
 * Tracks a fixed schedule of tributes, each a resource quantity due by a given day, and drives the
 * HUD that shows the current one. _counter indexes the schedule, and -1 means no tribute has
 * started, which hides the container. Load restores the index without touching the HUD; Init then
 * pushes it through the _Counter setter to refresh the display. NextTribute advances the index and
 * reports an analytics event. The resource id is looked up first as an item and then as a water
 * type, and it is shown in the matching display.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TributeManager
{
	/// <summary>
	/// One scheduled demand: quantity of ressource due by dayNumber.
	/// </summary>
	protected class Tribute
	{
		public Tribute(int dayNumber, string ressource, int quantity)
		{
			this.ressource = ressource;
			this.quantity = quantity;
			this.dayNumber = dayNumber;
		}
		public int dayNumber,quantity;
		public string ressource;
	}

	#region Refs
	[SerializeField, Header("Refs")]
	protected GameObject _tributeHudContainer;
	[SerializeField]
	protected UILabel _tributeDaysLeftLbl;
	[SerializeField]
	protected TweenScale _tributeDaysLeftTween;
	[SerializeField]
	protected ItemQuantityDisplay _tributeItemDisplay;
	[SerializeField]
	protected WaterQuantityDisplay _tributeWaterDisplay;
	#endregion

	protected List<Tribute> _tributes;
	protected int _counter;

	#region Getter / Setter
	/// <summary>
	/// Every set shows the container only for a counter of 0 or more and refreshes both the day
	/// count and the wanted resource. The HUD refs must be assigned before any set.
	/// </summary>
	public int _Counter
	{
		get { return _counter; }
		protected set
		{
			_counter = value;
			_tributeHudContainer.SetActive(_counter >= 0);
			RefreshTimeRemaining();
			RefreshResourceWanted();
		}
	}

	/// <summary>
	/// Null for -1 or past the last entry, e.g. 26 once all 26 entries are used, and both refresh
	/// methods then return without changes.
	/// </summary>
	protected Tribute _currentTribute
	{
		get
		{
			if (_counter >= 0 && _counter < _tributes.Count)
			{
				return _tributes[_counter];
			}

			return null;
		}
	}
	#endregion

	public TributeManager()
	{
		_tributes = new List<Tribute>
		{
			new Tribute(7, "Wood", 10),
			new Tribute(14, E_WaterType.PotableWater.ToString(), 8),
			new Tribute(21, "Wood", 30),
			new Tribute(28, "Fresh Fruits", 30),
			new Tribute(35, "Wood", 40),
			new Tribute(42, "Raw Meat", 20),
			new Tribute(49, "Rope", 30),
			new Tribute(56, "Raw Fish", 20),
			new Tribute(63, "Stone", 20),
			new Tribute(70, "Rope", 40),
			new Tribute(77, "Iron", 20),
			new Tribute(84, "Dried Meal", 30),
			new Tribute(91, "Beer", 30),
			new Tribute(98, "Wood", 60),
			new Tribute(105, "Stone", 30),
			new Tribute(112, "Fresh Fruits", 60),
			new Tribute(119, "Raw Meat", 40),
			new Tribute(126, "Rope", 50),
			new Tribute(133, "Wood", 80),
			new Tribute(140, "Stone", 40),
			new Tribute(150, "Rope", 70),
			new Tribute(160, "Wood", 100),
			new Tribute(170, "Stone", 60),
			new Tribute(180, "Rope", 70),
			new Tribute(190, "Wood", 100),
			new Tribute(200, "Stone", 60),
		};

		// No tribute yet; the first NextTribute call moves to index 0.
		_counter = -1;
	}
	
	/// <summary>
	/// Writes the field directly, so the HUD stays as it is until Init runs.
	/// </summary>
	public void Load(int counter)
	{
		_counter = counter;
	}
	public void Init()
	{
		_Counter = _counter;
	}

	public void NextTribute()
	{
		_Counter++;

		// The event is sent only when Get(true) returns an instance, and its name carries the new
		// index, e.g. Tribute0Started for the first tribute.
		if (TPSingleton<UnityAnalyticsIntegration>.Get(true) != null)
		{
			TPSingleton<UnityAnalyticsIntegration>.Get(false).SendImportantEventOccuredEvent(string.Format("Tribute{0}Started", _Counter), false);
		}
	}

	public void RefreshResourceWanted()
	{
		if (_currentTribute == null)
		{
			return;
		}

		DataItem item = DataLookup.GetItem(_currentTribute.ressource);
		if (item != null)
		{
			if (_tributeWaterDisplay != null)
			{
				_tributeWaterDisplay.gameObject.SetActive(false);
			}

			if (_tributeItemDisplay != null)
			{
				_tributeItemDisplay.AssignedItemId = _currentTribute.ressource;
				// Both ends of the range are the same negative amount, e.g. -10 to -10 for 10
				// Wood.
				_tributeItemDisplay.ItemQuantityRange = new Vector2(-_currentTribute.quantity, -_currentTribute.quantity);
				_tributeItemDisplay.gameObject.SetActive(true);
			}
		}
		else
		{
			// Ids that are not items are tried as water types; this is how the PotableWater entry,
			// built from the enum name, gets shown.
			E_WaterType type = WaterSupplies.GetWaterTypeFromId(_currentTribute.ressource);

			if (type != E_WaterType.Error)
			{
				if (_tributeItemDisplay != null)
				{
					_tributeItemDisplay.gameObject.SetActive(false);
				}

				if (_tributeWaterDisplay != null)
				{
					_tributeWaterDisplay.WaterType = type;
					_tributeWaterDisplay.WaterQuantityRange = new Vector2(-_currentTribute.quantity, -_currentTribute.quantity);
					_tributeWaterDisplay.gameObject.SetActive(true);
				}
			}
			else
			{
				TPDebug.LogError(string.Format("TributeManager.RefreshResourceWanted() => Resource '{0}' doesn't exist! Aborting...", _currentTribute.ressource), TPSingleton<DayManager>.Get(false));
				if (_tributeItemDisplay != null)
				{
					_tributeItemDisplay.gameObject.SetActive(false);
				}

				if (_tributeWaterDisplay != null)
				{
					_tributeWaterDisplay.gameObject.SetActive(false);
				}
			}
		}
	}

	public void RefreshTimeRemaining()
	{
		if (_currentTribute == null)
		{
			return;
		}

		// Days left before the due day. Due on day 14 while on day 12 gives 2, which uses the
		// general label. A value of 1 or less, including an overdue one, enables the tween.
		int days = _currentTribute.dayNumber - TPSingleton<DayManager>.Get(false)._DayNumber;

		if (days > 1)
		{
			_tributeDaysLeftLbl.text = Localization.Format("Tribute_RemainingTime_General", days);
			_tributeDaysLeftTween.enabled = false;
		}
		else if (days == 1)
		{
			_tributeDaysLeftLbl.text = Localization.Get("Tribute_RemainingTime_Tomorrow");
			_tributeDaysLeftTween.enabled = true;
		}
		else
		{
			_tributeDaysLeftLbl.text = Localization.Get("Tribute_RemainingTime_Today");
			_tributeDaysLeftTween.enabled = true;
		}
	}

	void StartTribute()
	{
		_tributeHudContainer.SetActive(true);
	}
}
