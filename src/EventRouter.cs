using System.Collections.Generic;

/// <summary>
/// Routes events by enum value. Handlers run in the order they subscribed.
/// </summary>
public static class EventRouter
{
    public class Event
    {
        public System.Enum Type;
        public object[] Args;
    }

    static Dictionary<System.Enum, List<System.Action<Event>>> Handlers = new Dictionary<System.Enum, List<System.Action<Event>>>();

    public static void Subscribe(System.Enum type, System.Action<Event> handler)
    {
        if (!Handlers.ContainsKey(type))
        {
            Handlers[type] = new List<System.Action<Event>>();
        }
        Handlers[type].Add(handler);
    }

    public static void Publish(System.Enum type, params object[] args)
    {
        if (!Handlers.ContainsKey(type))
        {
            return;
        }
        Event evt = new Event { Type = type, Args = args };
        // A copy, since handlers may Clear or load scenes while this runs
        foreach (System.Action<Event> handler in Handlers[type].ToArray())
        {
            handler(evt);
        }
    }

    public static void Clear()
    {
        Handlers.Clear();
    }
}
