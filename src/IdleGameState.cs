/*
 * Idle slot-machine state: entry enables drag mode, hooks the spin and double-or-nothing handlers
 * and enables the secondary UI unless a melting sticky buff is active; exit unhooks both handlers
 * and disables that UI.
 */
using Engine;
using System;

public class IdleGameState : SlotsGameState
{
	public IdleGameState()
	{
	}

	public override void EnterState()
	{
		View.DragModeEnabled = true;
		View.OnSpin += UIBridge_Spin;
		GameLogic.OnDoubleOrNothing += TriggerDoubleOrNothing;

		//If we have a MeltingStickyBuff we should not show the secondary UI
		if (UserManager.Instance.User.BuffManager.GetValidActiveBuffs(SlotMachine.Config.Name, SlotMachine.Config.BetResource).Find(b => b is MeltingStickySymbolBuff) == null)
		{
			GameLogic.SecondaryUIEnabled = true;
		}

		base.EnterState();
	}

	public override void ExitState()
	{
		// Pairs with the subscriptions in EnterState, so re-entering never attaches duplicate
		// handlers.
		View.OnSpin -= UIBridge_Spin;
		GameLogic.OnDoubleOrNothing -= TriggerDoubleOrNothing;
		GameLogic.SecondaryUIEnabled = false;
		base.ExitState();
	}

	private void UIBridge_Spin(object sender, System.EventArgs e)
	{
		// Under an AutoSpinSlotsStateMachine, spin requests are ignored here.
		if (!(StateMachine is AutoSpinSlotsStateMachine))
		{
			AttemptSpin();
		}
	}
}
