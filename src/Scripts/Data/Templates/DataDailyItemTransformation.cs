using UnityEngine;

[System.Serializable]
public class DataDailyItemTransformation
{
	public readonly string _ItemId; //The item we're looking to "convert"
	public readonly string _TransformedItemId; //The result item id we obtain (new id)
	public readonly Vector2 _PercentageRange; //How converted the item is - e.g: a cat has 42% chance of transforming up to 78% in a tuna
	/// <summary>
	/// Returns a new random value on each read, so read it once if the same percentage is needed
	/// twice.
	/// </summary>
	public float _Percentage { get { return Random.Range(_PercentageRange.x, _PercentageRange.y); } } //Get transform percentage


	public DataDailyItemTransformation(string itemId, string transformedItemId, Vector2 percentageRange)
	{
		_ItemId = itemId;
		_TransformedItemId = transformedItemId;
		_PercentageRange = percentageRange;

		if (_PercentageRange.y > _PercentageRange.x) //Switch values so that x always holds the greater value
		{
			float temp = _PercentageRange.x;
			_PercentageRange.x = _PercentageRange.y;
			_PercentageRange.y = temp;
		}

		// Clamping after the swap keeps x >= y. For example, (0.2, 1.5) becomes (1.5, 0.2), then
		// (1, 0.2).
		_PercentageRange.x = Mathf.Clamp01(_PercentageRange.x); //Keep values between 0 and 1
		_PercentageRange.y = Mathf.Clamp01(_PercentageRange.y); //
	}

}
