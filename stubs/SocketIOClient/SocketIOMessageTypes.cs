// Working replacement for the SocketIO4Net client: the socket.io 0.9 frame types("type:id:endpoint:data").
namespace SocketIOClient
{
    public enum SocketIOMessageTypes
    {
        Disconnect = 0,
        Connect = 1,
        Heartbeat = 2,
        Message = 3,
        JSONMessage = 4,
        Event = 5,
        ACK = 6,
        Error = 7,
        Noop = 8
    }
}
