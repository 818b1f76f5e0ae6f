/*
 * Base of incoming server messages, carrying status, msg and accessToken from the body. After
 * parsing, ConnectionManager calls Execute and then PushEventThis.
 */
using UnityEngine;

public abstract class MessageIn : MessageBase
{
    public int status { get; set; }
    public string msg { get; set; }
    public string accessToken { get; set; }

    public virtual void Execute()
    {

    }

    public bool IsSuccess()
    {
        // A status of zero counts as success, and any other value counts as failure.
        return status == 0;
    }

    public void SendMessage(MessageOut messageOut)
    {
        ConnectionManager.SendMessage(messageOut);
    }

    public void PushEventThis()
    {
        // Listeners registered under this message's name receive the message itself as the single
        // event argument.
        EventManager.PushEvent(this.messageName, new object[] { this });
    }
}
