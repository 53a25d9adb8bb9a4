// Stand-in for the Unity engine: EventSystems pointer interfaces, Analytics (logged), Networking and WWW (no network), Assertions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Pointer interfaces and event data come with no event dispatch. Analytics only prints, web
    /// requests report failure at once, and failed Assert checks throw AssertionException.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class PointerEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Debug.Log("[Analytics] " + customEventName + " {" + data + "}");
            // Nothing is sent, and the result is Ok for any input, where Unity can report limits
            // or a disabled service.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Networking
{
    // No network: every request is done at once and has failed.
    public class UnityWebRequest
    {
        public string url { get; }
        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        public bool isDone => true;
        public bool isNetworkError => true;
        public long responseCode => 0;
        public string error => "Cannot connect to destination host (no network in the stand-in)";
    }
}

namespace UnityEngine
{
    // No network: done at once, with an error and no text.
    public class WWW
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        public bool isDone => true;
        public string error => "Cannot connect to destination host (no network in the stand-in)";
        public string text => "";
        public byte[] bytes => new byte[0];
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + " " + userMessage) { }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) throw new AssertionException("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) throw new AssertionException("Value was True", message); }
        public static void IsNull(Object value, string message = null) { if (value != null) throw new AssertionException("Value was not Null", message); }
        public static void IsNotNull(Object value, string message = null) { if (value == null) throw new AssertionException("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) throw new AssertionException($"Values are not equal. Expected: {expected} == {actual}", message); }
    }
}
