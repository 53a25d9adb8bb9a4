/*
 * Adds humidity to a fixed garden parcel through the garden popup and returns the popup's result.
 * The amount is drawn at random between the bounds of the base range.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_HumidifyParcel : DataUsableItemEffect
{
	protected int _parcelNumber;

	public DataUIE_HumidifyParcel(Vector2 humidityRange, int parcelNumber) : base(humidityRange)
	{
		_parcelNumber = parcelNumber;
	}

	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// Bounds are reordered, so a range given max-first still works. The unmodified base range
		// is used.
		Vector2 modifiedHumidityRange = TPHelpers.EnsureVectorIsMinMax(_valueRange);
		return (TPSingleton<Logic>.Get().PopupsRef.GardenPopup.AddHumidityToParcel(_parcelNumber, Random.Range(modifiedHumidityRange.x, modifiedHumidityRange.y)));
	}
}
