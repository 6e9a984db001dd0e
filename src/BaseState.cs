/*
 * Runs the states of one slot spin, each entered and left through its owning state machine.
 * SlotsGameState reads its shared objects (machine, view, user, GameLogic and LastSpin) from the
 * SlotsStateMachine, so data passes from one state to the next through the machine rather than
 * through the states. AttemptSpin checks the bet and enters SpinningGameState. That state runs the
 * engine spin, stores LastSpin, scatters resource-grant symbols and starts a timer.
 * StopSpinningGameState then schedules a stop for each reel and counts completions, and
 * PreBonusCheckAnimationState turns the results into animations or moves on to bonus checking.
 * Each state subscribes to view events in EnterState and must remove them in ExitState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;

public class BaseState
{
	/// <summary>
	/// EnterState sets this and ExitState clears it. TimerComplete checks it so that a timer firing
	/// after the state has been left does nothing.
	/// </summary>
	public bool Active;
	public BaseState()
	{
		
	}
	
	/// <summary>
	/// TransitionTo assigns this before calling EnterState, so EnterState can already use it.
	/// </summary>
	public BaseStateMachine StateMachine { get; set; }
	
	public virtual void EnterState()
	{
		Active = true;
	}
	
	public virtual void ExitState()
	{
		Active = false;
	}
}

public class SlotsGameState: BaseState {
	public SlotsGameState(): base() {

	}

	/// <summary>
	/// These accessors need the state to run under a SlotsStateMachine or a subclass of it. With
	/// any other machine the as-cast yields null and the member access throws.
	/// </summary>
	public Engine.SlotMachine SlotMachine {
		get {
			return (StateMachine as SlotsStateMachine).SlotMachine;
		}
	}

	public SlotMachineView View {
		get {
			return (StateMachine as SlotsStateMachine).View;
		}
	}

	public Engine.Spin LastSpin {
		get {
			return (StateMachine as SlotsStateMachine).LastSpin;
		}

		set {
			(StateMachine as SlotsStateMachine).LastSpin = value;
		}
	}

	public Engine.User User {
		get {
			return (StateMachine as SlotsStateMachine).User;
		}
	}

	/// <summary>
	/// Returns the machine's UI property.
	/// </summary>
	public GameLogic GameLogic {
		get {
			return (StateMachine as SlotsStateMachine).UI;
		}
	}

	public bool Autospinning {
		get {
			return (StateMachine as SlotsStateMachine).Autospinning;
		}
	}

	public void AttemptSpin() {
		// Free-spin (autospin) machines skip the credit check entirely.
		if (StateMachine is AutoSpinSlotsStateMachine) {
			StateMachine.TransitionTo(new SpinningGameState());
			return;
		}
		double previousBet = GameLogic.Bet;
		double newValue;
		if (AutoAdjustBet(out newValue))
		{
			// The bet is written back before the transition, because TransitionTo runs
			// SpinningGameState.EnterState, which spins right away.
			GameLogic.Bet = UserManager.Instance.SetBet(newValue);
			StateMachine.TransitionTo(new SpinningGameState());
		}
		else
		{
			// Not enough credits: the dialog is shown, the event is logged with the player's
			// level, and the flow returns to idle.
			GameLogic.UI.DisplayOutOfCreditsDialog();
			
			StatsManager.Instance.LogEvent("outOfCredits",
				new Dictionary<string,object>(){{"level", User.Level.LevelNum.ToString()}});
			
			StateMachine.TransitionTo(new IdleGameState());
		}

		// This runs after either transition. It acts only when the user's stored bet is below both
		// GameLogic's previous bet and MinQualifyingBet.
		if (newValue < previousBet && newValue < GameLogic.MinQualifyingBet)
		{
			// This is to prevent the progressive UI from displaying incorrectly during the out of credits dialog
			// This call animates to the lower bet, but progressive UI would NOT
			// at that time display correctly before the out of credits dialog appears

			// The previous value should have been used and modified is the animation for new bet is canceled
			GameLogic.ModifyProgressiveUI(true);
		}

	}

	/// <summary>
	/// Never changes the bet: newValue is always the user's BetAmount. It returns false only when
	/// the bet exceeds credits, so bet 100 with credits 50 fails, and with credits 100 it passes.
	/// </summary>
	public bool AutoAdjustBet(out double newValue) {
		double betAmount = UserManager.Instance.User.BetAmount;
		newValue = 0.0;
		if (betAmount > UserManager.Instance.User.Credits) {
			newValue = betAmount;
			return false;
		}
		newValue = betAmount;
		return true;
	}

	/// <summary>
	/// Hides the double-or-nothing option, shows watch-to-earn and raises the view, then waits
	/// before the big-win check.
	/// </summary>
	public void TriggerDoubleOrNothing() {
		GameLogic.ToggleDoubleOrNothing(false);
		GameLogic.ToggleWatchToEarn(true);
		View.RaiseDouble();
		StateMachine.TransitionTo(new WaitGameState(new CheckForBigWinAnimationState()));
	}
}

public class SpinningGameState : SlotsGameState
{
	public SpinningGameState(): base() { }

	public override void EnterState()
	{
		View.DragModeEnabled = false;
		GameLogic.LockSpinButton(0.2f);
		GameLogic.ToggleDoubleOrNothing(false);
		View.OnSpin += UIBridge_Spin;
		View.OnReelTouched += UIBridge_ReelTouched;
		// The first stop comes after SpinTimeBeforeFirstStop scaled by SpinSpeedModifier, for
		// example 1.5 × 0.5 = 0.75 s. TimerComplete then moves to StopSpinningGameState.
		View.AddTimerEntry(SlotMachine.Config.SpinTimeBeforeFirstStop * GameLogic.SpinSpeedModifier, TimerComplete);

		View.StartSpinningAllReels();
		View.SpinningStarted();
		// Active is set before the engine spin below, so a timer that completes during EnterState
		// can still transition.
		base.EnterState();

		// The target is the count of the last trade whose source name contains the machine name.
		// Anticipation is shown when the user's fragments are exactly one short, for example 4 of
		// 5. If no trade matches, the target stays 0.
		if (GameLogic.CurrentPrimarySlotConfig.StreakBonus) {
			double ResourceAmount = 0.0;
			if (GameLogic.CurrentPrimarySlotConfig.ResourceTrades != null)
			{
				foreach (ResourceTrade trade in GameLogic.CurrentPrimarySlotConfig.ResourceTrades) {
					if (trade.SourceResource.Name.Contains(GameLogic.CurrentPrimarySlotConfig.Name)) {
						ResourceAmount = trade.SourceResource.Count;
					}
				}
			}
			if (UserManager.Instance.User.GetResource("WinStreakFragment" + SlotMachine.Config.Name).Count == ResourceAmount - 1) {
				View.ShowWinStreakAnticipation = true;
			}

		}

		// Worked out before the spin, so the credits display shows the balance minus the bet,
		// without this spin's winnings.
		double newAmount = User.Credits - User.BetAmount;
		if (!(StateMachine is AutoSpinSlotsStateMachine))
		{
			UserManager.Instance.User.Stats.TrackOutflow(SlotMachine.Config.Name, User.BetAmount);
		}

		double initialXp = User.Exp;
		int forceFreeSpinResultSetIfAvailable = 0;
		// 30 is passed only on an autospin with exactly one free spin left and no winnings yet;
		// otherwise 0 is passed.
		if (StateMachine is AutoSpinSlotsStateMachine && User.GetResource("FreeSpin").Count == 1 && (StateMachine as AutoSpinSlotsStateMachine).TotalWinnings == 0)
		{
			forceFreeSpinResultSetIfAvailable = 30;
		}


		bool logFTUEresults = SlotMachine.Config.IsManaged();
		// Stored on the state machine so StopSpinningGameState and PreBonusCheckAnimationState
		// read the same result.
		LastSpin = SlotMachine.Spin(User.BetAmount, User, GameConfig.Instance.CalculateLuck(User, UserManager.Instance.GetExperiment("E3")), forceFreeSpinResultSetIfAvailable, UserManager.Instance.GetExpMultiplier(), false, logFTUEresults, false, false, UserManager.Instance.GetExperiment("DisableDownWeight") == 0);

		StatsManager.Instance.FTUESpin();
		StatsManager.Instance.FTUECredits();

		List<Engine.Winning> resourceGrants = LastSpin.Result.Winnings.FindAll(w => w is Engine.ResourceGrant);
		
		List<Engine.Resource> resourcesForReel = new List<Engine.Resource>();
		foreach(Engine.Winning resourceGrant in resourceGrants) {
			// Each grant becomes a nameless-count Resource named after its RewardType, to be
			// placed on a reel as a symbol.
			resourcesForReel.Add(new Engine.Resource { Name = resourceGrant.Payout.RewardType });
		}

		string[] resourceTypes = new string[]{"Lightning", "Fire", "Water"};
		// The event is logged only if some grant is one of the three types, and it then reports
		// the summed total of all three.
		Winning[] highRollerWinnings = resourceGrants.Where(w => resourceTypes.Contains(w.Payout.RewardType)).ToArray();
		if(highRollerWinnings.Length > 0)
		{
			StatsManager.Instance.LogEvent(
				"HighRollerResourceCollect",
				new Dictionary<string, object>
					{
						{"Lightning", LastSpin.AllWinnings().SumResource("Lightning")},
						{"Fire", LastSpin.AllWinnings().SumResource("Fire")},
						{"Water", LastSpin.AllWinnings().SumResource("Water")}
					},
				false, 0L, false, 0d, StatTarget.All);
		}
		
		// Each grant takes a random reel, which is then removed from restOfReels, so no two grants
		// share a reel. The number of grants must not exceed ReelCount, or indexing the emptied
		// list throws.
		List<int> chosenReels = new List<int>();
		List<int> restOfReels = new List<int>();
		
		for(int i = 0; i < SlotMachine.Config.ReelCount; ++i)
			restOfReels.Add(i);
		
		Random rand = new Random();
		
		for(int i = 0; i < resourcesForReel.Count; ++i)
		{
			int randIndex = restOfReels[rand.Next(restOfReels.Count)];
			chosenReels.Add(randIndex);
			restOfReels.Remove(randIndex);
		}
		
		// One slot per strip position on each reel (Layout[i].Count long), all null except where a
		// grant is placed.
		List<List<Resource>> resourceGrantSymbols = new List<List<Resource>>();
		for(int i = 0; i < SlotMachine.Config.ReelCount; ++i) {
			List<Resource> symbolList = new List<Resource>();
			for(int j = 0; j < SlotMachine.Config.Layout[i].Count; ++j)
				symbolList.Add(null);
			resourceGrantSymbols.Add(symbolList);
		}
		
		for(int i = 0; i < chosenReels.Count; ++i) {
			int reel = chosenReels[i];
			
			// Picks a visible row and converts it to a strip position with wraparound. With a
			// strip of 20, final position 18 and row 2, the result is (18 + 2) % 20 = 0.
			// BuildAnimations uses the same formula to find it again.
			int randIndex = (LastSpin.Result.FinalPositions[reel] + rand.Next(SlotMachine.Config.VisibleSymbolsPerReel)) % SlotMachine.Config.Layout[reel].Count;
			resourceGrantSymbols[reel][randIndex] = resourcesForReel[i];
		}
		
		View.SetResourceGrantSymbols(resourceGrantSymbols);
		
		View.UpdateTeaseSwapSymbols();

		//start before spin
		if (!string.IsNullOrEmpty(SlotMachine.Config.StickyPattern))
		{
			List<StickySymbolBuff> stickies = new List<StickySymbolBuff>();
			
			foreach(Buff b in User.BuffManager.GetValidActiveBuffs(SlotMachine.Config.Name, SlotMachine.Config.BetResource))
			{
				if (b is MeltingStickySymbolBuff)
				{
					stickies.Add(b as StickySymbolBuff);
				}
			}
			if (stickies.Count > 0)
			{
				View.DisplayAnimation(new UpdateStickySymbolsAnimation  { Stickies = stickies });
			}
		}
		
		// SpinCount includes autospins, while the bet statistics and the first-spin event below
		// count only paid spins.
		User.Stats.SpinCount++;

		if (!(StateMachine is AutoSpinSlotsStateMachine))
		{
			// Analytics - Stats
			User.Stats.BetCount ++;
			User.Stats.SumBets += User.BetAmount;
			if (!User.Stats.HasSpunOnceThisSession)
			{
				User.Stats.HasSpunOnceThisSession = true;
				StatsManager.Instance.LogEvent("firstSpinClick",
					new Dictionary<string,object>() { 
						{"playerLevel", User.Level.LevelNum.ToString() },
						{"machine", SlotMachine.Config.Name },
						{"betSize", User.BetAmount.ToString() }});

			}
		}

		// Update the UI / GameLogic here
		GameLogic.UI.UpdateExp (initialXp + LastSpin.Result.SpinExp);
		if (GameLogic.CurrentSlotMachine.Config.GrantMachineXP) {
			GameLogic.UI.UpdateMachineExp(View.GetMachineXP());
		}


		if (StateMachine is AutoSpinSlotsStateMachine) {
			GameLogic.UI.ShowFreeSpinCount (Convert.ToInt32 (User.GetResource ("FreeSpin").Count));
			GameLogic.UI.UpdateNotif (Convert.ToInt32 (User.GetResource ("FreeSpin").Count) + " Free Spins Left!");
		}
		else {
			GameLogic.UI.UpdateNotif ("Playing " + SlotMachine.Config.Paylines.Count.ToString () + " lines - Good Luck!");
			GameLogic.UI.UpdateWin (0);
			GameLogic.UI.UpdateCredits (newAmount, true);
		}
		if (LastSpin.Result.SpinExp > 0) {
			int exp = View.GetNumberOfDoobers(LastSpin.Result.SpinExp, LastSpin.BetAmount);
			GameLogic.UI.SpinExp(exp);
		}

		//NPS Sample size number of spins on machine increment
		if(UserManager.Instance.GetExperiment("NPSSurvey") == 1)
			User.UpdateResource(new Resource() { Name = SlotMachine.Config.Name + "_SpinCount", Count = 1 });
	}

	public override void ExitState()
	{
		View.OnSpin -= UIBridge_Spin;
		View.OnReelTouched -= UIBridge_ReelTouched;
		base.ExitState();
	}

	public void TimerComplete() {
		// Guards against a timer firing after a reel touch or spin tap has already moved the
		// machine on.
		if(this.Active) { 
			StateMachine.TransitionTo(new StopSpinningGameState());
		}
	}

	private void UIBridge_ReelTouched(object sender, ReelTouchedEventArgs e)
	{
		// Only the touched reel stops at once; the others keep their scheduled times.
		StateMachine.TransitionTo(new StopSpinningGameState(new List<int>{e.ReelIndex}));
	}

	private void UIBridge_Spin(object sender, EventArgs e)
	{
		// Every reel is listed as an instant stop, so all stop timers are set to time 0.
		List < int > instantStops = new List<int>();
		for (int i = 0; i < SlotMachine.Config.ReelCount; i++)
		{
			instantStops.Add(i);
		}
		StateMachine.TransitionTo(new StopSpinningGameState(instantStops));
	}
}

public class StopSpinningGameState : SlotsGameState {
	/// <summary>
	/// Reels listed here get a stop time of 0 and skip anticipation timing.
	/// </summary>
	private List<int> InstantStops;
	/// <summary>
	/// One entry is added per reel in reel order, so the list index equals the reel index; the
	/// touch and spin handlers rely on this.
	/// </summary>
	private List<TimerEntry> StopTimers;
	/// <summary>
	/// Highlight and speed-change timers, which a spin tap invalidates.
	/// </summary>
	private List<TimerEntry> EffectTimers;
	private int ReelsStopped;
	
	public StopSpinningGameState(List<int> instantStops = null) : base() {
		ReelsStopped = 0;
		InstantStops = instantStops ?? new List<int>();
	}

	public override void EnterState()
	{
		View.OnSpinComplete += UIBridge_OnSpinComplete;
		View.OnReelTouched += UIBridge_OnReelTouched;
		View.OnSpin += View_OnSpin;

		// Reset before any reel stops.
		SlotMachine.Config.ResetSymbolHitCounts ();

		StopTimers = new List<TimerEntry>();
		EffectTimers = new List<TimerEntry>();
		// Running stop time for the non-instant reels, which grows reel by reel.
		float currentTime = 0;
		bool anticipationStarted = false;

		SyncReelStopData syncData = new SyncReelStopData();
		bool first = true;

		for(int i = 0; i < SlotMachine.Config.ReelCount; i++)
		{
			// For-loop variables are shared across iterations in C#, so the lambdas capture this
			// per-iteration copy instead of i.
			int curIndex = i;
			// Win-streak mode: each non-instant reel is highlighted at 0, the speed change is
			// scheduled once, and every non-instant reel stops together at
			// StreakBonusAnticipationStopTime.
			if (View.ShowWinStreakAnticipation)
			{
				if (!InstantStops.Contains(curIndex))
				{
					//add highlight to separate reel
					EffectTimers.Add(View.AddTimerEntry(0, () => View.ShowReelHighlight(curIndex)));
					
					//change speed for all reels
					if (!anticipationStarted)
                    {
                        EffectTimers.Add(View.AddTimerEntry(SlotMachine.Config.StreakBonusAnticipationStartTime,
							() =>
						{
							SlotsAudioManager.Instance.PlaySound("AnticipationBuildup", View.MachineName);
							View.ChangeReelSpeeds(SlotMachine.Config.StreakBonusAnticipationSpeed);
						}));
						anticipationStarted = true;
					}
				}

				float stopTime = SlotMachine.Config.StreakBonusAnticipationStopTime;
				StopTimers.Add(View.AddTimerEntry(InstantStops.Contains(curIndex) ? 0 : stopTime, () => {
					View.StopSounds();
					View.StopSpinning(curIndex, false, new List<int>(), null);
					View.HideAllHighlights();
				}));
			}
			else
			{
				// Finds an active buff whose span [X, X + Size) covers this reel; X = 1 with Size
				// = 3 covers reels 1 to 3.
				Engine.SuperSymbolVisualBuff superSymbolBuff = UserManager.Instance.User.BuffManager.ActiveBuffs.Find (
					b => b is Engine.SuperSymbolVisualBuff && ((Engine.SuperSymbolVisualBuff)b).X <= i && ((Engine.SuperSymbolVisualBuff)b).X+((Engine.SuperSymbolVisualBuff)b).Size > i) as Engine.SuperSymbolVisualBuff;
				bool isBuffApplied = superSymbolBuff != null;

				// Becomes true when the next reel (or the reel after a super-symbol span) is not
				// anticipated, so this reel's stop also stops the anticipation sound.
				bool lastAnticipate = false;
				if (!InstantStops.Contains(curIndex))
				{
					bool anticipate = LastSpin.Result.AnticipationResults.Reels.Contains(i);
					SuperSymbolAnticipationResult superSymbolAnticipation = LastSpin.Result.AnticipationResults.SuperSymbols.Find(ss => ss.ReelIndex == i);

					if (anticipate || superSymbolAnticipation != null)
					{
						if (superSymbolAnticipation != null)
						{
							EffectTimers.Add(View.AddTimerEntry(currentTime, () => View.ShowSuperSymbolHighlight(curIndex, superSymbolAnticipation.Size)));

							if (!LastSpin.Result.AnticipationResults.Reels.Contains(i+superSymbolAnticipation.Size))
								lastAnticipate = true;
						}
						else if (anticipate)
						{
							EffectTimers.Add(View.AddTimerEntry(currentTime, () => View.ShowReelHighlight(curIndex)));

							if (!LastSpin.Result.AnticipationResults.Reels.Contains(i+1))
								lastAnticipate = true;
						}

						if (!anticipationStarted)
						{
							EffectTimers.Add(View.AddTimerEntry(currentTime+0.5f,
								() =>
								{
									SlotsAudioManager.Instance.PlaySound("AnticipationBuildup", View.MachineName);
									View.ChangeReelSpeeds(SlotMachine.Config.AnticipationSpinningSpeed);
								}));
							anticipationStarted = true;
						}

						// Buffed reels add time only while `first` is true, so they stop together.
						// With a gap of 0.3, reel 0 stops at 0, buffed reel 1 at 0.3, and buffed
						// reel 2 also at 0.3.
						if (!isBuffApplied || first)
						{
							currentTime += SlotMachine.Config.AnticiationSpinTimeBetweenEachStop * GameLogic.SpinSpeedModifier;
						}
					}

					if (i != 0)
					{
						if (!isBuffApplied || first)
						{
							currentTime += SlotMachine.Config.SpinTimeBetweenEachStop * GameLogic.SpinSpeedModifier;
						}
					}

					if (isBuffApplied)
					{
						first = false;
					}
				}

				// Distinct rows on this reel flagged for anticipation, passed on to StopSpinning.
				List<Engine.Point2> symbols = LastSpin.Result.AnticipationResults.Symbols.FindAll(v => v.x == i);
				List<int> antSymbols = new List<int>();
				foreach (Engine.Point2 p in symbols)
				{
					if(!antSymbols.Contains(Convert.ToInt32(p.y)))
						antSymbols.Add(Convert.ToInt32(p.y));
				}
				// Every buffed reel receives the same SyncReelStopData instance; unbuffed reels
				// get null.
				SyncReelStopData currentSync = null;
				if (isBuffApplied)
					currentSync = syncData;
				StopTimers.Add(View.AddTimerEntry(InstantStops.Contains(curIndex) ? 0 : currentTime, 
					() =>
					{
						if (lastAnticipate)
							View.StopSounds();

						View.StopSpinning(curIndex, false, antSymbols, currentSync);
						View.HideAllHighlights();
					}
				));
			}
		}

		// Cleared so the next spin decides the flag afresh in SpinningGameState.
		View.ShowWinStreakAnticipation = false;

		base.EnterState();
	}

	/// <summary>
	/// Spin tap: every reel's stop is moved to now and all pending effects are cancelled.
	/// </summary>
	void View_OnSpin(object sender, EventArgs e)
	{
		for(int i = 0; i < SlotMachine.Config.ReelCount; ++i)
			StopTimers[i].Time = 0;
		foreach(TimerEntry entry in EffectTimers)
		{
			entry.Valid = false;
		}
	}

	public override void ExitState()
	{
		View.OnSpin -= View_OnSpin;
		View.OnSpinComplete -= UIBridge_OnSpinComplete;
		View.OnReelTouched -= UIBridge_OnReelTouched;
		base.ExitState();
	}

	private void UIBridge_OnReelTouched(object sender, ReelTouchedEventArgs e)
	{
		StopTimers[e.ReelIndex].Time = 0;
	}

	private void UIBridge_OnSpinComplete(object sender, SpinCompleteEventArgs e)
	{
		// Expects one completion per reel. The move to pre-bonus processing happens only when the
		// count reaches ReelCount.
		ReelsStopped++;
		if (ReelsStopped == SlotMachine.Config.ReelCount)
		{
			View.SpinningComplete();

			// Process Resource Grants
			StateMachine.TransitionTo(new PreBonusCheckAnimationState());
		}
	}
}

public class PreBonusCheckAnimationState : SlotsGameState {
	public PreBonusCheckAnimationState() : base() { }

	public override void EnterState()
	{
		// base.EnterState runs first because the transition below immediately exits this state
		// again.
		base.EnterState();
		float totalTime = 0;

		List<SlotAnimation> animations = BuildAnimations();
		if (animations.Count > 0) {
			StateMachine.TransitionTo(new PlayPreBonusCheckAnimationGameState(animations));
			foreach(SlotAnimation anim in animations) {
				totalTime += anim.UILockTime;
			}
			// The lock is the sum of UILockTime, so a single resource grant (0) plus the trailing
			// DelayAnimation(1) locks the button for 1 s.
			GameLogic.LockSpinButton(totalTime);
		}
		else {
			StateMachine.TransitionTo(new CheckBonusGameState());
		}
	}

	/// <summary>
	/// Scans only the visible rows of each reel, using the same wrap formula as the placement in
	/// SpinningGameState. It adds one grant animation per placed resource, then a 1-second delay if
	/// any were found, then the progress-meter steps. A streak machine gets a granted step when
	/// Credits were won and a reset step otherwise.
	/// </summary>
	public List<SlotAnimation> BuildAnimations() {
		List<SlotAnimation> animationList = new List<SlotAnimation>();

		for (int i = 0; i < View.Reels.Count; ++i) {
			List<Resource> resourceGrantSymbols = View.Reels[i].ResourceGrantSymbols;
			
			if (resourceGrantSymbols != null) {
				for (int j = 0; j < SlotMachine.Config.VisibleSymbolsPerReel; ++j) {
					int index = (LastSpin.Result.FinalPositions[i] + j) % SlotMachine.Config.Layout[i].Count;
					
					Resource resource = resourceGrantSymbols[index];
					if (resource != null) {
						animationList.Add(new ResouceGrantAnimation() { Resource = resource, ReelIndex = i, ReelPos = j });
					}
				}
			}
		}

		if (animationList.Count > 0) {
			animationList.Add(new DelayAnimation(1));
		}

		if(GameLogic.InMachineProgressionEnabled && LastSpin.AllWinnings().Exists(r => r.Name == GameLogic.ProgressMeter.NamespacedResource))
			animationList.Add(new BonusFragmentGrantedAnimation(GameLogic.ProgressMeter.StepAnimationTime));

		if (SlotMachine.Config.StreakBonus)
		{
			if (LastSpin.AllWinnings().Exists(r => r.Name == "Credits"))
			{
				animationList.Add(new BonusFragmentGrantedAnimation(GameLogic.ProgressMeter.StepAnimationTime));
			}
			else 
			{
				animationList.Add(new BonusFragmentResetAnimation(GameLogic.ProgressMeter.ResetAnimationTime));
			}
		}
		return animationList;
	}
}
