using System;

/// <summary>
/// Starts the game at the splash level (or at the level named on the command line) and plays it
/// with the commands typed on standard input, one per line.
/// </summary>
public class Program {
	public static void Main(string[] args) {
		Driver driver = new Driver();
		Console.Write(driver.Start(args.Length > 0 ? args[0] : Levels.Splash));
		string line;
		while (!driver.Quit && (line = Console.ReadLine()) != null) {
			Console.Write(driver.Run(line));
		}
	}
}
