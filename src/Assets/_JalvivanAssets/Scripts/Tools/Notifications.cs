// The game's notification center: observers subscribe a handler (sender, args) to a notification name,
// optionally only for one sender, and get every post of that name (from that sender) until they unsubscribe.
using System;
using System.Collections.Generic;

public class Notifications
{
    //Observers that listen to a notification no matter who posts it
    private static readonly object AnySender = new object();

    private readonly Dictionary<string, Dictionary<object, List<Action<object, object>>>> _observers
        = new Dictionary<string, Dictionary<object, List<Action<object, object>>>>();

    #region Observers

    public void AddObserver(Action<object, object> handler, string notificationName, object sender = null)
    {
        if (handler == null || string.IsNullOrEmpty(notificationName))
            return;

        if (!_observers.TryGetValue(notificationName, out Dictionary<object, List<Action<object, object>>> senders))
        {
            senders = new Dictionary<object, List<Action<object, object>>>(ReferenceEqualityComparer.Instance);
            _observers.Add(notificationName, senders);
        }

        object key = sender ?? AnySender;
        if (!senders.TryGetValue(key, out List<Action<object, object>> handlers))
        {
            handlers = new List<Action<object, object>>();
            senders.Add(key, handlers);
        }

        //The same handler only listens once to the same notification and sender
        if (!handlers.Contains(handler))
            handlers.Add(handler);
    }

    public void RemoveObserver(Action<object, object> handler, string notificationName, object sender = null)
    {
        if (handler == null || string.IsNullOrEmpty(notificationName))
            return;

        if (!_observers.TryGetValue(notificationName, out Dictionary<object, List<Action<object, object>>> senders))
            return;

        object key = sender ?? AnySender;
        if (!senders.TryGetValue(key, out List<Action<object, object>> handlers))
            return;

        handlers.Remove(handler);

        if (handlers.Count <= 0)
            senders.Remove(key);

        if (senders.Count <= 0)
            _observers.Remove(notificationName);
    }

    /// <summary>
    /// Removes every observer, used before the notifications are replaced
    /// </summary>
    public void Clean()
    {
        _observers.Clear();
    }

    #endregion

    #region Posting

    public void PostNotification(string notificationName, object sender = null, object args = null)
    {
        if (string.IsNullOrEmpty(notificationName))
            return;

        if (!_observers.TryGetValue(notificationName, out Dictionary<object, List<Action<object, object>>> senders))
            return;

        //Observers of this sender first, then the ones that listen to every sender
        if (sender != null)
            Invoke(senders, sender, sender, args);

        Invoke(senders, AnySender, sender, args);
    }

    private void Invoke(Dictionary<object, List<Action<object, object>>> senders, object key, object sender, object args)
    {
        if (!senders.TryGetValue(key, out List<Action<object, object>> handlers))
            return;

        //Handlers may subscribe or unsubscribe while being called, so go through a copy
        Action<object, object>[] toCall = handlers.ToArray();

        foreach (Action<object, object> handler in toCall)
        {
            //Skip the ones that unsubscribed during this post
            if (!handlers.Contains(handler))
                continue;

            handler(sender, args);
        }
    }

    #endregion
}
