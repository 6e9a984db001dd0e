using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;

public class TimerEntry {
	public float Time;
	public bool Valid = true;
	public Action Action;
}

/// <summary>Reels stopped with the same SyncReelStopData land as one stop.</summary>
public class SyncReelStopData {
	public List<int> Reels = new List<int>();
}

public class ReelTouchedEventArgs : EventArgs {
	public int ReelIndex;
}

public class SpinCompleteEventArgs : EventArgs { }

public class SlotReel {
	public int Position;
	public bool Spinning;
	public bool Highlighted;
	public List<Resource> ResourceGrantSymbols;
}

/// <summary>
/// The slot screen. What Unity would draw is kept here as the view's own state; the current spin is
/// the one of whichever state machine GameLogic is playing.
/// </summary>
public class SlotMachineView : MonoBehaviour {
	public GameLogic GameLogic;
	public List<SlotReel> Reels = new List<SlotReel>();
	public List<TimerEntry> Timers = new List<TimerEntry>();
	public Queue<SlotAnimation> Animations = new Queue<SlotAnimation>();
	public SlotAnimation PlayingAnimation;
	public List<SyncReelStopData> Stops = new List<SyncReelStopData>();
	public bool DragModeEnabled;
	public bool ShowWinStreakAnticipation;
	public float ReelSpeed = 1;

	private float AnimationTimeLeft;
	private System.Random Random = new System.Random();

	public event EventHandler OnSpin;
	public event EventHandler<ReelTouchedEventArgs> OnReelTouched;
	public event EventHandler<SpinCompleteEventArgs> OnSpinComplete;
	/// <summary>Raised on every Update once the queued animations have played.</summary>
	public event EventHandler OnAnimationsPlayed;

	public string MachineName {
		get { return GameLogic.CurrentSlotMachine.Config.Name; }
	}

	private Spin LastSpin {
		get { return GameLogic.PlayingStateMachine.LastSpin; }
	}

	public void PressSpin() {
		if (GameLogic.SpinLockTime <= 0 && OnSpin != null)
			OnSpin(this, EventArgs.Empty);
	}

	public void TouchReel(int reel) {
		if (OnReelTouched != null)
			OnReelTouched(this, new ReelTouchedEventArgs { ReelIndex = reel });
	}

	public TimerEntry AddTimerEntry(float time, Action action) {
		TimerEntry entry = new TimerEntry { Time = time, Action = action };
		Timers.Add(entry);
		return entry;
	}

	void Update() {
		// An action may add entries or change state, so the list is walked as it stood.
		foreach (TimerEntry entry in Timers.ToList()) {
			if (entry.Valid && (entry.Time -= Time.deltaTime) > 0)
				continue;
			Timers.Remove(entry);
			if (entry.Valid)
				entry.Action();
		}

		if (PlayingAnimation != null && (AnimationTimeLeft -= Time.deltaTime) <= 0)
			PlayingAnimation = null;
		if (PlayingAnimation == null && Animations.Count > 0) {
			PlayingAnimation = Animations.Dequeue();
			AnimationTimeLeft = PlayingAnimation.Duration;
		}
		if (PlayingAnimation == null && OnAnimationsPlayed != null)
			OnAnimationsPlayed(this, EventArgs.Empty);
	}

	public void DisplayAnimation(SlotAnimation animation) {
		Animations.Enqueue(animation);
	}

	public List<string> VisibleSymbols(int reel) {
		SlotMachineConfig config = GameLogic.CurrentSlotMachine.Config;
		List<string> strip = config.Layout[reel];
		return Enumerable.Range(0, config.VisibleSymbolsPerReel).Select(row => strip[(Reels[reel].Position + row) % strip.Count]).ToList();
	}

	public void StartSpinningAllReels() {
		Reels.ForEach(r => r.Spinning = true);
	}

	public void SpinningStarted() {
		ReelSpeed = 1;
		Stops.Clear();
	}

	public void SpinningComplete() {
		// Each reel has already stopped itself in StopSpinning, so nothing is left to do.
	}

	/// <summary>
	/// Lands the reel on the current spin's final position and counts its visible symbols as hits.
	/// </summary>
	public void StopSpinning(int reel, bool instant, List<int> anticipationSymbols, SyncReelStopData sync) {
		Reels[reel].Position = LastSpin.Result.FinalPositions[reel];
		Reels[reel].Spinning = false;
		Dictionary<string, int> hits = GameLogic.CurrentSlotMachine.Config.SymbolHitCounts;
		foreach (string symbol in VisibleSymbols(reel))
			hits[symbol] = hits.GetValueOrDefault(symbol) + 1;

		sync = sync ?? new SyncReelStopData();
		if (!Stops.Contains(sync))
			Stops.Add(sync);
		sync.Reels.Add(reel);
		if (OnSpinComplete != null)
			OnSpinComplete(this, new SpinCompleteEventArgs());
	}

	public void ChangeReelSpeeds(float speed) {
		ReelSpeed = speed;
	}

	public void ShowReelHighlight(int reel) {
		Reels[reel].Highlighted = true;
	}

	public void ShowSuperSymbolHighlight(int reel, int size) {
		for (int i = reel; i < reel + size; i++)
			Reels[i].Highlighted = true;
	}

	public void HideAllHighlights() {
		Reels.ForEach(r => r.Highlighted = false);
	}

	public void StopSounds() {
		SlotsAudioManager.Instance.Playing.RemoveAll(s => s.StartsWith(MachineName + "/"));
	}

	public void SetResourceGrantSymbols(List<List<Resource>> symbols) {
		for (int i = 0; i < Reels.Count; i++)
			Reels[i].ResourceGrantSymbols = symbols[i];
	}

	public void UpdateTeaseSwapSymbols() {
		// Spinning reels show no symbols in this view, so there are none to swap.
	}

	public double GetMachineXP() {
		return UserManager.Instance.User.GetResource("MachineXP" + MachineName).Count;
	}

	public int GetNumberOfDoobers(double exp, double bet) {
		return Math.Max(1, (int)(exp / bet));
	}

	/// <summary>
	/// Gambles the spin's credit win on an even chance: doubled or lost, with the credits to match.
	/// </summary>
	public void RaiseDouble() {
		bool doubled = Random.Next(2) == 1;
		foreach (Winning win in LastSpin.AllWinnings().FindAll(w => w.Name == "Credits")) {
			UserManager.Instance.User.Credits += doubled ? win.Amount : -win.Amount;
			win.Amount = doubled ? win.Amount * 2 : 0;
		}
		DisplayAnimation(new DelayAnimation(1));
	}
}
