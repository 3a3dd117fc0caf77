// The chat adapter's reconnect: when the chat server drops the connection and is back within the
// socket's own retries, the chat logs in again with its credentials and is ready.
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class ChatReconnectTests
{
	[Fact]
	public void AfterAShortChatServerOutageTheChatLogsInAgain()
	{
		using (Game game = new Game(android: true, log: TextWriter.Null))
		{
			game.Start();
			Assert.True(game.Run(20, () => game.Chat.Events.Any(e => e.Name == "loginSocket") && Shows(game, "")), game.Screen());
			game.Chat.Stop();
			Assert.True(game.Run(2, () => Shows(game, "No connection to the chat")), game.Screen());
			game.Chat.Start();

			Assert.True(game.Run(5, () => game.Chat.Events.Count(e => e.Name == "loginSocket") == 2 && Shows(game, "")), game.Screen());
			Assert.All(game.Chat.Events.Where(e => e.Name == "loginSocket"), e => Assert.Contains("\"accessToken\":\"chat-token-tester\"", e.Data));
		}
	}

	// The chat's state line (empty once the chat is ready).
	static bool Shows(Game game, string text)
	{
		return game.Get<UILabel>("labelChatErrorMessage").text == text;
	}
}
