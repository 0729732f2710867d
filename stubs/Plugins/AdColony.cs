// Stand-in for the AdColony ads plugin (video for virtual currency): no ad is available; only a test's TestMakeAdAvailable makes one, whose showing ends a frame later with OnV4VCResult.
using UnityEngine;

public static class AdColony
{
    public delegate void V4VCResultDelegate(bool success, string name, int amount);
    public delegate void AdAvailabilityChangeDelegate(bool available, string zoneId);

    public static V4VCResultDelegate OnV4VCResult;
    public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;

    static bool available;
    static string adZone, adName;
    static int adAmount;

    static AdColony()
    {
        EngineLoop.Resetting += () => { OnV4VCResult = null; OnAdAvailabilityChange = null; available = false; };
    }

    public static void Configure(string appVersion, string appId, string[] zoneIds) { }

    public static bool IsV4VCAvailable() { return available; }

    // With no ad: shows nothing, false. With one: it is used up; a later frame reports the zone empty, then the reward.
    public static bool ShowV4VC(bool popupResult)
    {
        if (!available) return false;
        available = false;
        string zone = adZone, name = adName;
        int amount = adAmount;
        PluginFrame.Later(() =>
        {
            if (OnAdAvailabilityChange != null) OnAdAvailabilityChange(false, zone);
            if (OnV4VCResult != null) OnV4VCResult(true, name, amount);
        });
        return true;
    }

    // Test only: an ad becomes available in that zone, rewarding `amount` of `name` when shown.
    public static void TestMakeAdAvailable(string zone, string name, int amount)
    {
        available = true;
        adZone = zone; adName = name; adAmount = amount;
        if (OnAdAvailabilityChange != null) OnAdAvailabilityChange(true, zone);
    }
}
