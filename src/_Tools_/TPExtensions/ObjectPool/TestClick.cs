/*
 * Writes "Clicked" through TPDebug.Log, with this component as context, each time OnClick is
 * invoked.
 */
using UnityEngine;
using System;
using static TPHelpers;

public class TestClick : TPBehavior
{
	[Serializable]
	public class TestEnableDebug
	{

	}
	public TestEnableDebug CustomDebug;

	public void OnClick()
	{
		TPDebug.Log("Clicked", this);
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
