/*
 * Fills a tutorial popup's title, description and important labels from DataLookup for an id and
 * displays it, logging an error and staying hidden when the id is unknown.
 */
using UnityEngine;

public class TutoPopup : TranslatingPopup
{
	#region Fields
	[SerializeField] protected UILabel _titleLbl;
	[SerializeField] protected UILabel _descLbl;
	[SerializeField] protected UILabel _importantLbl;
	#endregion

	#region Unity API
	#region Popup Openings / Closings
	public void Display(string id)
	{
		if(!DataLookup.TutoExist(id))
		{
			TPDebug.LogError("Tuto with id " + id + " not found! Aborting...", this);
			return;
		}

		_titleLbl.text = DataLookup.GetTutoTitle(id);
		_descLbl.text = DataLookup.GetTutoDesc(id);
		_importantLbl.text = DataLookup.GetTutoImportant(id);
		// The parameterless base Display runs only after the labels are filled.
		Display();
	}

	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
	}

	public override void OnPopupDisplayed()
	{
		base.OnPopupDisplayed();
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();
	}

	public override void OnPopupHidden()
	{
		base.OnPopupHidden();
	}

	#endregion
	#endregion

}
