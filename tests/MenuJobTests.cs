// The global menu, achievements, the animation test screen and exit: on the desktop the
// menu opens the deck editor, whose owned cards unlock a Steam achievement from the card data; the
// menu leads home, the home screen's button to the animation test screen, which plays an effect;
// the exit button asks and quits.
using System.IO;
using System.Linq;
using Player;
using Steamworks;
using UnityEngine;
using Xunit;

public class MenuJobTests
{
	[Fact]
	public void DesktopMenuDeckEditorAchievementAnimationTestAndExit()
	{
		// A data copy in which the player owns card 5, which the achievement ACH_PALE_SERAPH needs.
		using DataCopy copy = new DataCopy();
		string data = copy.Folder;
		File.WriteAllText(Path.Combine(data, "dorrefen", "deckManager", "showDeckManager.json"), "{\"success\": true, \"data\": {\"forceReload\": false, " +
			"\"ownedCards\": [{\"itemId\": 5, \"useableQuantity\": 1, \"ownedQuantity\": 1, \"locked\": false}], " +
			"\"currentDeck\": {\"playerDeckId\": 1, \"deckCards\": [5], \"slot\": 1, \"name\": \"Deck 1\", \"isAttackDeck\": true, \"isDefensiveDeck\": true}}}");
		using (Game game = new Game(data, log: TextWriter.Null))
		{
			DataCopy.StartDesktop(game);
			Assert.True(game.Run(15, () => game.Find("homeViewBindings/buttonAnimationTest") != null), game.Screen());

			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuDeckEditor");
			Assert.True(game.Run(5, () => SteamUserStats.Achieved.Contains("ACH_PALE_SERAPH")), game.Screen());
			Assert.Equal("deckEditorDesktop", Application.loadedLevelName);
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/deckManager/showDeckManager");

			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuHome");
			Assert.True(game.Run(5, () => game.Find("homeViewBindings/buttonAnimationTest") != null), game.Screen());
			game.Command("click buttonAnimationTest");
			Assert.True(game.Run(5, () => game.Find("buttonPlaySingleEffect") != null), game.Screen());
			game.Command("click radioboxSpeedDouble");
			game.Command("click buttonPlaySingleEffect");
			Assert.Equal("3", game.Get<UILabel>("panel3dFight/prefabDamageNumbers(Clone)").text);
			Assert.False(game.Get<UIToggle>("radioboxSpeedNormal").value);
			Assert.Equal(2f, Dorrefen.GlobalAppSettings.animationSpeedScale);

			game.Command("click buttonShowExitGame");
			Assert.NotNull(game.Find("panelExitGame/buttonExitGame"));
			game.Command("click buttonExitGame");
			Assert.True(game.Quit);
		}
	}
}
