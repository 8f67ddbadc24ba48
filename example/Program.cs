// Starts the game and reads typed commands, one a line, printing the screen after each.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Console.WriteLine("commands: tap, click NAME, back, wait SECONDS");
		Host.Start();
		Console.Write(Host.Screen());
		string line;
		while(!Application.HasQuit && (line = Console.ReadLine()) != null)
		{
			if(line.Trim().Length > 0)
			{
				Console.Write(Host.Run(line));
			}
		}
	}
}
