using System;
using UnityEngine;

// The start: does the host's part of Unity. Usage: dotnet run --project play -- [SAVE_DIR]
public static class Program {
	public static void Main(string[] args) {
		Host.Start(args.Length > 0 ? args[0] : "save");
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			Console.Write(Host.Run(line));
		}
	}
}
