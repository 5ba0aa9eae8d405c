// Stand-in for the AppsFlyer analytics SDK: each call prints what it is given.
using System;
using System.Collections.Generic;
using System.Text.Json;

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Console.Out.WriteLine("[appsflyer] trackRichEvent " + eventName + " " + JsonSerializer.Serialize(eventValues));
    }
}
