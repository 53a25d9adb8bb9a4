/*
 * Maps float keys to values of type V through a list of threshold entries of type T, and answers
 * lookups by binary search over that list. FindIndex settles the comparison and bounds policy,
 * falling back to the serialized defaults, then dispatches to one of three recursive searches.
 * FindValue and GetValue wrap it to return the matched entry's Value. Every search assumes _table
 * is sorted ascending by Threshold, which the Sort context-menu command establishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static TPHelpers;

namespace CydaRex
{
	/// <summary>
	/// Points the way, thus is called table.
	/// Is an array of 'thresholds'.
	/// Each threshold has a key and a generic data
	/// This is meant to be a simple, easily readable table.
	/// In addition, this table implements functions for custom threshold lookup.
	/// 
	/// Example:
	/// - Each interval has a generic Data, say a damage color.
	/// - You want to compute this data at runtime, given a key, say a IAndroid age. It will spit back the closest color.
	/// - This function is perfect for this.
	/// </summary>

	public class DataFloatToGenericTable<T, V> : ScriptableObject
		where T : DataFloatToGeneric<V>
	{
		
		[Tooltip("if Clamped, clamp out of bounds keys in getters to the nearest bound\n" +
			"if Strict, getters with out of bounds key will fail")]
		[SerializeField]
		protected E_Bounds _bounds;

		[SerializeField]
		protected List<T> _table;

		[Tooltip("find functions will work with the nearest threshold where \"Threshold [_comparisonType] Key\"")]
		[SerializeField]
		protected TPHelpers.E_GenericComparison _comparisonType = TPHelpers.E_GenericComparison.MoreEqual;


		// ================================
		// _table wrappers
		// ================================
		
		public T this[int index] { get { return _table[index]; } }

		/// <summary>
		/// On a hit writes the entry's Value into result and returns true; on a miss returns false
		/// and leaves result as the caller passed it.
		/// </summary>
		public bool FindValue(ref V result, float key, TPHelpers.E_GenericComparison comparisonType = E_GenericComparison.Error, E_Bounds bounds = CydaRex.E_Bounds.Error)
		{

			int finalIndex = FindIndex(key, comparisonType, bounds);

			if (finalIndex >= 0)
			{
				result = _table[finalIndex].Value;

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Always uses the serialized comparison and bounds settings; a miss returns
		/// TPHelpers.GetDefault(typeof(V)) rather than signalling failure.
		/// </summary>
		public V GetValue(float key)
		{
			int finalIndex = FindIndex(key, E_GenericComparison.Error, E_Bounds.Error);

			if (finalIndex >= 0)
			{
				return _table[finalIndex].Value;
			}
			else
			{
				return (V)TPHelpers.GetDefault(typeof(V));
			}
		}

		public int FindIndex(float key, TPHelpers.E_GenericComparison comparisonType = E_GenericComparison.Error, E_Bounds bounds = CydaRex.E_Bounds.Error)
		{
            // Error serves as the "not given" marker for both arguments and is replaced by _bounds
            // and _comparisonType.
            if (bounds == E_Bounds.Error)
            {
                bounds = _bounds;
            }
            if (comparisonType == E_GenericComparison.Error)
			{
				comparisonType = _comparisonType;
			}

			if (_table != null && _table.Count > 0)
			{
				// Under Strict a key outside the first and last thresholds gives -1; with
				// thresholds 0..20, a key of 25 fails here.
				if (bounds != E_Bounds.Strict ||
					(key >= this[0].Threshold && key <= this[_table.Count - 1].Threshold))
				{
					if (bounds == E_Bounds.Clamped)
					{
						// Clamped pulls an out-of-range key to the nearest end, so with thresholds
						// 0..20 a key of 25 is searched as 20.
						key = Mathf.Clamp(key, this[0].Threshold, this[_table.Count - 1].Threshold);
					}

					// A comparison value not listed below, such as an unresolved Error, falls
					// through to -1.
					switch (comparisonType)
					{
						case TPHelpers.E_GenericComparison.Equal:
							return FindIndex_Equal(key, 0, _table.Count);
	
						case TPHelpers.E_GenericComparison.Less:
						case TPHelpers.E_GenericComparison.LessEqual:
							return FindIndex_Less(key, comparisonType, 0, _table.Count);

						case TPHelpers.E_GenericComparison.MoreEqual:
						case TPHelpers.E_GenericComparison.More:
							return FindIndex_More(key, comparisonType, 0, _table.Count);
					}
				}
			}


			return -1;
		}

		public int Count
		{
			get
			{
				return _table.Count;
			}
		}

		public Vector2 GetKeyBounds()
		{
			if (_table.Count > 0)
			{
				return new Vector2(this[0].Threshold, this[_table.Count - 1].Threshold);
			}
            else
            {
                return Vector2.zero;
            }

		}

		/// <summary>
		/// Exact float equality with the first entry's threshold, and IsLast does the same with the
		/// last one; both need a non-empty table.
		/// </summary>
		public bool IsFirst(float key)
		{
			return (this[0].Threshold == key);
		}
		public bool IsLast(float key)
		{
			return (this[Count - 1].Threshold == key);
		}
		// ================================
		// Search Algos
		// ================================

		protected int FindIndex_Less(float key, TPHelpers.E_GenericComparison comparisonType, int startIndex, int count)
		{
			// Settles on the entry at or just below key: the middle entry is dropped when above
			// key and kept when below. With thresholds [0,10,20] and key 15, middle 10 < 15 keeps
			// [10,20]; middle 20 > 15 leaves [10], returned if TPHelpers.GenericComparison accepts
			// it.
			if (count > 1)
			{
				if (_table[startIndex + (count / 2)].Threshold > key)
				{
					return FindIndex_Less(key, comparisonType, startIndex, (count / 2));
				}
				else if (_table[startIndex + (count / 2)].Threshold < key)
				{
					return FindIndex_Less(key, comparisonType, startIndex + (count / 2), count - (count / 2));
				}
				else
				{
					// On an exact hit the middle entry is tested alone; if the comparison rejects
					// it, the index just before it is returned without a further check.
					int res = FindIndex_Less(key, comparisonType, startIndex + (count / 2), 1);

					if (res < 0)
					{
						res = startIndex + (count / 2) - 1;
					}

					return res;
				}
			}
			else if (count == 1)
			{
				if (TPHelpers.GenericComparison(_table[startIndex].Threshold, key, comparisonType))
				{
					return startIndex;
				}
			}


			return -1;
		}

		protected int FindIndex_More(float key, TPHelpers.E_GenericComparison comparisonType, int startIndex, int count)
		{
			if (count > 1)
			{
				// Mirror of FindIndex_Less using the lower middle, count/2 - 1, so it settles on
				// the entry at or just above key. With [0,10,20] and key 15, 0 < 15 leaves
				// [10,20]; 10 < 15 leaves [20], returned if the comparison accepts it.
				if (_table[startIndex + (count / 2) - 1].Threshold > key)
				{
					return FindIndex_More(key, comparisonType, startIndex, (count / 2));
				}
				else if (_table[startIndex + (count / 2) - 1].Threshold < key)
				{
					return FindIndex_More(key, comparisonType, startIndex + (count / 2), (count - (count / 2)));
				}
				else
				{
					// On an exact hit on the lower middle, a rejected comparison returns the
					// following index unchecked.
					int res = FindIndex_More(key, comparisonType, startIndex + (count / 2) - 1, 1);

					if (res < 0)
					{
						res = startIndex + (count / 2);
					}

					return res;
				}
			}
			else if (count == 1)
			{
				if (TPHelpers.GenericComparison(_table[startIndex].Threshold, key, comparisonType))
				{
					return startIndex;
				}
			}


			return -1;
		}
		protected int FindIndex_Equal(float key, int startIndex, int count)
		{
			// Plain exact-match binary search using float ==; with [0,10,20,30] and key 30, middle
			// 20 < 30 narrows to index 3, which matches.
			if (count > 0)
			{
				if (key == _table[startIndex + (count / 2)].Threshold)
				{
					return (startIndex + (count / 2));
				}
				else if (count > 1)
				{
					if (key < _table[startIndex + (count / 2)].Threshold)
					{
						return FindIndex_Equal(key, startIndex, count / 2);
					}
					else if (key > _table[startIndex + (count / 2)].Threshold)
					{
						return FindIndex_Equal(key, startIndex + (count / 2) + 1, count - (count / 2) - 1);
					}
				}
			}
			
			return -1;
		}

		#region TABLE SETUP TOOLS
		[ContextMenu("Sort")]
		public void Sort()
		{
	        // Orders entries ascending by Threshold, the order that every search relies on.
	        _table.Sort((T x, T y) =>
	        {
	            return (x.Threshold.CompareTo(y.Threshold));
	        });
		}

		#endregion
	}



	
}
