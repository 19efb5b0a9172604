// Stand-in for the Heyzap ad SDK: no ad network is reached. It prints what the SDK would do, and
// shows an interstitial only once it was fetched.
using System;
using System.Collections.Generic;

public static class HeyzapAds
{
    public static void start(string publisherId, int options) => Console.WriteLine("Ads: started for publisher " + publisherId);
}

public static class HZInterstitialAd
{
    static HashSet<string> fetched = new HashSet<string>();

    public static void fetch(string tag)
    {
        fetched.Add(tag);
        Console.WriteLine("Ads: fetched the " + tag + " interstitial");
    }

    public static void show(string tag) =>
        Console.WriteLine(fetched.Remove(tag) ? "Ads: shows the " + tag + " interstitial" : "Ads: no " + tag + " interstitial fetched");
}
