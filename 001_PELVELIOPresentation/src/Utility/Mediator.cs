/*
 * Delivers a message to its subscribers at once, on the caller's thread. A handler is the same subscriber as
 * another when the two delegates are equal (same target and method), so subscribing it twice keeps one. A handler
 * may unsubscribe while a message is being delivered: delivery runs over a copy of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELVELIO.Presentation.Utility
{
    internal class Mediator
    {
        public static readonly Mediator Instance = new Mediator();

        private readonly Dictionary<MediatorMessages, List<Action<object>>> _subscribers =
            new Dictionary<MediatorMessages, List<Action<object>>>();

        public void Subscribe(MediatorMessages message, Action<object> handler)
        {
            List<Action<object>> handlers;
            if (!_subscribers.TryGetValue(message, out handlers))
                _subscribers[message] = handlers = new List<Action<object>>();
            if (!handlers.Contains(handler))
                handlers.Add(handler);
        }

        public void Unsubscribe(MediatorMessages message, Action<object> handler)
        {
            List<Action<object>> handlers;
            if (_subscribers.TryGetValue(message, out handlers))
                handlers.Remove(handler);
        }

        public void UnsubscribeAll()
        {
            _subscribers.Clear();
        }

        public void NotifySubscribers(MediatorMessages message, object argument)
        {
            List<Action<object>> handlers;
            if (!_subscribers.TryGetValue(message, out handlers))
                return;
            foreach (var handler in handlers.ToList())
                handler(argument);
        }
    }
}
