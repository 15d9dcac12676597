// Stand-in for the in-game debug console script: commands registered by name run from typed lines
// while the console is open; what they return and the echoed log lines are printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DebugConsole
{
	public delegate object DebugCommand(params string[] args);

	static readonly Dictionary<string, DebugCommand> commands = new Dictionary<string, DebugCommand>();

	public static bool IsOpen { get; set; }

	public static void RegisterCommand(string name, DebugCommand command)
	{
		commands[name] = command;
	}

	public static void RegisterLogCallback()
	{
		Application.RegisterLogCallback(OnLog);
	}

	static void OnLog(string condition, string stackTrace, LogType type)
	{
		Print(condition);
	}

	/// <summary>Runs a typed line: its first word names the command.</summary>
	public static void Execute(string line)
	{
		if (!IsOpen) return;
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		DebugCommand command;
		if (!commands.TryGetValue(words[0], out command)) {
			Print("Unknown command: " + words[0]);
			return;
		}
		// Handlers get the whole line, the command word first.
		object result = command(words);
		if (result != null) Print(result.ToString());
	}

	static void Print(string text)
	{
		if (IsOpen) Console.WriteLine("> " + text);
	}
}
