/*
 * Describes an item by type, sprite name and localisation key. Its name, description, effects and
 * type text come from prefixed Localization lookups and are combined into a tooltip.
 */
using UnityEngine;

public class DataItem {

    public readonly E_ItemType _Type;
    public readonly string _SpriteName;

    protected readonly string _locId = "Item";
	
    public DataItem(string locId, E_ItemType type, string spriteName)
    {
        _locId = locId;
        _Type = type;
        _SpriteName = spriteName;
    }

	/// <summary>
	/// Falls back to the bare key when no Item_Name_ entry exists, whereas _Effects falls back to
	/// an empty string.
	/// </summary>
	public string _Name { get { return Localization.Exists("Item_Name_" + _locId)? Localization.Get("Item_Name_" + _locId) : Localization.Get(_locId); } }
	public string _Description { get { return Localization.Get("Item_Desc_" + _locId); } }
	public string _Effects { get { string effectLocId = "Item_Effects_" + _locId; return Localization.Exists(effectLocId)? Localization.Get(effectLocId) : string.Empty; } }
	public string _DisplayType { get { return Localization.Get("Item_Type_" + _Type.ToString()); } }

    /// <summary>
    /// A stock of -1 leaves out the stock part. For example, name Rope with stock 3 gives bold Rope
    /// followed by the Stock_Title text and 3 in parentheses, then the type in italics on the next
    /// line.
    /// </summary>
    public string GetTooltipText(int stock = -1)
    {
        string ttText = string.Format("[b]{0}[/b]", _Name);

        if(stock != -1)
            ttText = string.Format("{0} ({1} {2})", ttText, Localization.Get("Stock_Title"), stock);

        ttText = string.Format("{0}\n[i]{1}[/i]", ttText, _DisplayType);

        if (!string.IsNullOrEmpty(_Effects.Trim()))
            ttText = string.Format("{0}\n\n{1}", ttText, _Effects);
        
        return ttText;
    }
}
