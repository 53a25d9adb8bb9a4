// What the game's first scene holds for the whole run, kept across scenes: the Steam bootstrap (SteamManager, internal to the
// game; the stand-in's Steam client is not running) and the build's settings (BuildSettings: no store, no demo, convention or
// analytics flag, as the class declares them; the convention screensaver linked, which only a convention build shows; one
// store link, for any store, to the game's website as the menu's website button opens it, which only a demo's buy button shows).
using UnityEngine;
using static Host.SceneKit;
using Object = UnityEngine.Object;

namespace Host
{
    public static class PlatformScene
    {
        public static float ScreenSaverMovieSeconds = 30f;

        public static void Build()
        {
            var steam = Child(null, "SteamManager", typeof(BuildSettings).Assembly.GetType("SteamManager"));
            Object.DontDestroyOnLoad(steam);
            var settings = Child<BuildSettings>(null, "BuildSettings");
            Set(settings, "_dontDestroyOnLoad", true);
            Set(settings, "_conventionScreenSaver", ScreenSaver());
            Set(settings, "_storeInfosList", new[] { new StoreInfos { Store = E_Store.Undefined, Link = "http://game.example/" } });
        }

        // The screensaver prefab (DemoManager adds it under the UI root): a looping movie, "press any key" while it plays.
        static ScreenSaver ScreenSaver()
        {
            var go = EngineLoop.CreateAsset("ScreenSaver");
            go.AddComponent<UITexture>().mainTexture = new MovieTexture(ScreenSaverMovieSeconds) { name = "ScreenSaverMovie" };
            go.AddComponent<AudioSource>();
            var movie = go.AddComponent<MovieTexturePlayer>();
            Set(movie, "_movieTextureHolder", go.GetComponent<UITexture>());
            Set(movie, "_playOnStart", false);
            var saver = go.AddComponent<ScreenSaver>();
            Set(saver, "_movieTexturePlayer", movie);
            var pressAnyKey = EngineLoop.CreateAsset("PressAnyKey", go.transform);
            pressAnyKey.AddComponent<UILabel>().text = "Press any key";
            Set(saver, "_pressAnyKeyLbl", pressAnyKey);
            return saver;
        }
    }
}
