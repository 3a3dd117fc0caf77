// The player program: parses the options, starts the game and runs the typed commands between
// frames (stdin is read on a background thread; frames run in real time on the main thread).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace Player
{
	static class Program
	{
		static int Main(string[] args)
		{
			bool android = false;
			// The default folder is ".dorrefen-player/prefs" under the user's home folder;
			// "--prefs" replaces it.
			string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dorrefen-player", "prefs");
			string data = null;
			for (int i = 0; i < args.Length; i++)
			{
				// Any value other than "android" (in any case) selects the non-Android platform.
				// The value is consumed, so it is never read as an option.
				if (args[i] == "--platform" && i + 1 < args.Length) android = args[++i].Equals("android", StringComparison.OrdinalIgnoreCase);
				else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
				else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else
				{
					// An unknown option, or an option with no value after it, ends the program
					// here with exit code 2.
					Console.Error.WriteLine("usage: player [--platform android] [--prefs DIR] [--data DIR]");
					return 2;
				}
			}

			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null) lines.Add(line);
				// Marks the end of input, so the main loop can stop once every queued line has
				// been handled.
				lines.CompleteAdding();
			});
			// A background thread, so a ReadLine still blocked on stdin does not keep the process
			// alive after Main returns.
			reader.IsBackground = true;

			using (Game game = new Game(data, prefs, android))
			{
				game.Start();
				reader.Start();
				while (!game.Quit)
				{
					string line;
					// TryTake does not block, so a frame runs whenever no command is waiting.
					if (lines.TryTake(out line))
					{
						// "quit" is never passed to the game; it only leaves the loop.
						if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase)) break;
						string output = game.Command(line);
						if (output.Length > 0) Console.Out.WriteLine(output);
						Console.Out.Flush();
					}
					else if (lines.IsCompleted) break;
					else game.Run(0.016);
				}
				// Printed only when the game ended itself, not after "quit" or the end of stdin.
				if (game.Quit) Console.Out.WriteLine("(the game quits)");
			}
			return 0;
		}
	}
}
