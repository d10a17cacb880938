/*
 * Keeps one multicast Action per channel and event pair. Adding and removing rebuild that
 * delegate, and Broadcast calls its listeners in the order they were added.
 */
using System.Collections.Generic;

public enum eventChannels
{
    inGame
}

public enum inGameChannelEvents
{
    endCheckingMoves,
    victory
}

/// <summary>
/// The argument that an event is broadcast with.
/// </summary>
public class eventArgExtend : System.EventArgs
{
}

/// <summary>
/// A static message bus: Broadcast calls every listener added for that channel and event.
/// </summary>
public static class eventHandlerManager
{
    /// <summary>
    /// The event is boxed as System.Enum, so keys match by both enum type and value.
    /// </summary>
    private static Dictionary<(eventChannels, System.Enum), System.Action<eventArgExtend>> listeners = new Dictionary<(eventChannels, System.Enum), System.Action<eventArgExtend>>();

    public static void AddListener(eventChannels channel, System.Enum channelEvent, System.Action<eventArgExtend> listener)
    {
        listeners.TryGetValue((channel, channelEvent), out System.Action<eventArgExtend> current);
        // A listener added twice runs twice on each Broadcast.
        listeners[(channel, channelEvent)] = current + listener;
    }

    public static void RemoveListener(eventChannels channel, System.Enum channelEvent, System.Action<eventArgExtend> listener)
    {
        listeners.TryGetValue((channel, channelEvent), out System.Action<eventArgExtend> current);
        // Removing the last listener leaves null under the key, and Broadcast then does nothing.
        listeners[(channel, channelEvent)] = current - listener;
    }

    public static void Broadcast(eventChannels channel, System.Enum channelEvent, eventArgExtend argument)
    {
        listeners.TryGetValue((channel, channelEvent), out System.Action<eventArgExtend> current);
        current?.Invoke(argument);
    }
}
