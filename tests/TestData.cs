// Shared by the tests: a test's own copy of the stand-in servers' data, the desktop start
// past the intro video, and a log that a test reads.
using System;
using System.IO;
using Player;
using UnityEngine;

sealed class DataCopy : IDisposable
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "dorrefen-rules-" + Guid.NewGuid().ToString("N"));

	public DataCopy()
	{
		foreach (string file in Directory.GetFiles(Game.DefaultDataFolder, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(Folder, Path.GetRelativePath(Game.DefaultDataFolder, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
	}

	// The file at the server path (e.g. "dorrefen/deckManager/saveDeck.json").
	public string this[string path]
	{
		get { return File.ReadAllText(Path.Combine(Folder, path)); }
		set { File.WriteAllText(Path.Combine(Folder, path), value); }
	}

	public void Dispose()
	{
		Directory.Delete(Folder, true);
	}

	// Starts the game on the desktop, a held mouse button skipping the intro video.
	public static void StartDesktop(Game game)
	{
		game.Start();
		game.Run(0.5);
		EngineRuntime.PointerButton(0, true);
		game.Run(0.2);
		EngineRuntime.PointerButton(0, false);
	}

	// The same; true once the home screen shows.
	public static bool StartDesktopHome(Game game)
	{
		StartDesktop(game);
		return game.Run(15, () => game.Find("homeViewBindings/labelCurrentAccount") != null);
	}
}

// The game's log, which the game and the servers write from their threads and the test reads.
sealed class TestLog
{
	readonly StringWriter text = new StringWriter();
	public readonly TextWriter Writer;

	public TestLog()
	{
		Writer = TextWriter.Synchronized(text);
	}

	// The synchronized writer locks itself while it writes.
	public string Text
	{
		get { lock (Writer) return text.ToString(); }
	}
}
