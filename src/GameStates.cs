using System;
using System.Collections.Generic;
using Engine;

/// <summary>The state every machine starts in, before its data is set.</summary>
public class InitLoadingGameState : BaseState { }

/// <summary>Waits until the view has played what is queued, then enters the next state.</summary>
public class WaitGameState : SlotsGameState {
	private BaseState Next;

	public WaitGameState(BaseState next) : base() {
		Next = next;
	}

	public override void EnterState() {
		View.OnAnimationsPlayed += View_OnAnimationsPlayed;
		base.EnterState();
	}

	public override void ExitState() {
		View.OnAnimationsPlayed -= View_OnAnimationsPlayed;
		base.ExitState();
	}

	private void View_OnAnimationsPlayed(object sender, EventArgs e) {
		StateMachine.TransitionTo(Next);
	}
}

public class PlayPreBonusCheckAnimationGameState : WaitGameState {
	private List<SlotAnimation> Animations;

	public PlayPreBonusCheckAnimationGameState(List<SlotAnimation> animations) : base(new CheckBonusGameState()) {
		Animations = animations;
	}

	public override void EnterState() {
		Animations.ForEach(View.DisplayAnimation);
		base.EnterState();
	}
}

/// <summary>
/// A spin that leaves the user holding FreeSpin starts the free-spin run. In the run, each spin adds
/// its credit win to the total and spins again while FreeSpin remains.
/// </summary>
public class CheckBonusGameState : SlotsGameState {
	public override void EnterState() {
		base.EnterState();
		bool freeSpinsLeft = User.GetResource("FreeSpin").Count > 0;
		AutoSpinSlotsStateMachine run = StateMachine as AutoSpinSlotsStateMachine;
		if (run == null) {
			if (freeSpinsLeft)
				GameLogic.StartFreeSpins();
			else
				StateMachine.TransitionTo(new CheckForBigWinAnimationState());
			return;
		}
		run.TotalWinnings += LastSpin.AllWinnings().SumResource("Credits");
		GameLogic.UI.UpdateWin(run.TotalWinnings);
		if (freeSpinsLeft)
			AttemptSpin();
		else
			GameLogic.EndFreeSpins();
	}
}

/// <summary>A win of ten times the bet or more is a big win; any credit win offers Double.</summary>
public class CheckForBigWinAnimationState : SlotsGameState {
	public override void EnterState() {
		base.EnterState();
		double win = LastSpin.AllWinnings().SumResource("Credits");
		GameLogic.UI.UpdateWin(win);
		GameLogic.UI.UpdateCredits(User.Credits, true);
		if (win >= 10 * LastSpin.BetAmount)
			GameLogic.UI.UpdateNotif("Big Win!");
		GameLogic.ToggleDoubleOrNothing(win > 0);
		StateMachine.TransitionTo(new IdleGameState());
	}
}
