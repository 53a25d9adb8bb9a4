using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TPShowFPS : MonoBehaviour
{
	private UILabel _labelNgui;

	// Attach this to a UILabel to make a frames/second indicator.
	//
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	private float updateInterval = 1.0f;

	private float lastInterval;
	private int frames = 0;
	private float fps;
	private float ms;
	private string finalString;

	void Awake()
	{
		_labelNgui = GetComponent<UILabel>();
	}
	void Start()
	{
		// realtimeSinceStartup ignores timeScale, so the rate is still measured while the game is
		// paused.
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	/// <summary>
	/// Enabling or disabling this component shows or hides the label with it, which is how
	/// EnableFPS toggles the display.
	/// </summary>
	void OnEnable()
	{
		if (_labelNgui != null)
		{
			_labelNgui.enabled = true;
		}
	}
	void OnDisable()
	{
		if (_labelNgui != null)
		{
			_labelNgui.enabled = false;
		}
	}

	void Update()

	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;

		// For example, 62 frames over 1.02 s gives 60.78 FPS and 16.5 ms. The label only changes
		// once per interval.
		if (timeNow > lastInterval + updateInterval)
		{
			fps = frames / (timeNow - lastInterval);
			// The floor avoids dividing by zero when fps is 0.
			ms = 1000f / Mathf.Max(fps, 0.00001f);
			finalString = string.Format("{0}FPS ({1}ms)", fps.ToString("f2"), ms.ToString("f1"));
			_labelNgui.text = finalString;
			frames = 0;
			lastInterval = timeNow;
		}
	}
}
