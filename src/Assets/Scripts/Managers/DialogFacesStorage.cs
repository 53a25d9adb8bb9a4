/*
 * Keeps one parked instance of each dialogue face under this object and lends it out to callers.
 * Init collects the direct children that carry a DialogExpressionAnim, keys them by GameObject
 * name and hides them. GetFace moves the parked instance under the caller's parent. If that
 * instance is already lent out, GetFace loads a fresh copy from Resources instead. ReturnFace
 * parks a returned face when no face of that name is parked, and destroys it otherwise. A face
 * counts as parked only while this object's transform is its parent.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DialogFacesStorage : TPSingleton<DialogFacesStorage>
{
	[System.Serializable]
	public class DialogFacesStorageDebug
	{
	};
	
	
	
	protected Dictionary<string, DialogExpressionAnim> _faces;
	
	public DialogFacesStorageDebug CustomDebug;
	
	protected void Start()
	{
		Init();
	}
	
	/// <summary>
	/// Only direct children are scanned. Dictionary.Add throws on two children with the same name,
	/// which stops the scan there. Faces are deactivated so parked ones stay hidden until GetFace
	/// turns them on again.
	/// </summary>
	public override void Init()
	{
		base.Init();
		
		_faces = new Dictionary<string, DialogExpressionAnim>();
		
		DialogExpressionAnim face;
		foreach(Transform t in transform)
		{
			face = t.GetComponent<DialogExpressionAnim>();
			
			if(face != null)
			{
				_faces.Add(face.name, face);
				face.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Available means the face sits directly under this object. An unknown id logs an error and
	/// reports unavailable.
	/// </summary>
	private bool IsFaceAvailable(string id)
	{
		DialogExpressionAnim face;
		if(!_faces.TryGetValue(id, out face)) { TPDebug.LogError(string.Format("IsFaceAvailable() => id {0} not found. Aborting...", id), this); return false; }
		
		return face._transform.parent == _transform;
	}
	
	public DialogExpressionAnim GetFace(string id, Transform parent)
	{
		DialogExpressionAnim face;
		if(!_faces.TryGetValue(id, out face)) { TPDebug.LogError(string.Format("GetFace() => id {0} not found. Aborting...", id), this); return null; }
		// A key can map to a destroyed face, which Unity's overloaded == reports as null. That
		// case skips the reparenting below and falls into the copy branch, which then refills the
		// slot.
		if(face == null && _extendedDebug.Logs) TPDebug.LogWarning(string.Format("GetFace() => id {0} found but the actual face value is NULL! Hopefully my awesome security workaround will trigger...", id), this);
		if(_extendedDebug.Logs)TPDebug.Log("Getting face " + (face != null ? face.name : id));
		if(face != null && IsFaceAvailable(id))
		{
			// Local position and scale are reset so the face fits the new parent, wherever it was
			// parked.
			face.transform.parent = parent;
			face.transform.localPosition = Vector3.zero;
			face.transform.localScale = Vector3.one;
			
			// Complicated and weird fix for a line disappearing sometimes
			UIWidget[] widgets = face.GetComponents<UIWidget>();
			foreach(UIWidget w in widgets)
			{
				if(w != null) w.ParentHasChanged();
			}
			
			face.gameObject.SetActive(true);
		}
		
		else
		{
			if(_extendedDebug.Logs)TPDebug.Log("GetFace() => NOT AVAILABLE => Duplication");
			bool awesomeSecurityWorkaround = false;
			if(face == null)
			{
				if(_extendedDebug.Logs) TPDebug.LogWarning(string.Format("Awesome security workaround triggered!", id), this);
				awesomeSecurityWorkaround = true;
			}
			
			// The copy is named after the id so ReturnFace can find its entry by name. For id X,
			// the prefab is loaded from Prefabs/Interface/Dialogues/Faces/X.
			face = NGUITools.AddChild(parent.gameObject, Resources.Load(string.Format("{0}{1}", "Prefabs/Interface/Dialogues/Faces/", id)) as GameObject).GetComponent<DialogExpressionAnim>();
			face.name = id;
			// Only a destroyed slot is replaced here. An ordinary extra copy stays out of the
			// dictionary until ReturnFace decides whether to park it.
			if(awesomeSecurityWorkaround) _faces[id] = face;
		}
		
		return face;
	}
	
	/// <summary>
	/// The face is looked up by its name, so its name must match a key. It is parked if the stored
	/// instance for that name is lent out, and destroyed if one is already parked.
	/// </summary>
	public void ReturnFace(DialogExpressionAnim face)
	{
		if(face == null) return;
		if(_extendedDebug.Logs)TPDebug.Log("Returning face " + face.name, this);
		DialogExpressionAnim goodFace;
		if(!_faces.TryGetValue(face.name, out goodFace)) { TPDebug.LogError(string.Format("ReturnFace() => id {0} not found. Aborting...", face.name), this); return; }
		
		if(!IsFaceAvailable(face.name))
		{
			// When a copy comes back while the original is still lent out, the copy becomes the
			// stored instance. The original is then destroyed on its own return, because a face is
			// already parked by then.
			if(face != goodFace)
			{
				if(_extendedDebug.Logs)TPDebug.Log("ReturnFace() => Copy returned before original => Swap");
				_faces[face.name] = face;
			}
			
			face.transform.parent = _transform;
			face.transform.localPosition = Vector3.zero;
			face.transform.localScale = Vector3.one;
			
			// Complicated and weird fix for a line disappearing sometimes
			UIWidget[] widgets = face.GetComponents<UIWidget>();
			foreach(UIWidget w in widgets)
			{
				if(w != null) w.ParentHasChanged();
			}
			
			face.gameObject.SetActive(false);
		}
		
		else
		{
			if(_extendedDebug.Logs)TPDebug.Log("ReturnFace() => AVAILABLE => Destruction");
			Destroy(face.gameObject);
		}
	}
	
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	
}
