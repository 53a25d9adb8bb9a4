/*
 * Shows or hides its GameObject according to the current weather, with one inspector flag per
 * weather. In Awake it subscribes to _OnWeatherChanged on the DayManager's _WeatherManager and
 * applies the current weather once; OnDestroy removes that listener.
 */
using UnityEngine;

public class WeatherAffectedContent : TPBehavior
{
    //Weather

    [SerializeField]
    protected bool _sun;

    [SerializeField]
    protected bool _rain;

    [SerializeField]
    protected bool _arid = false;

    [SerializeField]
    protected bool _storm = false;

    [System.Serializable]
    public class WeatherAffectedContentDebug
    {

    }
    [Space(10)]
    public WeatherAffectedContentDebug DbgDataWeatherAffectedContent;

    //===============================================================

    protected override void Awake()
    {
        base.Awake();

        // When this returns null, nothing is subscribed and the object keeps the active state it
        // had in the scene.
        if (TPSingleton<DayManager>.Get(true) == null)
        {
            return;
        }

        TPSingleton<DayManager>.Get(false)._WeatherManager._OnWeatherChanged.AddListener(UpdateWeatherAffectedContent);
        // Applies the current weather at once, since the listener only reacts to later events.
        UpdateWeatherAffectedContent(TPSingleton<DayManager>.Get(false)._WeatherManager.Weather);
    }

    protected void OnDestroy()
    {
        if (TPSingleton<DayManager>.Get(true) != null)
        {
            // Unsubscribes so the event stops calling this component after it is destroyed.
            TPSingleton<DayManager>.Get(false)._WeatherManager._OnWeatherChanged.RemoveListener(UpdateWeatherAffectedContent);
        }
    }

    public void UpdateWeatherAffectedContent(E_Weather weather)
    {
        bool display;

        switch (weather)
        {
        case E_Weather.Rain:
            display = _rain;
            break;
        case E_Weather.Drought:
            display = _arid;
            break;
        case E_Weather.Storm:
            display = _storm;
            break;
        // Sun, and any weather without its own case, uses _sun.
        default:	// E_Weather.Sun
            display = _sun;
            break;
        }
        // The listener is removed only in OnDestroy, not on disable, so content hidden here stays
        // subscribed and shows itself again when the weather changes back.
        gameObject.SetActive(display);
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
