/*
 * Maps string ids to shared DataUsableItemEffectList records in a dictionary built once when the
 * class initializes, and GetEffectsList looks a record up by its id. In every entry shown, both
 * effect lists are empty, both event names are empty and both conditions are "1,1,1,1,1", so the
 * entries differ only in Id and Signal.
 */
using System.Collections.Generic;
/// <summary>
/// Statische Klasse
///     Stellt alle Item-Effects, die von Dialogen aktiviert werden könnnen, zur Verfügung.
///     Liefert die referenzierten Items anhand ihrer IDs zurück.
/// </summary>
public static partial class DataDialoguesEffects
{
	/// <summary>
	/// Each key equals the Id stored in its record. Ids are not contiguous: "003" has no entry, so
	/// a lookup for it yields null. Entry "000" carries an empty Signal. The field is readonly, but
	/// the dictionary and its records stay mutable, and every caller receives the same instances.
	/// </summary>
	private static readonly Dictionary<string, DataUsableItemEffectList> _effectsLists = new Dictionary<string, DataUsableItemEffectList>()
	{
        // ITEM EFFECT - (DialogueLogic, DialogueActionItemEffectSendSignal, DialogueActionItemEffectStopSignal)
        { "000", new DataUsableItemEffectList() { Id = "000", EffectsOnActivate = new List<DataUsableItemEffectType>(){  }, EffectsOnDeactivate = new List<DataUsableItemEffectType>(){  }, EventOnActivate = "", EventOnActivateCondition = "1,1,1,1,1", EventOnDeactivate = "", EventOnDeactivateCondition = "1,1,1,1,1", Signal = "" } },
        { "001", new DataUsableItemEffectList() { Id = "001", EffectsOnActivate = new List<DataUsableItemEffectType>(){  }, EffectsOnDeactivate = new List<DataUsableItemEffectType>(){  }, EventOnActivate = "", EventOnActivateCondition = "1,1,1,1,1", EventOnDeactivate = "", EventOnDeactivateCondition = "1,1,1,1,1", Signal = "3303" } },  // Kleines Gittertor
        { "002", new DataUsableItemEffectList() { Id = "002", EffectsOnActivate = new List<DataUsableItemEffectType>(){  }, EffectsOnDeactivate = new List<DataUsableItemEffectType>(){  }, EventOnActivate = "", EventOnActivateCondition = "1,1,1,1,1", EventOnDeactivate = "", EventOnDeactivateCondition = "1,1,1,1,1", Signal = "1123" } },  // Perkins 1
        { "004", new DataUsableItemEffectList() { Id = "004", EffectsOnActivate = new List<DataUsableItemEffectType>(){  }, EffectsOnDeactivate = new List<DataUsableItemEffectType>(){  }, EventOnActivate = "", EventOnActivateCondition = "1,1,1,1,1", EventOnDeactivate = "", EventOnDeactivateCondition = "1,1,1,1,1", Signal = "2001" } },  // Weserdom
        { "005", new DataUsableItemEffectList() { Id = "005", EffectsOnActivate = new List<DataUsableItemEffectType>(){  }, EffectsOnDeactivate = new List<DataUsableItemEffectType>(){  }, EventOnActivate = "", EventOnActivateCondition = "1,1,1,1,1", EventOnDeactivate = "", EventOnDeactivateCondition = "1,1,1,1,1", Signal = "4102" } },  // Steuerpult Schleusexx
        { "006", new DataUsableItemEffectList() { Id = "006", EffectsOnActivate = new List<DataUsableItemEffectType>(){  }, EffectsOnDeactivate = new List<DataUsableItemEffectType>(){  }, EventOnActivate = "", EventOnActivateCondition = "1,1,1,1,1", EventOnDeactivate = "", EventOnDeactivateCondition = "1,1,1,1,1", Signal = "5050" } },  // Kirchen
        { "007", new DataUsableItemEffectList() { Id = "007", EffectsOnActivate = new List<DataUsableItemEffectType>(){  }, EffectsOnDeactivate = new List<DataUsableItemEffectType>(){  }, EventOnActivate = "", EventOnActivateCondition = "1,1,1,1,1", EventOnDeactivate = "", EventOnDeactivateCondition = "1,1,1,1,1", Signal = "1264" } },  // Perkins 2
        { "008", new DataUsableItemEffectList() { Id = "008", EffectsOnActivate = new List<DataUsableItemEffectType>(){  }, EffectsOnDeactivate = new List<DataUsableItemEffectType>(){  }, EventOnActivate = "", EventOnActivateCondition = "1,1,1,1,1", EventOnDeactivate = "", EventOnDeactivateCondition = "1,1,1,1,1", Signal = "6002" } },  // Weltuntergangsberg
        { "009", new DataUsableItemEffectList() { Id = "009", EffectsOnActivate = new List<DataUsableItemEffectType>(){  }, EffectsOnDeactivate = new List<DataUsableItemEffectType>(){  }, EventOnActivate = "", EventOnActivateCondition = "1,1,1,1,1", EventOnDeactivate = "", EventOnDeactivateCondition = "1,1,1,1,1", Signal = "6041" } },  // Wurmlöcher
    };

    /// <summary>
    /// Returns the stored instance itself, not a copy, so a caller that edits it changes what later
    /// lookups return. Example: "004" gives the record whose Signal is "2001".
    /// </summary>
    public static DataUsableItemEffectList GetEffectsList(string listId) {
        DataUsableItemEffectList eL;
        // TryGetValue makes a single lookup. An unknown id, such as "003" or "04", returns null
        // instead of throwing. A null listId makes the dictionary throw ArgumentNullException.
        if(!_effectsLists.TryGetValue(listId, out eL)) {
            return null;
        }
        // Reached only when the key exists, so eL holds the stored record here.
        return eL;
    }
}
