/// <summary>
/// Lists the known tutorial IDs and resolves their localized title, description and important-note
/// text by adding a fixed prefix to the ID. Null, empty or unlisted IDs get the literal
/// "404_TUTO_NOT_FOUND" rather than a localization lookup. The membership check searches the list
/// from start to end.
/// </summary>
public static class DataTutos
{
	private static readonly System.Collections.Generic.List<string> _tutos = new System.Collections.Generic.List<string>()
	{
		"TUTO_PLANE",
		"TUTO_LIBRARY",
		"TUTO_EXPLORATION",
		"TUTO_NEXT",
		"TUTO_CRAFT",
		"TUTO_WORKSHOP",
		"TUTO_NEW_CRAFT",
		"TUTO_WATER",
		"TUTO_FIRECAMP",
		"TUTO_ITEMS",
		"TUTO_MAP",
		"TUTO_NIGHT",
		"TUTO_FOOD",
		"TUTO_FIRE_INTENSITY",
		"Q001",
	};
	
	public static bool TutoExist(string id)
	{
		return (!string.IsNullOrEmpty(id) && _tutos.Contains(id));
	}
	public static string GetTutoTitle(string id)
	{
		if (!TutoExist(id))
		{
			return "404_TUTO_NOT_FOUND";
		}
		return Localization.Get("Tuto_Title_" + id);
	}
	public static string GetTutoDesc(string id)
	{
		if (!TutoExist(id))
		{
			return "404_TUTO_NOT_FOUND";
		}
		return Localization.Get("Tuto_Desc_" + id);
	}
	public static string GetTutoImportant(string id)
	{
		if (!TutoExist(id))
		{
			return "404_TUTO_NOT_FOUND";
		}
		return Localization.Get("Tuto_Important_" + id);
	}
}
