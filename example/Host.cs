// Does the engine's part for the game: starts it, runs frames at a fixed step, turns typed commands
// into touches, button presses and the back key, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Host
{
	public const float Step = 1.0f / 60.0f;

	/// <summary>
	/// Boots the Preload scene and runs the frames that bring up the Game scene's first screen.
	/// </summary>
	public static void Start()
	{
		Scenes.Register();
		Application.Boot("Preload");
		Frames(3);
	}

	public static void Frames(int count)
	{
		for(int i = 0; i < count && !Application.HasQuit; i++)
		{
			Application.RunFrame(Step);
		}
	}

	/// <summary>
	/// Runs one command (tap, click NAME, back, wait SECONDS) and returns the screen after it.
	/// </summary>
	public static string Run(string command)
	{
		string[] words = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words[1].Trim() : "";
		switch(words.Length == 0 ? "" : words[0])
		{
			case "tap":
				if(Scenes.Logic.gameObject.activeInHierarchy)
				{
					Scenes.Logic.gameObject.SendMessage("OnTouchDown");
				}
				Frames(1);
				break;
			case "click":
				foreach(ScreenBase screen in Scenes.Screens)
				{
					if(screen.gameObject.activeSelf)
					{
						screen.gameObject.SendMessage("OnClick" + argument);
					}
				}
				Frames(1);
				break;
			case "back":
				Input.ReleaseKey(KeyCode.Escape);
				Frames(1);
				break;
			case "wait":
				Frames((int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / Step));
				break;
			default:
				return "commands: tap, click NAME, back, wait SECONDS\n";
		}
		return Screen();
	}

	/// <summary>
	/// The screens in view, every active text that is not fully transparent, the colour of the presented Simon
	/// Says gem while it shows, and the gems in play from the bottom up, the current one in brackets.
	/// </summary>
	public static string Screen()
	{
		StringBuilder print = new StringBuilder();
		List<string> screens = new List<string>();
		foreach(ScreenBase screen in Scenes.Screens)
		{
			if(screen.gameObject.activeSelf)
			{
				screens.Add(screen.name);
			}
		}
		print.AppendLine("== screen: " + string.Join(" + ", screens) + " ==");
		foreach(tk2dTextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
		{
			if(text.color.a > 0)
			{
				print.AppendLine(text.name + ": " + text.text);
			}
		}
		if(Scenes.Logic.SimonSaySprite.gameObject.activeInHierarchy)
		{
			print.AppendLine("presented: " + Scenes.Logic.SimonSaySprite.spriteName.Replace("Large", ""));
		}
		List<GemSlot> gems = new List<GemSlot>();
		foreach(GemSlot gem in UnityEngine.Object.FindObjectsOfType(typeof(GemSlot)))
		{
			gems.Add(gem);
		}
		if(gems.Count > 0)
		{
			gems.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
			List<string> colours = new List<string>();
			foreach(GemSlot gem in gems)
			{
				colours.Add(gem == gems[gems.Count - 1] ? "[" + gem.SpriteObj.spriteName + "]" : gem.SpriteObj.spriteName);
			}
			print.AppendLine("gems: " + string.Join(" ", colours));
		}
		return print.ToString();
	}
}
