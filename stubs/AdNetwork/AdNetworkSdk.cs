// Stand-in for the ad network's native SDK (headless): ads load a few frames after a request, shows print what is shown, a full-screen ad sends the app to the background while shown, banner visibility goes out through MoPubManager.
using System;
using System.Collections.Generic;

public class AdNetworkSdk
{
    public const int LOAD_FRAMES = 30;
    public const int SHOW_FRAMES = 120;

    /// <summary>Set by a test: every load fails with no fill.</summary>
    public static bool NoFill;
    /// <summary>Set by a test: rewarded videos are closed before the end (no reward).</summary>
    public static bool SkipVideos;
    public static bool PersonalizedAds { get; private set; }

    private readonly HashSet<string> loaded = new HashSet<string>();
    private readonly HashSet<string> visibleBanners = new HashSet<string>();

    public AdNetworkSdk(bool testMode)
    {
        Console.WriteLine("[ads] sdk initialised" + (testMode ? " (test mode)" : ""));
    }

    public static void SetPersonalizedAds(bool allowed)
    {
        PersonalizedAds = allowed;
        Console.WriteLine("[ads] personalised ads " + (allowed ? "allowed" : "not allowed"));
    }

    public bool IsLoaded(string adUnitId)
    {
        return loaded.Contains(adUnitId);
    }

    public void Load(string format, string adUnitId, Action<bool> done)
    {
        Console.WriteLine("[ads] " + format + " requested (" + adUnitId + ")");
        Util.FrameDelayedCall(LOAD_FRAMES, () => {
            if (!NoFill) loaded.Add(adUnitId);
            Console.WriteLine("[ads] " + format + (NoFill ? " failed: no fill" : " loaded"));
            done(!NoFill);
        });
    }

    /// <summary>
    /// A full-screen ad uses up its load and closes after SHOW_FRAMES (closed gets whether it was
    /// watched to the end); a banner stays until hidden.
    /// </summary>
    public bool Show(string format, string adUnitId, Action<bool> closed)
    {
        if (!loaded.Contains(adUnitId)) {
            Console.WriteLine("[ads] " + format + " show failed: nothing loaded");
            return false;
        }
        Console.WriteLine("[ads] " + format + " shown (" + (PersonalizedAds ? "personalised" : "non-personalised") + ")");
        if (closed == null && visibleBanners.Add(adUnitId)) MoPubManager.BannerVisibilityChanged(adUnitId, true);
        if (closed != null) {
            loaded.Remove(adUnitId);
            bool watched = !SkipVideos || !format.StartsWith("rewarded");
            UnityEngine.HeadlessHost.Pause(true);
            Util.FrameDelayedCall(SHOW_FRAMES, () => {
                UnityEngine.HeadlessHost.Pause(false);
                Console.WriteLine("[ads] " + format + " dismissed" + (watched ? "" : " before the end"));
                closed(watched);
            });
        }
        return true;
    }

    public void Hide(string format, string adUnitId, bool destroy)
    {
        if (destroy) loaded.Remove(adUnitId);
        Console.WriteLine("[ads] " + format + (destroy ? " destroyed" : " hidden"));
        if (visibleBanners.Remove(adUnitId)) MoPubManager.BannerVisibilityChanged(adUnitId, false);
    }
}
