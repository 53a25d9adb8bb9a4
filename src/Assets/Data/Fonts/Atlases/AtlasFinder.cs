/*
 * Walks every GameObject in this component's scene, starting at each root and going down through
 * all children, and reads the atlas references held by UISprite, UIScrollablePopupList,
 * UIPopupList and UIFont components. FindAllAtlas collects the distinct atlas names into a set and
 * logs them as one line. FindAtlasUsers instead logs each component whose atlas name equals
 * AtlasToFind, passing the component as the log context so it can be picked from the console. Both
 * are started from the inspector context menu and use the same depth-first traversal.
 */
using UnityEngine;

public class AtlasFinder : TPBehavior
{
	/// <summary>
	/// Compared by exact, case-sensitive string equality with each atlas's name.
	/// </summary>
	public	string	AtlasToFind;

	[ContextMenu("List all atlas")]
	public	void	FindAllAtlas()
	{
		// A HashSet so that an atlas used by many components is listed once; the set's iteration
		// order is not sorted.
		System.Collections.Generic.HashSet<string>	result	= new System.Collections.Generic.HashSet<string>();
		// Only the roots are fetched here; their children are reached through the recursion.
		GameObject[]	allRootGos	= gameObject.scene.GetRootGameObjects();	// only works with Play mode, not Edit mode
		for (int i = 0 ; i < allRootGos.Length ; i++)
			FindAllAtlasRecursive(allRootGos[i], result);
		
		// Each name is followed by " | ", so atlases "A" and "B" give "A | B | " with a trailing
		// separator.
		string	allAtlasStringified	= "";
		foreach (string atlasName in result)
			allAtlasStringified	+= atlasName + " | ";
		
		Debug.Log("Atlas list in scene :\n" + allAtlasStringified);
	}
	
	protected void	FindAllAtlasRecursive(GameObject go, System.Collections.Generic.HashSet<string> result)
	{
		// UISprite
		UISprite[]	sprites		= go.GetComponents<UISprite>();
		// Null atlas references are skipped, so widgets with no atlas assigned add nothing.
		for (int i = 0 ; i < sprites.Length ; i++)
			if (sprites[i].atlas != null)
				result.Add(sprites[i].atlas.name);
		
		// UIScrollablePopupList component - uses both atlas and scrollbarAtlas
		UIScrollablePopupList[]	scrollrablePopuplists		= go.GetComponents<UIScrollablePopupList>();
		for (int i = 0 ; i < scrollrablePopuplists.Length ; i++)
		{
			if (scrollrablePopuplists[i].atlas != null)
				result.Add(scrollrablePopuplists[i].atlas.name);
			
			if (scrollrablePopuplists[i].scrollbarAtlas != null)
				result.Add(scrollrablePopuplists[i].scrollbarAtlas.name);
		}
		
		// UIPopupList (not Scrollable version) component
		UIPopupList[]	popuplists		= go.GetComponents<UIPopupList>();
		for (int i = 0 ; i < popuplists.Length ; i++)
			if (popuplists[i].atlas != null)
				result.Add(popuplists[i].atlas.name);
		
		// UIFont
		UIFont[]	fonts		= go.GetComponents<UIFont>();
		for (int i = 0 ; i < fonts.Length ; i++)
			if (fonts[i].atlas != null)
				result.Add(fonts[i].atlas.name);
		
		// recursivity
		for (int i = 0 ; i < go.transform.childCount ; i++)
			FindAllAtlasRecursive(go.transform.GetChild(i).gameObject, result);
	}
	
	[ContextMenu("Fin atlas users")]
	public	void	FindAtlasUsers()
	{
		// BEGIN and END lines bracket the per-component logs so that the hits of one search can be
		// told apart.
		Debug.Log("Find atlas \"" + AtlasToFind + "\" users - BEGIN");
		GameObject[]	allRootGos	= gameObject.scene.GetRootGameObjects();	// only works with Play mode, not Edit mode
		for (int i = 0 ; i < allRootGos.Length ; i++)
			FindAtlasUsersRecursive(allRootGos[i]);
		Debug.Log("Find atlas \"" + AtlasToFind + "\" users - END");
	}
	
	protected void	FindAtlasUsersRecursive(GameObject go)
	{
		// UISprite
		UISprite[]	sprites		= go.GetComponents<UISprite>();
		// The logged text is only the atlas name; the context object passed with it is what
		// identifies the using component.
		for (int i = 0 ; i < sprites.Length ; i++)
			if (sprites[i].atlas != null && sprites[i].atlas.name == AtlasToFind)
				Debug.Log(sprites[i].atlas.name, sprites[i]);
		
		// UIScrollablePopupList component - uses both atlas and scrollbarAtlas
		UIScrollablePopupList[]	scrollrablePopuplists		= go.GetComponents<UIScrollablePopupList>();
		for (int i = 0 ; i < scrollrablePopuplists.Length ; i++)
		{
			if (scrollrablePopuplists[i].atlas != null && scrollrablePopuplists[i].atlas.name == AtlasToFind)
				Debug.Log(scrollrablePopuplists[i].atlas.name, scrollrablePopuplists[i]);
			
			if (scrollrablePopuplists[i].scrollbarAtlas != null && scrollrablePopuplists[i].scrollbarAtlas.name == AtlasToFind)
				Debug.Log(scrollrablePopuplists[i].scrollbarAtlas.name, scrollrablePopuplists[i]);
		}
		
		// UIPopupList (not Scrollable version) component
		UIPopupList[]	popuplists		= go.GetComponents<UIPopupList>();
		for (int i = 0 ; i < popuplists.Length ; i++)
			if (popuplists[i].atlas != null && popuplists[i].atlas.name == AtlasToFind)
				Debug.Log(popuplists[i].atlas.name, popuplists[i]);
		
		// UIFont
		UIFont[]	fonts		= go.GetComponents<UIFont>();
		for (int i = 0 ; i < fonts.Length ; i++)
			if (fonts[i].atlas != null && fonts[i].atlas.name == AtlasToFind)
				Debug.Log(fonts[i].atlas.name, fonts[i]);
		
		// recursivity
		for (int i = 0 ; i < go.transform.childCount ; i++)
			FindAtlasUsersRecursive(go.transform.GetChild(i).gameObject);
	}
}
