using System;
using System.IO;

namespace Example
{
	// Starts the game at scene 0 and plays the script given as the first argument (or standard
	// input when it is "-"); without a script it runs the game for a few seconds.
	public static class Program
	{
		public static int Main(string[] args)
		{
			Player.NewRun(null);
			if (args.Length == 0)
			{
				Player.Run(new StringReader("wait 3\n"), Console.Out);
				return 0;
			}
			using (TextReader script = args[0] == "-" ? Console.In : File.OpenText(args[0]))
				Player.Run(script, Console.Out);
			return 0;
		}
	}
}
