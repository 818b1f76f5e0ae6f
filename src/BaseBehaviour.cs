using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Registers the public methods marked [Event] with EventManager on Start and removes them on
/// OnDestroy, as NetworkBehaviour does for [Message].
/// </summary>
public class BaseBehaviour : NetworkBehaviour
{

    private List<string> eventNamesInThis = new List<string>();

    public override void Start()
    {
        base.Start();
        LoadEvents();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        ClearEvents();
    }

    public void PushEvent(BaseEvent baseEvent)
    {
        EventManager.PushEvent(baseEvent);
    }

    public void LoadEvents()
    {
        var methodInfos = this.GetType().GetMethods().Where(methodInfo => methodInfo.GetCustomAttributes(typeof(EventAttribute), true).Length > 0);
        foreach (var methodInfo in methodInfos)
        {
            var atts = methodInfo.GetCustomAttributes(typeof(EventAttribute), false);
            foreach (EventAttribute eventAttribute in atts)
            {
                EventManager.AddEvent(eventAttribute.messageName, this, methodInfo);
                eventNamesInThis.Add(eventAttribute.messageName);
            }
        }
    }

    public void ClearEvents()
    {
        foreach (string eventName in eventNamesInThis)
        {
            EventManager.RemoveEvent(eventName, this);
        }
        eventNamesInThis.Clear();
    }
}
