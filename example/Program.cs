// The start: registers the scenes, loads main_menu and runs the game with the console view.
using System;
using EngineStandIn;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		SceneManager.LoadScene("main_menu");
		ConsoleView.Run(Console.In, Console.Out);
	}
}
