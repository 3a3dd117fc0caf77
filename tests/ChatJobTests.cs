// The chat: on Android the chat server refuses the login's chat token, the game fetches a
// new one and logs in; in the opened chat a message goes to the room and comes back, and a player
// blocked from the player list leaves it.
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Both tests drive the Android UI through text commands. They then compare the events the chat
/// server received, by name and JSON data, in the order they arrived.
/// </summary>
public class ChatJobTests
{
	[Fact]
	public void AndroidChatLogsInWithANewTokenSendsToTheRoomAndBlocksAPlayer()
	{
		using (Game game = new Game(android: true, log: TextWriter.Null))
		{
			game.Start();
			// Makes the chat server refuse the login reply's token, so the loginSocket awaited
			// next must carry the newer "chat-token-tester-2".
			game.Chat.RejectedTokens.Add("chat-token-tester");
			Assert.True(game.Run(20, () => game.Chat.Events.Any(e => e.Name == "loginSocket" && e.Data.Contains("chat-token-tester-2"))), game.Screen());
			// The newer token was requested from the game server's createNewChatAccessToken path.
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/home/createNewChatAccessToken");
			Assert.True(game.Run(5, () => game.Get<UIPopupList>("popupListRooms").value == "Room: English 1"), game.Screen());

			game.Command("click buttonOpenChat");
			// Three users are listed before blocking; the count must fall to two once Aldo is
			// blocked.
			Assert.Equal("3 players online", game.Get<UILabel>("labelUserCount").text);
			game.Command("type inputNewMessages Hello room");
			Assert.True(game.Run(3, () => game.Objects().Any(g => g.name == "labelText" && g.GetComponent<UILabel>().text.Contains("Hello room"))), game.Screen());

			game.Command("click clickAndDragChatPlayers/ChatPlayerEntry0/labelPlayer");
			Assert.Equal("Aldo", game.Get<UILabel>("labelActionPlayerName").text);
			game.Command("click buttonBlockPlayer");
			// Only waits for the blockUser event; the assertion below checks it together with the
			// room message, in order.
			game.Run(1, () => game.Chat.Events.Any(e => e.Name == "blockUser"));

			Assert.Equal(new[] { "{\"text\":\"Hello room\"}", "{\"blockedUserId\":\"2001\"}" },
				game.Chat.Events.Where(e => e.Name == "sendRoomMessage" || e.Name == "blockUser").Select(e => e.Data));
			Assert.Equal("2 players online", game.Get<UILabel>("labelUserCount").text);
			Assert.DoesNotContain(game.Objects(), g => g.name == "labelPlayer" && g.GetComponent<UILabel>().text == "Aldo");
		}
	}

	[Fact]
	public void AWhisperTargetPickedWhileTheGuildIsSelectedGetsAPrivateMessage()
	{
		using (DataCopy data = new DataCopy())
		{
			// Sets the chat guild id to "guild-1" in this copy of the login reply only, before
			// Game reads its data from data.Folder.
			data["dorrefen/mobileAccount/login.json"] = data["dorrefen/mobileAccount/login.json"].Replace("\"chatGuildId\": null", "\"chatGuildId\": \"guild-1\"");
			using (Game game = new Game(data.Folder, android: true, log: TextWriter.Null))
			{
				game.Start();
				Assert.True(game.Run(20, () => game.Find("popupListRooms") != null && game.Get<UIPopupList>("popupListRooms").value == "Room: English 1"), game.Screen());
				game.Command("click buttonOpenChat");
				game.Command("click radioButtonToGuild");
				game.Command("click buttonOpenWhisperDropdown");
				// Picks the second whisper target, the player whose id 2002 must appear in the
				// private message.
				game.Command("click clickAndDragWhisperTargets/ChatPlayerEntry1/labelPlayer");
				game.Command("type inputNewMessages Hi Brina");
				Assert.True(game.Run(3, () => game.Chat.Events.Any(e => e.Name.StartsWith("send"))), game.Screen());

				// Exactly one send event may appear: a private message to 2002, not a guild or
				// room message.
				Assert.Equal(new[] { "sendPrivateMessage {\"targetUserId\":\"2002\",\"text\":\"Hi Brina\"}" },
					game.Chat.Events.Where(e => e.Name.StartsWith("send")).Select(e => e.Name + " " + e.Data));
			}
		}
	}
}
