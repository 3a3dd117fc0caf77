/*
 * Holds a named message whose args are a jagged array of chat rooms.
 */
namespace Dorrefen
{
    public class GlobalRoomInfoVo
    {
        public GlobalRoomInfoVo()
        { }

        public string name { get; set; }

        public ChatRoomVo[][] args { get; set; }
    }
}
