/*
 * Holds one chat line with its type, sender id, colored name and colored text, stamped with the
 * local time it was created. A static counter shared by every instance is raised before it is
 * copied into messageId, so ids run 1, 2, 3 in creation order.
 */
using System;

namespace Dorrefen
{
    public class ChatMessageVo
    {
        protected static int counter = 0;
        public int messageId;
        public DateTime timeStamp;

        public string type;

        public string entryUserId;
        public string coloredName;
        public string coloredText;

        public ChatMessageVo(string type, string entryUserId, string coloredName, string coloredText)
        {
            ChatMessageVo.counter ++;
            this.type = type;
            this.timeStamp = DateTime.Now;
            this.messageId = counter;
            this.entryUserId = entryUserId;
            this.coloredName = coloredName;
            this.coloredText = coloredText;
        }

    }
}
