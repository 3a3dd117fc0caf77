/*
 * Keeps a room's users in a list sorted by name. InitAndSortUserListFormUserArray builds that list
 * from the users array and must run before InsertChatUser, because until then userList is null.
 */
using System;
using System.Collections.Generic;

namespace Dorrefen{
	public class ChatRoomVo {
		public string roomName { get; set; }
		public string displayName { get; set; }
		public string locale { get; set; }
		public ChatUserVo[] users { get; set; }

		public CustomList<ChatUserVo> userList { get; set; }

		/// <summary>
		/// Replaces userList with a new one, so users added earlier through InsertChatUser are
		/// dropped.
		/// </summary>
		public void InitAndSortUserListFormUserArray(){		
			userList = new CustomList<ChatUserVo> ();
			foreach (ChatUserVo user in users) {
				userList.Add (user);		
			}
					
			userList.Sort (new UserComparerer ());
		}
	
		public void InsertChatUser(ChatUserVo chatUser){
			userList.Add (chatUser);
			userList.Sort (new UserComparerer ());
		}

		public ChatRoomVo() {
			
		}

		private class UserComparerer : IComparer<ChatUserVo>{
			public int Compare(ChatUserVo user1, ChatUserVo user2){
				// Orders by userName using culture-aware String.Compare; a null name sorts before
				// any text.
				return String.Compare(user1.userName, user2.userName);
			}
		}
	}
}
