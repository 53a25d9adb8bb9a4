using UnityEngine;

[System.Serializable]
public class StateImpact 
{
	public string Name;
	public E_StateImpact Impact;


	/// <summary>
	/// Impact defaults to None when only a name is given.
	/// </summary>
	public StateImpact(string name, E_StateImpact impact = E_StateImpact.None)
	{
		Name = name;
		Impact = impact;
	}
}
