/*
 * Envelope sent on the "msg" event: name picks the registered message type, and body holds the
 * message object, whose fields are serialized in place.
 */
using UnityEngine;

public class MessageData
{
    public string name { get; set; }
    public object body { get; set; }

    public MessageData(string messageName, MessageBase messageBody)
    {
        this.name = messageName;
        this.body = messageBody;
    }
}
