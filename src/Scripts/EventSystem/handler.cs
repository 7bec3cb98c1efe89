/*
 * Keeps a static map from each eType to an ordered list of listeners and hands a message to every
 * listener registered under its Type. Registration skips a listener that is already present.
 * FirstRegListner puts a listener at the front so Broadcast reaches it first, and BroadcastLast
 * walks the same list from back to front.
 */
using System.Collections.Generic;
using EventSystem.Msg;
using System;


namespace EventSystem
{
    public class Handler
    {
        /// <summary>
        /// A type's list is created on first registration and is never removed, even when it
        /// becomes empty.
        /// </summary>
        private static Dictionary<EventSystem.eType, List<Listener>> _listeners = new Dictionary<EventSystem.eType, List<Listener>>();

        public static void RegListner(Listener listener, eType type)
        {
            if (_listeners.ContainsKey(type))
            {
                int cnt = _listeners[type].Count;
                for (int i = 0; i < cnt; ++i)
                {
                    if (_listeners[type][i] == listener)
                        return;
                }
                _listeners[type].Add(listener);
            }
            else
            {
                List<Listener> newList = new List<Listener>();
                newList.Add(listener);
                _listeners.Add(type, newList);
            }
        }

        /// <summary>
        /// On a new type the listener is the only entry. Otherwise it goes to index 0 ahead of
        /// earlier registrations.
        /// </summary>
        public static void FirstRegListner(Listener listener, eType type)
        {
            if (_listeners.ContainsKey(type))
            {
                int cnt = _listeners[type].Count;
                for (int i = 0; i < cnt; ++i)
                {
                    if (_listeners[type][i] == listener)
                        return;
                }

                _listeners[type].Insert(0, listener);
            }
            else
            {
                List<Listener> newList = new List<Listener>();
                newList.Add(listener);
                _listeners.Add(type, newList);
            }
        }

        /// <summary>
        /// Removes at most one match per type. The break is needed because cnt was read before
        /// RemoveAt shortened the list.
        /// </summary>
        public static void RemoveListner(Listener listener)
        {
            foreach (eType type in _listeners.Keys)
            {
                int cnt = _listeners[type].Count;
                for (int i = 0; i < cnt; ++i)
                {
                    if (_listeners[type][i] == listener)
                    {
                        _listeners[type].RemoveAt(i);
                        break;
                    }
                }
            }
        }
        public static void RemoveListner(Listener listener, eType type)
        {
            if (!_listeners.ContainsKey(type))
                return;

            int cnt = _listeners[type].Count;
            for (int i =0; i < cnt; ++i)
            {
                if(_listeners[type][i] == listener)
                {
                    _listeners[type].RemoveAt(i);
                    return;
                }
            }
        }

        public static void Broadcast(Base msg)
        {
            if (_listeners.ContainsKey(msg.Type))
            {
                // Copies the list so that listeners which register or remove during OnEvent do not
                // shift this loop's indices.
                List<Listener> list = new List<Listener>(_listeners[msg.Type]);

                for (int i = 0; i < list.Count; ++i)
                    list[i].OnEvent(msg);
            }
        }

        public static void BroadcastLast(Base msg)
        {
            if (_listeners.ContainsKey(msg.Type))
            {
                // Uses the stored list directly, so the most recently appended listener is called
                // first.
                List<Listener> list = _listeners[msg.Type];

                for (int i = list.Count - 1; i >= 0; --i)
                    list[i].OnEvent(msg);
            }
        }
    }

}
