/*
 * GameLogic holds the slot scene's shared state: the machine built from the embedded Machine.json,
 * the player's bet, the spin-button lock and the flags the state flow toggles, while HUD records
 * what the screen would show. Start needs View set first, since it adds one SlotReel to View for
 * each reel strip before it creates the main state machine in IdleGameState. PlayingStateMachine
 * gives the free-spin machine while one exists and the main machine otherwise, so the view and the
 * HUD follow whichever run is active.
 */
using System;
using System.IO;
using System.Text.Json;
using Engine;
using UnityEngine;

/// <summary>The slot screen's HUD: each call keeps what it shows.</summary>
public class HUD {
	public double Credits, Win, Exp, MachineExp;
	public int FreeSpinsLeft, Doobers;
	public string Notification = "";
	public string Dialog;

	public void DisplayOutOfCreditsDialog() { Dialog = "Out of credits"; }
	public void UpdateExp(double exp) { Exp = exp; }
	public void UpdateMachineExp(double exp) { MachineExp = exp; }
	public void ShowFreeSpinCount(int count) { FreeSpinsLeft = count; }
	public void UpdateNotif(string text) { Notification = text; }
	public void UpdateWin(double win) { Win = win; }
	/// <summary>
	/// animate is ignored; the credits are stored at once.
	/// </summary>
	public void UpdateCredits(double credits, bool animate) { Credits = credits; }
	public void SpinExp(int doobers) { Doobers = doobers; }
}

public class ProgressMeter {
	public string NamespacedResource;
	public float StepAnimationTime = 1;
	public float ResetAnimationTime = 1;
}

public class GameLogic : MonoBehaviour {
	public SlotMachineView View;
	public HUD UI = new HUD();
	public ProgressMeter ProgressMeter = new ProgressMeter();
	public SlotsStateMachine StateMachine;
	public AutoSpinSlotsStateMachine FreeSpinStateMachine;
	public SlotMachine CurrentSlotMachine;
	public double Bet;
	public double MinQualifyingBet;
	public float SpinSpeedModifier = 1;
	/// <summary>
	/// Update lowers this by Time.deltaTime each frame and lets it go below zero; the view's
	/// PressSpin accepts a press only when it is zero or less.
	/// </summary>
	public float SpinLockTime;
	public bool InMachineProgressionEnabled;
	public bool SecondaryUIEnabled;
	public bool DoubleOrNothingOffered;
	public bool WatchToEarnShown;
	public bool ProgressiveUIModified;

	public event Action OnDoubleOrNothing;

	public SlotMachineConfig CurrentPrimarySlotConfig {
		get { return CurrentSlotMachine.Config; }
	}

	public SlotsStateMachine PlayingStateMachine {
		// Between StartFreeSpins and EndFreeSpins this returns the free-spin machine; once
		// EndFreeSpins sets that field to null, the main machine is returned again.
		get { return FreeSpinStateMachine ?? StateMachine; }
	}

	void Start() {
		// IncludeFields is needed because SlotMachineConfig keeps its data in public fields, which
		// System.Text.Json skips by default.
		using (Stream data = typeof(GameLogic).Assembly.GetManifestResourceStream("Machine.json"))
			CurrentSlotMachine = new SlotMachine(JsonSerializer.Deserialize<SlotMachineConfig>(data, new JsonSerializerOptions { IncludeFields = true }));
		// One reel is added per strip, so View.Reels and Config.Layout share indexes; sending
		// Start twice would add a second set of reels.
		foreach (var strip in CurrentSlotMachine.Config.Layout)
			View.Reels.Add(new SlotReel());
		User user = UserManager.Instance.User;
		// The bet is copied once here, so later changes to user.BetAmount do not change Bet.
		Bet = user.BetAmount;
		UI.UpdateCredits(user.Credits, false);
		StateMachine = new SlotsStateMachine(CurrentSlotMachine, user, View, this);
		StateMachine.TransitionTo(new IdleGameState());
	}

	void Update() {
		SpinLockTime -= Time.deltaTime;
	}

	public void LockSpinButton(float seconds) {
		SpinLockTime = seconds;
	}

	public void ToggleDoubleOrNothing(bool show) {
		DoubleOrNothingOffered = show;
	}

	public void ToggleWatchToEarn(bool show) {
		WatchToEarnShown = show;
	}

	public void ModifyProgressiveUI(bool modified) {
		ProgressiveUIModified = modified;
	}

	public void PressDouble() {
		// The press does nothing unless the offer flag is set and a handler is subscribed.
		if (DoubleOrNothingOffered && OnDoubleOrNothing != null)
			OnDoubleOrNothing();
	}

	/// <summary>The free-spin run plays on its own machine while this one waits in CheckBonusGameState.</summary>
	public void StartFreeSpins() {
		// The run shares the machine, user and view with the main run, so its FreeSpin counts and
		// credits land on the same user.
		FreeSpinStateMachine = new AutoSpinSlotsStateMachine(CurrentSlotMachine, StateMachine.User, View, this);
		FreeSpinStateMachine.TransitionTo(new SpinningGameState());
	}

	public void EndFreeSpins() {
		// TotalWinnings is read before the run is dropped; the main machine then waits until the
		// queued animations, this summary included, have played before it checks for a big win.
		View.DisplayAnimation(new ShowFreeSpinSummaryDialogAnimation { TotalWinnings = FreeSpinStateMachine.TotalWinnings });
		FreeSpinStateMachine.TransitionTo(null);
		FreeSpinStateMachine = null;
		StateMachine.TransitionTo(new WaitGameState(new CheckForBigWinAnimationState()));
	}
}
