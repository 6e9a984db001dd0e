using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does Unity's part for both scenes: creates the behaviours, wires their references as the
/// inspector would, calls Start, then turns typed commands into button presses and frames.
/// </summary>
public static class Host {
	public static void Main(string[] args) {
		Time.deltaTime = 0.1f;
		if (args.Length > 0 && args[0] == "card")
			CardScene();
		else
			SlotScene();
	}

	static void SlotScene() {
		SlotMachineView view = new SlotMachineView();
		GameLogic game = new GameLogic { View = view };
		view.GameLogic = game;
		game.SendMessage("Start");
		Print(view, game);
		string[] command;
		while ((command = ReadCommand()) != null) {
			if (command[0] == "spin")
				view.PressSpin();
			else if (command[0] == "tap")
				view.TouchReel(int.Parse(command[1]));
			else if (command[0] == "double")
				game.PressDouble();
			else
				Run(command, view, game);
			Print(view, game);
		}
	}

	static void CardScene() {
		PlayingCard card = new PlayingCard { FaceUp = true };
		CardTest test = new CardTest { Card = card };
		test.SendMessage("Start");
		Console.WriteLine(card.FaceUp ? "face up" : "face down");
		string[] command;
		while ((command = ReadCommand()) != null) {
			if (command[0] == "flip")
				GUILayout.Pressed = "Flip";
			Run(command, test, card);
			Console.WriteLine(card.FaceUp ? "face up" : "face down");
		}
	}

	static string[] ReadCommand() {
		string line = Console.ReadLine();
		return line == null ? null : line.Split(' ', StringSplitOptions.RemoveEmptyEntries).DefaultIfEmpty("").ToArray();
	}

	/// <summary>"wait S" runs S seconds of frames; any other command runs one OnGUI, for a pressed button.</summary>
	static void Run(string[] command, params MonoBehaviour[] behaviours) {
		int frames = command[0] == "wait" ? (int)Math.Round(float.Parse(command[1], CultureInfo.InvariantCulture) / Time.deltaTime) : 0;
		foreach (MonoBehaviour behaviour in behaviours)
			behaviour.SendMessage("OnGUI");
		for (int i = 0; i < frames; i++) {
			foreach (MonoBehaviour behaviour in behaviours) {
				behaviour.SendMessage("Update");
				behaviour.SendMessage("OnGUI");
			}
		}
	}

	static void Print(SlotMachineView view, GameLogic game) {
		string reels = string.Join(" | ", view.Reels.Select((reel, i) => reel.Spinning ? "~ ~ ~" : string.Join(" ", view.VisibleSymbols(i))));
		HUD ui = game.UI;
		Console.WriteLine("{0} | {1} | credits {2} bet {3} win {4} | {5} | free spins {6}{7}",
			game.PlayingStateMachine.CurrentState.GetType().Name, reels, ui.Credits, game.Bet, ui.Win, ui.Notification, ui.FreeSpinsLeft,
			ui.Dialog == null ? "" : " | dialog: " + ui.Dialog);
		if (view.PlayingAnimation is ShowFreeSpinSummaryDialogAnimation summary)
			Console.WriteLine("dialog: Free spins won {0}", summary.TotalWinnings);
		// The player closes a dialog once it has been seen.
		ui.Dialog = null;
	}
}
