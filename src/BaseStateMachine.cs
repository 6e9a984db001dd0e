/// <summary>
/// Keeps exactly one current state: TransitionTo exits the old one, stores the new one, links
/// itself to it and calls EnterState, and passing null leaves no state. A state may call
/// TransitionTo again from inside EnterState. Subclasses hold the shared data that states read:
/// user and GameLogic, then slot machine, spin, view and autospin flag, or bonus machine and
/// winnings.
/// </summary>
public class BaseStateMachine
{
	public BaseState CurrentState { get; set; }
	public BaseStateMachine()
	{
		// This runs before any subclass constructor has assigned User, UI or the other properties.
		TransitionTo(new InitLoadingGameState());
	}

	public void TransitionTo(BaseState newState)
	{
		if (CurrentState != null)
		{
			CurrentState.ExitState();
		}

		CurrentState = newState;
		if (CurrentState != null)
		{
			CurrentState.StateMachine = this;
			CurrentState.EnterState();
		}
	}
}

public class ScreenStateMachine: BaseStateMachine {
	public Engine.User User { get; set; }
	public GameLogic UI { get; set; }

	public ScreenStateMachine(Engine.User user, GameLogic ui) : base() {
		User = user;
		UI = ui;
	}
}

public class SlotsStateMachine: ScreenStateMachine {
	public Engine.SlotMachine SlotMachine { get; set; }
	public Engine.Spin LastSpin { get; set; }
	public SlotMachineView View { get; set; }
	public bool Autospinning { get; set; }

	public SlotsStateMachine(Engine.SlotMachine machine, Engine.User user, SlotMachineView view, GameLogic ui) : base(user, ui) {
		SlotMachine = machine;
		View = view;
	}
}

public class AutoSpinSlotsStateMachine: SlotsStateMachine {
	public double TotalWinnings { get; set; }

	public AutoSpinSlotsStateMachine(Engine.SlotMachine machine, Engine.User user, SlotMachineView view, GameLogic ui) : base(machine, user, view, ui) {
		TotalWinnings = 0.0;
	}
}

public class BonusStateMachine: ScreenStateMachine {
	public Engine.BonusMachine Machine { get; set; }
	public IBonusView View { get; set; }
	public double TotalWinnings { get; set; }

	public BonusStateMachine(Engine.BonusMachine machine, Engine.User user, IBonusView view, GameLogic ui) : base(user, ui) {
		View = view;
		TotalWinnings = 0.0;
		Machine = machine;
	}
}
