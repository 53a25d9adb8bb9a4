/*
 * Writes the screen DPI into the attached UI Text every frame, even in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[ExecuteInEditMode]
public class TPShowDPI : MonoBehaviour
{
	private Text label;

	void Awake() { label = GetComponent<Text>(); }
	void Update()
	{
		label.text ="DPI: "+Screen.dpi;
	}
}
