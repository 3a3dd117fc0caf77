// Working replacement for the SocketIO4Net client: a received socket.io 0.9 frame
// ("type:id:endpoint:data"), and the event payload {"name":..,"args":[..]} it may carry.
using System.Text.Json;

namespace SocketIOClient.Messages
{
    public interface IMessage
    {
        SocketIOMessageTypes MessageType { get; }

        /// <summary>The data part of the frame: for an event the JSON {"name":..,"args":[..]}.</summary>
        string MessageText { get; }

        /// <summary>The parsed event payload; null for frames that are no event.</summary>
        JsonEncodedEventMessage Json { get; }
    }

    public class JsonEncodedEventMessage
    {
        public string name { get; set; }

        public object[] args { get; set; }
    }

    public class Message : IMessage
    {
        public SocketIOMessageTypes MessageType { get; protected set; }

        public string MessageText { get; protected set; }

        public JsonEncodedEventMessage Json { get; protected set; }

        internal static Message Parse(string frame)
        {
            string[] parts = frame.Split(':', 4);
            var message = new Message();
            message.MessageType = (SocketIOMessageTypes)int.Parse(parts[0]);
            message.MessageText = parts.Length > 3 ? parts[3] : string.Empty;
            if (message.MessageType == SocketIOMessageTypes.Event)
                message.Json = JsonSerializer.Deserialize<JsonEncodedEventMessage>(message.MessageText);
            return message;
        }
    }

    public class DisconnectMessage : Message
    {
        public DisconnectMessage()
        {
            MessageType = SocketIOMessageTypes.Disconnect;
            MessageText = string.Empty;
        }
    }
}
