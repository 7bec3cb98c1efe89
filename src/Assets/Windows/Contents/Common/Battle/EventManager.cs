/*
 * Static event hub keyed by uint ids, with three channels: web responses, battle packets and chat
 * packets. Each channel keeps one multicast delegate per id, which its Trigger method invokes with
 * the given stream. Registering with a MonoBehaviour also records the listener under that
 * behaviour, so StopListening(behaviour) can remove all of them at once. The web overload without
 * a behaviour writes only to the shared dictionary, so listeners added that way are not removed in
 * bulk. StopListening(behaviour) clears the behaviour's web, battle and chat records in a single
 * call.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using LO_ClientNetwork;

//! @addtogroup etc
//! @{
/// @file EventManager.cs
/// @brief 액션매니저

public class EventManager
{
    public EventManager()
    {
    }

    public class NetworkEvent : UnityEvent<uint, WebResponseState>
    {
    }

    //서버 통신에 사용되던것은 2로 구분한다.
    static Dictionary<uint, Action<WebResponseState>> eventDictionary = new Dictionary<uint, Action<WebResponseState>>();
    /// <summary>
    /// Per-behaviour record of web listeners, mapping each id to the listeners that behaviour
    /// added. It is used only for removal, and Trigger methods never invoke it.
    /// </summary>
    static Dictionary<MonoBehaviour, Dictionary<uint, Action<WebResponseState>>> eventDictionary2 = new Dictionary<MonoBehaviour, Dictionary<uint, Action<WebResponseState>>>();

    /// <summary>
    /// Shared battle delegates, one per id, invoked by TriggerBattleEvent.
    /// </summary>
    static Dictionary<uint, Action<IPacketHandler>> eventDictionaryBattle = new Dictionary<uint, Action<IPacketHandler>>();
    /// <summary>
    /// Per-behaviour record of battle listeners, used only for bulk removal.
    /// </summary>
    static Dictionary<MonoBehaviour, Dictionary<uint, Action<IPacketHandler>>> eventDictionaryBattle2 = new Dictionary<MonoBehaviour, Dictionary<uint, Action<IPacketHandler>>>();

    /// <summary>
    /// Shared chat delegates, one per id, invoked by TriggerChatEvent.
    /// </summary>
    static Dictionary<uint, Action<IPacketHandler>> eventDictionaryChat = new Dictionary<uint, Action<IPacketHandler>>();
    /// <summary>
    /// Per-behaviour record of chat listeners, used only for bulk removal.
    /// </summary>
    static Dictionary<MonoBehaviour, Dictionary<uint, Action<IPacketHandler>>> eventDictionaryChat2 = new Dictionary<MonoBehaviour, Dictionary<uint, Action<IPacketHandler>>>();

    static void Init2()
    {
        if (eventDictionary == null)
            eventDictionary = new Dictionary<uint, Action<WebResponseState>>();

        if (eventDictionaryBattle == null)
            eventDictionaryBattle = new Dictionary<uint, Action<IPacketHandler>>();
    }

    void OnDestroy()
    {
        var enumer = eventDictionary2.GetEnumerator();
        while (enumer.MoveNext())
        {
            var list = enumer.Current.Value;
            var listEnumer = list.GetEnumerator();
            while (listEnumer.MoveNext())
            {
                var acts = listEnumer.Current.Value;
                var actsEnumer = acts.GetInvocationList();
            }

        }
    }

    #region EVENT COMMON

    

    public static void StartListening(uint eventName, Action<WebResponseState> listener)
    {
        Action<WebResponseState> thisEvent;
        // Using += on a null delegate yields the listener alone, so both branches build the same
        // value. Adding the same listener twice makes it fire twice.
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent += listener;
            eventDictionary[eventName] = thisEvent;
        }
        else
        {
            thisEvent += listener;
            eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StartListening(MonoBehaviour behaviour, uint eventName, Action<WebResponseState> listener)
    {
        Action<WebResponseState> thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent += listener;
            eventDictionary[eventName] = thisEvent;
        }
        else
        {
            thisEvent += listener;
            eventDictionary.Add(eventName, thisEvent); 
        }

        // The listener is also recorded under the behaviour, combined with any listeners it
        // already has for this id.
        if (eventDictionary2.ContainsKey(behaviour))
        {
            if (!eventDictionary2[behaviour].ContainsKey(eventName))
            {
                eventDictionary2[behaviour].Add(eventName, listener);
            }
            else
            {
                eventDictionary2[behaviour][eventName] += listener;
            }
        }
        else
        {
            Dictionary<uint, Action<WebResponseState>> dic = new Dictionary<uint, Action<WebResponseState>>();
            dic.Add(eventName, listener);
            eventDictionary2.Add(behaviour, dic);
        }   
    }


    public static void StopListening(uint eventName, Action<WebResponseState> listener)
    {
        Action<WebResponseState> thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            // Delegate removal takes out the last matching occurrence. If none remain, the id
            // keeps a null entry, which TriggerWebEvent skips.
            thisEvent -= listener;
            eventDictionary[eventName] = thisEvent;
        }
    }

    //behaviour의 이벤트를 모두 제거한다.
    public static void StopListening(MonoBehaviour behaviour)
    {
        Dictionary<uint, Action<WebResponseState>> dic = new Dictionary<uint, Action<WebResponseState>>();
        if (eventDictionary2.TryGetValue(behaviour, out dic))
        {
            var listenerEnumer = dic.GetEnumerator();
            while (listenerEnumer.MoveNext())
            {
                // Each delegate in the behaviour's invocation list is removed from the shared
                // dictionary one at a time, so a listener added twice is removed twice.
                foreach (Delegate d in listenerEnumer.Current.Value.GetInvocationList())
                    StopListening(listenerEnumer.Current.Key, (Action<WebResponseState>)d);
            }
            // The behaviour's record is dropped only after all its listeners have been detached
            // from the shared dictionary.
            eventDictionary2.Remove(behaviour);
        }
        // The battle and chat records for the behaviour are cleared even when it had no web
        // listeners.
        BattleStopListening(behaviour);
        ChatStopListening(behaviour);
    }

    public static void StopListening(MonoBehaviour behaviour, uint eventName, Action<WebResponseState> listener)
    {
        Dictionary<uint, Action<WebResponseState>> dic = new Dictionary<uint, Action<WebResponseState>>();
        if (eventDictionary2.TryGetValue(behaviour, out dic))
        {
            var listenerEnumer = dic.GetEnumerator();
            // The listener is removed from the shared dictionary whether or not the behaviour's
            // record has this id, but only if the behaviour has a record at all.
            StopListening(eventName, listener);
            
            if (dic.ContainsKey(eventName))
            {
                dic[eventName] -= listener;
                // Empty ids are removed so that a later bulk removal never calls GetInvocationList
                // on a null delegate, which would throw.
                if (dic[eventName] == null)
                    dic.Remove(eventName);
            }

        }
    }


    public static void TriggerWebEvent(uint eventName, uint cmd = 0, WebResponseState stream = null)
    {
        Action<WebResponseState> thisEvent = null;
        // Ids that were never registered, or whose listeners were all removed, do nothing.
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            if (thisEvent != null)
            {
                thisEvent.Invoke(stream);
            }
        }
    }

    public static void TriggerBattleEvent(uint eventName, uint cmd = 0, IPacketHandler stream = null)
    {
        Action<IPacketHandler> thisEvent = null;
        if (eventDictionaryBattle.TryGetValue(eventName, out thisEvent))
        {
            if (thisEvent != null)
            {
                thisEvent.Invoke(stream);
            }
        }
    }

    #endregion

    #region BATTLE DELEGATE

    /// <summary>
    /// Same dual registration as the web overload, using the battle dictionaries. Both the shared
    /// and the per-behaviour entries grow with each call.
    /// </summary>
    public static void BattleStartListening(MonoBehaviour behaviour, uint eventName, Action<IPacketHandler> listener)
    {
        Action<IPacketHandler> thisEvent = null;
        if (eventDictionaryBattle.TryGetValue(eventName, out thisEvent))
        {
            thisEvent += listener;
            eventDictionaryBattle[eventName] = thisEvent;
        }
        else
        {
            thisEvent += listener;
            eventDictionaryBattle.Add(eventName, thisEvent);
        }

        if (eventDictionaryBattle2.ContainsKey(behaviour))
        {
            if (!eventDictionaryBattle2[behaviour].ContainsKey(eventName))
            {
                eventDictionaryBattle2[behaviour].Add(eventName, listener);
            }
            else
            {
                eventDictionaryBattle2[behaviour][eventName] += listener;
            }
        }
        else
        {
            Dictionary<uint, Action<IPacketHandler>> dic = new Dictionary<uint, Action<IPacketHandler>>();
            dic.Add(eventName, listener);
            eventDictionaryBattle2.Add(behaviour, dic);
        }
    }


    public static void BattleStopListening(uint eventName, Action<IPacketHandler> listener)
    {
        Action<IPacketHandler> thisEvent = null;
        if (eventDictionaryBattle.TryGetValue(eventName, out thisEvent))
        {
            // Removes the last matching occurrence, leaving a null entry once the id has no
            // listeners left.
            thisEvent -= listener;
            eventDictionaryBattle[eventName] = thisEvent;
        }
    }

    //behaviour의 이벤트를 모두 제거한다.
    private static void BattleStopListening(MonoBehaviour behaviour)
    {
        Dictionary<uint, Action<IPacketHandler>> dic = new Dictionary<uint, Action<IPacketHandler>>();
        // Called only from StopListening(behaviour), so bulk web removal also clears the battle
        // listeners.
        if (eventDictionaryBattle2.TryGetValue(behaviour, out dic))
        {
            var listenerEnumer = dic.GetEnumerator();
            while (listenerEnumer.MoveNext())
            {
                foreach (Delegate d in listenerEnumer.Current.Value.GetInvocationList())
                    BattleStopListening(listenerEnumer.Current.Key, (Action<IPacketHandler>)d);
            }
            eventDictionaryBattle2.Remove(behaviour);
        }
    }

    public static void BattleStopListening(MonoBehaviour behaviour, uint eventName, Action<IPacketHandler> listener)
    {
        Dictionary<uint, Action<IPacketHandler>> dic = new Dictionary<uint, Action<IPacketHandler>>();
        if (eventDictionaryBattle2.TryGetValue(behaviour, out dic))
        {
            var listenerEnumer = dic.GetEnumerator();
            while (listenerEnumer.MoveNext())
            {
                // If the behaviour's record holds a delegate equal to this listener under
                // eventName, it is removed from the shared battle dictionary and the method
                // returns without touching the record. Otherwise control falls through to the
                // general removal below.
                if (eventName == listenerEnumer.Current.Key)
                {
                    if (listener == listenerEnumer.Current.Value)
                    {
                        BattleStopListening(listenerEnumer.Current.Key, listenerEnumer.Current.Value);
                        return;
                    }
                }
            }
            // This path removes the listener from both the shared dictionary and the behaviour's
            // record, dropping the id once it is empty.
            BattleStopListening(eventName, listener);
            if (dic.ContainsKey(eventName))
            {
                dic[eventName] -= listener;
                if (dic[eventName] == null)
                    dic.Remove(eventName);
            }
        }
    }
    #endregion

    #region CHAT DELEGATE

    /// <summary>
    /// Chat counterpart of TriggerBattleEvent. It does nothing for unknown ids or ids whose
    /// listeners were all removed.
    /// </summary>
    public static void TriggerChatEvent(uint eventName, uint cmd = 0, IPacketHandler stream = null)
    {
        Action<IPacketHandler> thisEvent = null;
        if (eventDictionaryChat.TryGetValue(eventName, out thisEvent))
        {
            if (thisEvent != null)
            {
                thisEvent.Invoke(stream);
            }
        }
    }


    /// <summary>
    /// Same dual registration as the battle version, against the chat dictionaries.
    /// </summary>
    public static void ChatStartListening(MonoBehaviour behaviour, uint eventName, Action<IPacketHandler> listener)
    {
        Action<IPacketHandler> thisEvent = null;
        if (eventDictionaryChat.TryGetValue(eventName, out thisEvent))
        {
            thisEvent += listener;
            eventDictionaryChat[eventName] = thisEvent;
        }
        else
        {
            thisEvent += listener;
            eventDictionaryChat.Add(eventName, thisEvent);
        }

        if (eventDictionaryChat2.ContainsKey(behaviour))
        {
            if (!eventDictionaryChat2[behaviour].ContainsKey(eventName))
            {
                eventDictionaryChat2[behaviour].Add(eventName, listener);
            }
            else
            {
                eventDictionaryChat2[behaviour][eventName] += listener;
            }
        }
        else
        {
            Dictionary<uint, Action<IPacketHandler>> dic = new Dictionary<uint, Action<IPacketHandler>>();
            dic.Add(eventName, listener);
            eventDictionaryChat2.Add(behaviour, dic);
        }
    }


    public static void ChatStopListening(uint eventName, Action<IPacketHandler> listener)
    {
        Action<IPacketHandler> thisEvent = null;
        if (eventDictionaryChat.TryGetValue(eventName, out thisEvent))
        {
            // Removes the last matching occurrence and may leave a null entry for the id.
            thisEvent -= listener;
            eventDictionaryChat[eventName] = thisEvent;
        }
    }

    //behaviour의 이벤트를 모두 제거한다.
    private static void ChatStopListening(MonoBehaviour behaviour)
    {
        Dictionary<uint, Action<IPacketHandler>> dic = new Dictionary<uint, Action<IPacketHandler>>();
        // Called only from StopListening(behaviour). It removes every chat delegate the behaviour
        // recorded and then drops its record.
        if (eventDictionaryChat2.TryGetValue(behaviour, out dic))
        {
            var listenerEnumer = dic.GetEnumerator();
            while (listenerEnumer.MoveNext())
            {
                foreach (Delegate d in listenerEnumer.Current.Value.GetInvocationList())
                    ChatStopListening(listenerEnumer.Current.Key, (Action<IPacketHandler>)d);
            }
            eventDictionaryChat2.Remove(behaviour);
        }
    }
    #endregion
}
//! @}
