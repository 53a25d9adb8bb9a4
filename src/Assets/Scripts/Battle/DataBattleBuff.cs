/*
 * Holds a named battle buff or debuff as a map from stat to integer offset, plus a debuff flag and
 * a stack cap. Builder methods return the instance for chaining, and AddStatOffset creates the map
 * on first use, so a null map means no stats. Add folds another buff into this one and the *
 * operator makes a scaled copy, so the two together can combine several sources. The tooltip
 * methods turn nonzero offsets into text in dictionary order: one as a coloured line or list, the
 * other as bold trait lines.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdeVo.Battle
{
	[System.Serializable]
	public class DataBattleBuff
	{
		/// <summary>
		/// Null until a stat is added; every reader treats null as having no offsets.
		/// </summary>
		protected Dictionary<E_BuffEffectStat, int> _statsOffsets;
		
		
		
		public string _ID { get; protected set; }
		
		public bool _IsDebuff { get; protected set; }
		
		public int _MaxStack { get; protected set; }
		
		
		
		/// <summary>
		/// Starts as a buff, not a debuff, with a stack cap of 1.
		/// </summary>
		public DataBattleBuff(string id)
		{
			_ID = id;
			
			_IsDebuff = false;
			
			_MaxStack = 1;
		}
		
		/// <summary>
		/// Sets rather than adds, so a second call for the same stat replaces the offset.
		/// </summary>
		public DataBattleBuff AddStatOffset(E_BuffEffectStat stat, int offset)
		{
			if (_statsOffsets == null)
			{
				_statsOffsets = new Dictionary<E_BuffEffectStat, int>();
			}
			
			_statsOffsets[stat] = offset;
			
			return this;
		}
		
		public DataBattleBuff SetIsDebuff()
		{
			_IsDebuff = true;
			
			return this;
		}
		
		/// <summary>
		/// Negative values are clamped to 0.
		/// </summary>
		public DataBattleBuff SetMaxStack(int maxStack)
		{
			_MaxStack = Mathf.Max(0, maxStack);
			
			return this;
		}
		
		public int GetOffsetForStat(E_BuffEffectStat stat)
		{
			int offset = 0;
			
			if (_statsOffsets != null)
			{
				_statsOffsets.TryGetValue(stat, out offset);
			}
			
			return offset;
		}
		
		/// <summary>
		/// Returns a fresh list that includes stats whose offset is 0.
		/// </summary>
		public List<E_BuffEffectStat> GetAffectedStats()
		{
			return _statsOffsets == null ? new List<E_BuffEffectStat>() : new List<E_BuffEffectStat>(_statsOffsets.Keys);
		}
		
		/// <summary>
		/// Joins nonzero offsets with a comma and space, or with line breaks and bullets when
		/// displayInColumn is set. When useColor is set it colours the result by the debuff flag.
		/// Returns null when no offset map exists.
		/// </summary>
		public string GetTooltipText(bool useColor = true, bool displayInColumn = false)
		{
			string text = null;
			
			if (_statsOffsets != null)
			{
				Dictionary<E_BuffEffectStat, int>.Enumerator enumerator = _statsOffsets.GetEnumerator();
				
				// The first entry is handled apart so that it gets no leading separator.
				if (enumerator.MoveNext())
				{
					if (enumerator.Current.Value != 0)
					{
						text = (displayInColumn ? "• " : string.Empty) + FormatBuffEffectStat(enumerator.Current.Key, enumerator.Current.Value);
					}
					
					while (enumerator.MoveNext())
					{
						if (enumerator.Current.Value != 0)
						{
							text += string.Format("{0}{1}", displayInColumn ? "\n• " : ", ", FormatBuffEffectStat(enumerator.Current.Key, enumerator.Current.Value));
						}
					}
				}
				
				if (useColor)
				{
					return TPHelpers.NguiFormattedColoredStringDisplay(text, DataLookupBattle.GetBuffColor(_IsDebuff));
				}
			}
			
			return text;
		}
		
		/// <summary>
		/// Returns an empty string rather than null when there is nothing to show; each nonzero
		/// offset becomes its own line prefixed with bullet.
		/// </summary>
		public string GetTooltipTextForTrait(string bullet = "")
		{
			string text = string.Empty;
			
			if (_statsOffsets != null)
			{
				Dictionary<E_BuffEffectStat, int>.Enumerator enumerator = _statsOffsets.GetEnumerator();
				
				if (enumerator.MoveNext())
				{
					if (enumerator.Current.Value != 0)
					{
						text = bullet + FormatBuffEffectStatForTrait(enumerator.Current.Key, enumerator.Current.Value);
					}
					
					while (enumerator.MoveNext())
					{
						if (enumerator.Current.Value != 0)
						{
							text += "\n" + bullet + FormatBuffEffectStatForTrait(enumerator.Current.Key, enumerator.Current.Value);
						}
					}
				}
			}
			
			return text;
		}
		
		/// <summary>
		/// Changes this buff in place. It stays a debuff only if both buffs are debuffs, and
		/// offsets are summed per stat: {Hit 5} plus {Hit -2, Crit 3} gives {Hit 3, Crit 3}. ID and
		/// stack cap are kept.
		/// </summary>
		public DataBattleBuff Add(DataBattleBuff buff)
		{
			_IsDebuff = _IsDebuff && buff._IsDebuff;
			
			if (buff._statsOffsets != null)
			{
				if (_statsOffsets == null)
				{
					_statsOffsets = new Dictionary<E_BuffEffectStat, int>();
				}
				
				foreach (KeyValuePair<E_BuffEffectStat, int> kvp in buff._statsOffsets)
				{
					if (_statsOffsets.ContainsKey(kvp.Key))
					{
						_statsOffsets[kvp.Key] += kvp.Value;
					}
					else
					{
						_statsOffsets[kvp.Key] = kvp.Value;
					}
				}
			}
			
			return this;
		}
		
		/// <summary>
		/// Returns a new buff with a null ID and a stack cap of 1, leaving the source untouched. A
		/// factor of 0 gives a plain buff with no offsets, and a negative factor flips the debuff
		/// flag. Offsets go through Mathf.RoundToInt, so -0.5 times Hit 5 gives -2 because halves
		/// round to even.
		/// </summary>
		public static DataBattleBuff operator *(float factor, DataBattleBuff buff)
		{
			DataBattleBuff result = new DataBattleBuff(null);
			
			if (factor == 0)
			{
				result._IsDebuff = false;
			}
			else
			{
				if (factor < 0)
				{
					result._IsDebuff = !buff._IsDebuff;
				}
				else
				{
					result._IsDebuff = buff._IsDebuff;
				}
				
				if (buff._statsOffsets != null)
				{
					result._statsOffsets = new Dictionary<E_BuffEffectStat, int>();
					
					foreach (E_BuffEffectStat stat in buff._statsOffsets.Keys)
					{
						result._statsOffsets[stat] = Mathf.RoundToInt(buff._statsOffsets[stat] * factor);
					}
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Name, sign and value, with a percent sign added for Hit, Crit and the three resist
		/// stats.
		/// </summary>
		protected string FormatBuffEffectStat(E_BuffEffectStat stat, int value)
		{
			string text = string.Format("{0} {1}{2}", DataLookupBattle.GetBuffEffectStatName(stat), TPHelpers.GetFloatSignString(value), value);
			
			switch (stat)
			{
				case E_BuffEffectStat.Hit : case E_BuffEffectStat.Crit : case E_BuffEffectStat.HitResist : case E_BuffEffectStat.CritResist : case E_BuffEffectStat.EffectsResist :
					return text + "%";
				default :
					return text;
			}
		}
		
		/// <summary>
		/// Splits off the same percent stats as FormatBuffEffectStat, passing that choice as the
		/// last flag to TPHelpers.NguiFormattedSignedAndColoredIntDisplay, and wraps the value in
		/// bold markup.
		/// </summary>
		protected string FormatBuffEffectStatForTrait(E_BuffEffectStat stat, int value)
		{
			switch (stat)
			{
				case E_BuffEffectStat.Hit : case E_BuffEffectStat.Crit : case E_BuffEffectStat.HitResist : case E_BuffEffectStat.CritResist : case E_BuffEffectStat.EffectsResist :
					return string.Format("{0} [b]{1}[/b]", DataLookupBattle.GetBuffEffectStatName(stat), TPHelpers.NguiFormattedSignedAndColoredIntDisplay(value, false, false, true));
				default :
					return string.Format("{0} [b]{1}[/b]", DataLookupBattle.GetBuffEffectStatName(stat), TPHelpers.NguiFormattedSignedAndColoredIntDisplay(value, false, false, false));
			}
		}
	}
}
