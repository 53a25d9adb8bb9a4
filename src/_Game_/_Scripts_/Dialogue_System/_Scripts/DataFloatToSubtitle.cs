/*
 * Table entries and an asset type that map float thresholds to Subtitle records. Each Subtitle
 * carries a serialized localization key and end time, which read-only properties expose.
 */
using UnityEngine;

namespace CydaRex
{
	[System.Serializable]
	public class DataFloatToSubtitle : DataFloatToGeneric<Subtitle>
	{

	}

	[CreateAssetMenu(fileName = "NewDataFloatToSubtitleTable", menuName = "TP Lib/New/Float To Subtitle Table", order = 200)]
	public class DataFloatToSubtitleTable : DataFloatToGenericTable<DataFloatToSubtitle, Subtitle>
	{

	}

	[System.Serializable]
	public class Subtitle
	{
		[SerializeField]
		protected string _localizationKey;

		[SerializeField]
		protected float _endTime = - 1.0f;


		public string _LocalizationKey { get { return _localizationKey; } }
	    public float _EndTime
	    {
	        get
	        {
	            return _endTime;
	        }
	    }
	}
}
