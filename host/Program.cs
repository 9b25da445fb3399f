/*
 * Console start: dotnet run --project host -- [--data DIR] [--pc] [--scene N], then commands on
 * standard input, one a line (see README).
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args) {
		string data = "data";
		bool pc = false;
		int scene = 0;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--pc") pc = true;
			else if (args[i] == "--scene") scene = int.Parse(args[++i]);
		}
		Debug.Sink = message => Console.WriteLine("log: " + message);
		Host.Start(Path.GetFullPath(data), pc, scene);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit" && !Application.quitRequested) {
			try {
				Console.Write(Host.Execute(line));
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
		return 0;
	}
}
