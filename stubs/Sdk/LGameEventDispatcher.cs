// Stand-in for the publisher SDK's event bus (LGameEventDispatcher) and its event types.
using System;
using System.Collections.Generic;

public class LGameEvent { }

public class LItemCountChangeEvent : LGameEvent
{
    public int itemId;
    public int nums;
}

public class LogData { }

public static class LGameEventDispatcher
{
    static readonly Dictionary<string, List<Action<object, LGameEvent>>> listeners = new Dictionary<string, List<Action<object, LGameEvent>>>();

    public static void addListener(string type, Action<object, LGameEvent> handler)
    {
        if (!listeners.TryGetValue(type, out var list)) listeners[type] = list = new List<Action<object, LGameEvent>>();
        list.Add(handler);
    }

    public static void dispatchEvent(string type, object sender, LGameEvent e)
    {
        if (listeners.TryGetValue(type, out var list))
            foreach (var h in list.ToArray()) h(sender, e);
    }
}
