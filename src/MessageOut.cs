/*
 * Base of outgoing messages. ConnectionManager registers its subclasses by type and sends them
 * wrapped in MessageData.
 */
using UnityEngine;

public abstract class MessageOut : MessageBase
{

    protected MessageOut()
    {
    }

}
