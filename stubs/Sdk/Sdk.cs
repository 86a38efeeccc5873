// Stand-ins for the outside services: analytics (IvyCloud), remote config (RiseSdk), native ads
// (JniSdk, AdStrategy) and the time server client (ServeTimeUpdate). Nothing is canned: each keeps
// what it is asked, or answers from what the host set and this machine's clock.
using System;
using System.Collections.Generic;

public class IvyCloud
{
    private static IvyCloud _instance;
    public static IvyCloud Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IvyCloud();
            }
            return _instance;
        }
    }

    /// <summary>The event names, in the order they were sent.</summary>
    public readonly List<string> events = new List<string>();

    public void Statistics(string category, string action, string label)
    {
        events.Add(label);
    }

    public void Statistics(string category, string action, string label, int value, string extra)
    {
        events.Add(label);
    }
}

public class RiseSdk
{
    private static RiseSdk _instance;
    public static RiseSdk Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RiseSdk();
            }
            return _instance;
        }
    }

    /// <summary>What the remote-config server holds; a test or the host sets it.</summary>
    public readonly Dictionary<string, int> remoteConfig = new Dictionary<string, int>();

    public int GetRemoteConfigInt(string key)
    {
        int value;
        return remoteConfig.TryGetValue(key, out value) ? value : 0;
    }
}

public static class JniSdk
{
    public static readonly List<object[]> adRequests = new List<object[]>();

    public static void CallPosAds(object[] args)
    {
        adRequests.Add(args);
    }
}

public class AdStrategy
{
    private static AdStrategy _instance;
    public static AdStrategy Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdStrategy();
            }
            return _instance;
        }
    }

    public bool iconAdShowing;
    public DateTime startTime;

    public void ShowDeliciousIconAd()
    {
        iconAdShowing = true;
    }

    public void CloseDeliciousIconAd()
    {
        iconAdShowing = false;
    }

    public void SetStartTime()
    {
        startTime = DateTime.UtcNow;
    }
}

public class ServeTimeUpdate
{
    private static ServeTimeUpdate _instance;
    public static ServeTimeUpdate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ServeTimeUpdate();
            }
            return _instance;
        }
    }

    /// <summary>Set by a test to take the time server offline.</summary>
    public bool offline;

    public bool ServerTimeValid()
    {
        return !offline;
    }

    public DateTime GetServiceDateTime()
    {
        return DateTime.UtcNow;
    }
}
