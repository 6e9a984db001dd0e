/*
 * Scene builds a fresh slot scene for each test: it replaces the three singletons, fixes frames at
 * 0.1 s, wires the view to the logic and sends Start, then offers helpers to set strips, script
 * rolls and step frames. Tests run one at a time because they share those static instances and
 * Time.deltaTime.
 */
using System;
using System.Linq;
using Engine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The slot scene as the host starts it, with new singletons and frames of 0.1 s.</summary>
public class Scene {
	/// <summary>
	/// Each string is one reel's strip. With every reel at position 0, Sevens shows 7 on the top
	/// row of the first three reels, and Losing shows a different symbol on the first two reels in
	/// every row.
	/// </summary>
	public static readonly string[] Sevens = { "7 A K", "7 K Q", "7 Q A", "A K Q", "K Q A" };
	public static readonly string[] Losing = { "A K Q", "K Q A", "Q A K", "A K Q", "K Q A" };

	public SlotMachineView View = new SlotMachineView();
	public GameLogic Game = new GameLogic();
	public User User;

	public Scene() {
		UserManager.Instance = new UserManager();
		StatsManager.Instance = new StatsManager();
		SlotsAudioManager.Instance = new SlotsAudioManager();
		User = UserManager.Instance.User;
		Time.deltaTime = 0.1f;
		Game.View = View;
		View.GameLogic = Game;
		Game.SendMessage("Start");
	}

	public SlotMachineConfig Config { get { return Game.CurrentSlotMachine.Config; } }

	public string State { get { return Game.PlayingStateMachine.CurrentState.GetType().Name; } }

	public bool Sound { get { return SlotsAudioManager.Instance.Playing.Contains("Classic/AnticipationBuildup"); } }

	/// <summary>Sets each reel's strip; each reel's position is the next roll, the last one repeating.</summary>
	public void Strips(int[] rolls, params string[] reels) {
		Config.Layout = reels.Select(r => r.Split(' ').ToList()).ToList();
		Game.CurrentSlotMachine.Random = new Rolls(rolls);
	}

	public bool Stopped(params int[] reels) {
		return reels.All(r => !View.Reels[r].Spinning);
	}

	public void Wait(float seconds) {
		// Each step updates the view before the logic; 1.2 s gives 12 steps.
		for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
			View.SendMessage("Update");
			Game.SendMessage("Update");
		}
	}

	public void WaitFor(Func<bool> done) {
		// Polls for at most 300 steps of 0.1 s, that is 30 s of frames, then asserts, so a
		// condition that is never met fails the test instead of hanging.
		for (int i = 0; i < 300 && !done(); i++)
			Wait(0.1f);
		Assert.True(done());
	}

	public void WaitFor(string state) {
		WaitFor(() => State == state);
	}

	class Rolls : Random {
		private int[] Values;
		private int Rolled;

		public Rolls(int[] values) { Values = values; }

		/// <summary>
		/// The maxValue bound is ignored. With rolls {0, 0, 0, 0, 0, 3}, the first five calls give
		/// 0 and every later call gives 3.
		/// </summary>
		public override int Next(int maxValue) { return Values[Math.Min(Rolled++, Values.Length - 1)]; }
	}
}
