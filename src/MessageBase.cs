/*
 * Common base of the socket messages. Its constructor copies the name and log flag from the
 * subclass's MessageAttribute, so each instance knows its routing name and whether it is logged.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using UnityEngine;

[Serializable]
public class MessageBase
{
    /// <summary>
    /// Both properties are JsonIgnore, so they never travel in a body; the name travels in
    /// MessageData instead.
    /// </summary>
    [JsonIgnore]
    public string messageName { get; set; }
    /// <summary>
    /// DefaultValue is metadata only, so log starts false until the constructor copies it from an
    /// attribute.
    /// </summary>
    [DefaultValue(true), JsonIgnore]
    public bool log { get; set; }

    public MessageBase()
    {
        object[] atts = GetType().GetCustomAttributes(typeof(MessageAttribute), false);

        // Only the first attribute found is used. With none, messageName stays null and log stays
        // false.
        for (int i = 0; i < atts.Length; i++)
        {
            MessageAttribute messageAttribute = (MessageAttribute)atts[i];

            this.messageName = messageAttribute.messageName;
            this.log = messageAttribute.log;
            break;
        }

    }
}
