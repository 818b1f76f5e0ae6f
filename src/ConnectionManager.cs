/*
 * Keeps one Socket.IO connection to the game server and routes typed JSON messages over its "msg"
 * event. InitConnection first scans the game assembly for MessageBase subclasses carrying
 * MessageAttribute and fills the name/type maps, then opens the socket. SendMessage looks up an
 * outgoing type's name and emits it wrapped in MessageData. OnMessage does the reverse: it parses
 * the body into the registered incoming type and runs it. The first connect sends CSInitSession,
 * and JsonDotNetEncoder makes the socket encode packets with Json.NET.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using BestHTTP;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.JsonEncoders;
using BestHTTP.SocketIO.Transports;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
///  Overview: This class manager connection socket. 
/// </summary>
public class ConnectionManager : Singleton<ConnectionManager>
{
    private static string TAG = typeof(ConnectionManager).Name;

    private static bool loginedInServer = false;

    public string MESSAGE = "message";

    /// <summary>
    /// messageInMap resolves incoming names to types for OnMessage. messageOutNameMap gives
    /// SendMessage the wire name of an outgoing type. messageOutMap is filled alongside it.
    /// </summary>
    private static Dictionary<string, Type> messageInMap = new Dictionary<string, Type>();
    private static Dictionary<Type, string> messageOutNameMap = new Dictionary<Type, string>();
    private static Dictionary<string, Type> messageOutMap = new Dictionary<string, Type>();

    public static SocketManager socketManager;
    public static Socket socket;

    private static SocketOptions options;

    public static void InitConnection()
    {
        try
        {
            AppUtils.Log("ConnectionManager: InitConnection");
            Instance.Init();
            // The maps must be filled before the socket opens, because the connect handler sends
            // CSInitSession at once and SendMessage needs its registered name.
            LoadAllMessage();

            MakeConnection();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public override void Init()
    {
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        AppUtils.Log("ConnectionManager: OnDestroy");
        if (socketManager != null)
        {
            socketManager.Close();
        }
    }

    private static void LoadAllMessage()
    {
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        foreach (Assembly assembly in assemblies)
        {
            // Only assemblies whose name contains Assembly-CSharp are scanned, so message types
            // defined in other assemblies are never registered.
            if (assembly.FullName.Contains("Assembly-CSharp"))
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsSubclassOf(typeof(MessageBase)))
                    {
                        object[] attrs = type.GetCustomAttributes(typeof(MessageAttribute), false);
                        foreach (object att in attrs)
                        {
                            if (att is MessageAttribute m)
                            {
                                AppUtils.Log("ConnectionManager: Load Message: " + m.messageName);
                                if (type.IsSubclassOf(typeof(MessageOut)))
                                {
                                    // Dictionary.Add throws on a name already present. Two
                                    // outgoing types sharing a name, or a second InitConnection,
                                    // therefore stop the scan, and InitConnection's catch logs it
                                    // before MakeConnection runs.
                                    messageOutMap.Add(m.messageName, type);
                                    messageOutNameMap.Add(type, m.messageName);
                                }
                                else if (type.IsSubclassOf(typeof(MessageIn)))
                                {
                                    messageInMap.Add(m.messageName, type);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private static void MakeConnection()
    {
        // A new manager is built only when none exists or its socket is no longer open.
        if (socketManager == null || !socketManager.GetSocket().IsOpen)
        {
            AppUtils.Log("ConnectionManager: MakeConnection");
            options = new SocketOptions();
            options.AutoConnect = true;
            // Connects straight over WebSocket, without a polling transport first.
            options.ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;
            options.Timeout = TimeSpan.FromSeconds(20);
            socketManager = new SocketManager(new Uri("http://203.0.113.10:8558/socket.io/"), options);
            socketManager.Encoder = new JsonDotNetEncoder();

            socket = socketManager.GetSocket();

            // "connect" is bound with Once, so only the first connection sends the session
            // message. Later reconnects go through OnReconnect, which does not send it.
            socket.Once("connect", OnConnect);
            socket.On("disconnect", OnDisconnect);
            socket.On("reconnecting", OnReconnecting);
            socket.On("reconnect", OnReconnect);
            socket.On("msg", OnMessage);

            socketManager.Open();
        }
    }

    static void OnConnect(Socket socket, Packet packet, System.Object[] args)
    {
        AppUtils.Log("ConnectionManager: OnConnect");
        LoadSession();

        SendMessage(new CSInitSession());
    }

    static void OnReconnecting(Socket socket, Packet packet, params System.Object[] args)
    {
        AppUtils.Log("ConnectionManager: OnReconnecting");
    }

    static void OnReconnect(Socket socket, Packet packet, System.Object[] args)
    {
        AppUtils.Log("ConnectionManager: OnReconnect");
        LoadSession();
    }

    static void OnDisconnect(Socket socket, Packet packet, System.Object[] args)
    {
        AppUtils.Log("ConnectionManager: OnDisconnect");
    }

    static void LoadSession()
    {

    }

    static void OnMessage(Socket socket, Packet packet, System.Object[] args)
    {
        try
        {
            // args[0] is the JSON text of a MessageData: name selects the type and body carries
            // its fields.
            MessageData data = JsonConvert.DeserializeObject<MessageData>(args[0].ToString());
            // An unregistered name makes the indexer throw KeyNotFoundException, which the catch
            // below logs along with the raw message.
            Type type = messageInMap[data.name];
            if (type != null)
            {
                // body is turned back into text and parsed into the concrete MessageIn type. The
                // MessageBase constructor runs during parsing and sets messageName and log from
                // that type's attribute.
                MessageIn message = (MessageIn)JsonConvert.DeserializeObject(data.body.ToString(), type);
                ReceiverMessage(message);
            }
            else
            {
                AppUtils.Log("ConnectionManager: Could not find handler for message: " + args[0].ToString());
            }
        }
        catch (Exception e)
        {
            AppUtils.Log("ConnectionManager: Error when handler for message: " + args[0].ToString());
            Debug.LogException(e);
        }
    }
    public static void ReceiverMessage(MessageIn messageIn)
    {
        if (messageIn.log)
        {
            AppUtils.Log("ConnectionManager: Receiver message: " + messageIn.messageName + " | " + JsonConvert.SerializeObject(messageIn));
        }
        // Execute runs the message's own handling before PushEventThis notifies listeners under
        // its name, so listeners see state that Execute has already updated (for example, a saved
        // app config).
        messageIn.Execute();
        messageIn.PushEventThis();
    }

    public static void SendMessage(MessageOut messageOut)
    {
        try
        {
            AppUtils.Log("messageOut.GetType()=" + messageOut.GetType());
            // Only types registered by LoadAllMessage have a name here. Any other type, or a call
            // made while socket is still null, throws and is only logged.
            string messageName = messageOutNameMap[messageOut.GetType()];
            MessageData data = new MessageData(messageName, messageOut);
            // The envelope is emitted as a single JSON string argument of "msg", which is the
            // shape OnMessage reads back from args[0].
            socket.Emit("msg", JsonConvert.SerializeObject(data));
            AppUtils.Log("ConnectionManager: Send message: " + messageName + " | " + JsonConvert.SerializeObject(messageOut));
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}

/// <summary>
///  Overview: This class is used to encode/decode packet.
/// </summary>
public sealed class JsonDotNetEncoder : IJsonEncoder
{
    /// <summary>
    /// Socket.IO packets are JSON arrays, so they are decoded into a list of objects and encoded
    /// back from one.
    /// </summary>
    public List<object> Decode(string json)
    {
        return JsonConvert.DeserializeObject<List<object>>(json);
    }

    public string Encode(List<object> obj)
    {
        return JsonConvert.SerializeObject(obj);
    }
}
