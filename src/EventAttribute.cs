/*
 * Attribute that tags an event class or handler method with a message name and a log flag, which
 * defaults to true.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
public class EventAttribute : Attribute
{
    public string messageName { get; set; }
    public bool log { get; set; }

    public EventAttribute(string messageName, bool log = true)
    {
        this.messageName = messageName;
        this.log = log;
    }
}
