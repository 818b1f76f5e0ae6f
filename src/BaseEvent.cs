/*
 * Base for event messages; its constructor takes the message name and log flag from the
 * EventAttribute on the concrete subclass.
 */
using Newtonsoft.Json;

public class BaseEvent
{
    [JsonIgnore] public string messageName { get; set; }
    [JsonIgnore] public bool log { get; set; }

    public BaseEvent()
    {
        // If the subclass has no EventAttribute, messageName stays null.
        foreach (var att in GetType().GetCustomAttributes(typeof(EventAttribute), false))
        {
            EventAttribute eventArtibute = (EventAttribute)att;
            this.messageName = eventArtibute.messageName;
            this.log = eventArtibute.log;
            break;
        }
    }
}
