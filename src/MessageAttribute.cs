using System;
using UnityEngine;

/// <summary>
///  Overview: This class mark class is used for Send/Receiver Message 
/// </summary> 
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
public class MessageAttribute : Attribute
{

    public string messageName;
    public bool log = true;

    /// <summary>
    /// messageName keys the message registry and event dispatch. log false stops the receive
    /// logging in ConnectionManager.ReceiverMessage.
    /// </summary>
    public MessageAttribute(string messageName, bool log = true)
    {
        this.messageName = messageName;
        this.log = log;
    }

    /// <summary>
    /// A one-argument call binds to this overload, and log keeps its true initializer.
    /// </summary>
    public MessageAttribute(string messageName)
    {
        this.messageName = messageName;
    }
}
