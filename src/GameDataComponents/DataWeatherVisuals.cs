using UnityEngine;

/// <summary>
/// Data holder for representing what to display for a particular weather
/// </summary>
[CreateAssetMenu(fileName = "New WeatherVisuals", menuName = "ObdeVoGames/Weather Visuals")]
public class DataWeatherVisuals : ScriptableObject
{
	[SerializeField]
	private AudioClip	_ambientLoop;
	public AudioClip	_AmbientLoop { get { return (_ambientLoop); } }



	/// <summary>
	/// Default length 3 matches dayTime 0 to 2; the inspector may resize it, and the getter below
	/// bounds-checks against the actual length.
	/// </summary>
	[SerializeField]
	private Sprite[]	_dayTimeSkies = new Sprite[3];
	/// <summary>
	/// Sky to display according to daytime
	/// </summary>
	/// <param name="dayTime">daytime 0(morning) to 2(night)</param>
	public Sprite	GetSkyForDayTime(int dayTime)
	{
		// Unassigned array or out-of-range dayTime yields null instead of throwing, so callers
		// must handle a missing sky.
		if (_dayTimeSkies == null || dayTime < 0 || dayTime >= _dayTimeSkies.Length)
			return (null);
		return (_dayTimeSkies[dayTime]);
	}




	[SerializeField]
	private Texture2D[]	_dayTimeLUTs = new Texture2D[3];
	/// <summary>
	/// LUT of postprocess to display according to daytime
	/// </summary>
	/// <param name="dayTime">daytime 0(morning) to 2(night)</param>
	public Texture2D	GetLutForDayTime(int dayTime)
	{
		// Same null-on-miss rule as the sky getter.
		if (_dayTimeLUTs == null || dayTime < 0 || dayTime >= _dayTimeLUTs.Length)
			return (null);
		return (_dayTimeLUTs[dayTime]);
	}
}
