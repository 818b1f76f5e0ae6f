/*
 * Static message bus keyed by name. InitEvent maps each name to the BaseEvent subclass that
 * declares it. AddEvent registers one handler method per owning object. PushEvent invokes, through
 * reflection, every method registered for a name. RemoveEvent drops one owner's handler. All state
 * lives in static dictionaries shared across the app.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventManager
{
    private static string TAG = typeof(EventManager).Name;
    private static Dictionary<string, Type> eventMap = new Dictionary<string, Type>();
    public static Dictionary<string, Dictionary<object, MethodInfo>> allEventDic = new Dictionary<string, Dictionary<object, MethodInfo>>();

    /// <summary>
    /// Only assemblies whose name contains Assembly-CSharp, Unity's default script assembly, are
    /// scanned. Two event classes declaring the same message name make Dictionary.Add throw.
    /// </summary>
    public static void InitEvent()
    {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (assembly.FullName.Contains("Assembly-CSharp"))
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsSubclassOf(typeof(BaseEvent)))
                    {
                        foreach (object attribute in type.GetCustomAttributes(typeof(EventAttribute), false))
                        {
                            if (attribute is EventAttribute eventAttribute)
                            {
                                eventMap.Add(eventAttribute.messageName, type);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each owner can have one handler per event; registering the same owner twice for a name
    /// throws ArgumentException.
    /// </summary>
    public static void AddEvent(string eventName, object parent, MethodInfo methodInfo)
    {
        Dictionary<object, MethodInfo> methodDic = null;
        if (allEventDic.ContainsKey(eventName))
        {
            methodDic = allEventDic[eventName];
        }
        else
        {
            methodDic = new Dictionary<object, MethodInfo>();
            allEventDic[eventName] = methodDic;
        }
        methodDic.Add(parent, methodInfo);
    }

    /// <summary>
    /// Removing a missing name or owner does nothing, and an emptied inner dictionary stays in
    /// allEventDic.
    /// </summary>
    public static void RemoveEvent(string eventName, object parent)
    {
        if (allEventDic.ContainsKey(eventName))
        {
            Dictionary<object, MethodInfo> methodDic = allEventDic[eventName];
            if (methodDic.ContainsKey(parent))
            {
                methodDic.Remove(parent);
            }
        }
    }

    public static void PushEvent(BaseEvent baseEvent)
    {
        PushEvent(baseEvent.messageName, new object[] { baseEvent });
    }

    /// <summary>
    /// Handler parameters must match datas, or MethodInfo.Invoke throws. Handlers must not add or
    /// remove handlers for the same name during dispatch, because that dictionary is being
    /// enumerated.
    /// </summary>
    public static void PushEvent(string eventName, object[] datas)
    {
        if (allEventDic.ContainsKey(eventName))
        {
            Dictionary<object, MethodInfo> methodDic = allEventDic[eventName];
            foreach (KeyValuePair<object, MethodInfo> keyValuePair in methodDic)
            {
                keyValuePair.Value.Invoke(keyValuePair.Key, datas);
            }
        }
    }
}
