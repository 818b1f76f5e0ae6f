/*
 * Unity component base that, in Start, hooks its public methods tagged with MessageAttribute to
 * EventManager under their message names, and removes them in OnDestroy. A subclass therefore
 * receives incoming messages just by tagging a method. Subclasses that override Start or OnDestroy
 * must call the base versions, or the hooks are never added or never removed. SendMessage forwards
 * to ConnectionManager.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public abstract class NetworkBehaviour : MonoBehaviour
{

    [JsonIgnore]
    private Dictionary<string, MethodInfo> eventDicInThis = new Dictionary<string, MethodInfo>();

    public virtual void Start()
    {
        LoadMessageEvents();
    }

    public virtual void OnDestroy()
    {
        ClearMessageEvents();
    }

    public void SendMessage(MessageOut messageOut)
    {
        ConnectionManager.SendMessage(messageOut);
    }

    public void LoadMessageEvents()
    {
        // GetMethods returns only public methods, so non-public handlers are never registered.
        var methodInfos = GetMethodsWithAttribute(this.GetType(), typeof(MessageAttribute));
        foreach (var methodInfo in methodInfos)
        {
            var atts = methodInfo.GetCustomAttributes(typeof(MessageAttribute), false);
            // A method can carry several MessageAttributes and is registered once under each name.
            foreach (MessageAttribute messageAttribute in atts)
            {
                EventManager.AddEvent(messageAttribute.messageName, this, methodInfo);
                eventDicInThis[messageAttribute.messageName] = methodInfo;
            }
        }
    }

    public void ClearMessageEvents()
    {
        foreach (KeyValuePair<string, MethodInfo> pair in eventDicInThis)
        {
            // Entries stay in eventDicInThis after removal, so a second call removes the same
            // names again.
            EventManager.RemoveEvent(pair.Key, this);
        }
    }

    private IEnumerable<MethodInfo> GetMethodsWithAttribute(Type classType, Type attributeType)
    {
        return classType.GetMethods().Where(methodInfo => methodInfo.GetCustomAttributes(attributeType, true).Length > 0);
    }

    private IEnumerable<MemberInfo> GetMembersWithAttribute(Type classType, Type attributeType)
    {
        return classType.GetMembers().Where(memberInfo => memberInfo.GetCustomAttributes(attributeType, true).Length > 0);
    }
}
