/*
 * Defines the SlotAnimation subclasses that the spin states create and hand to the view. Each
 * constructor only sets timing and flags (CanLoop, Duration, and in some classes Mandatory and
 * UILockTime), and the public members carry the data the effect needs. The dialog-style classes
 * all use a Duration of -1, while the reel and symbol effects use fixed or computed lengths.
 * UILockTime is the part that matters to the spin flow: PreBonusCheckAnimationState adds it up
 * across a list of animations to decide how long to lock the spin button.
 */
using System;
using System.Collections.Generic;

public class ShowLevelUpDialogAnimation : SlotAnimation {
	public Engine.Level Level { get; set; }
	public bool HasNewBet { get; set; }
	public double NewBet { get; set; }

	public ShowLevelUpDialogAnimation() {
		CanLoop = false;
		Duration = -1;
	}
}

public class ShowSaleDialogAnimation : SlotAnimation {
	public ShowSaleDialogAnimation() {
		CanLoop = false;
		Duration = -1;
	}
}

public class ShowMachineLevelUpDialogAnimation : SlotAnimation {

	public string MachineName { get; set; }

	public Engine.MachineLevelUp LevelUp { get; set; }

	public int Rarity { get; set; }

	public ShowMachineLevelUpDialogAnimation() {
		Duration = -1;
		Mandatory = true;
		CanLoop = false;
	}
}

public class ShowMachineLevelUpDooberAnimation : SlotAnimation {
	public Engine.MachineLevelUp LevelUp { get; set; }

	public ShowMachineLevelUpDooberAnimation() {
		Duration = 1;
		Mandatory = false;
		CanLoop = false;
	}
}

public class ShowHighRollerUnlockAnimation : SlotAnimation {
	public Engine.HighRollerConfig Config { get; set; }

	public ShowHighRollerUnlockAnimation() {
		Duration = -1;
		Mandatory = true;
		CanLoop = false;
	}
}

public class ShowAchievementCompletedAnimation : SlotAnimation {
	public Engine.Config.Achievement Achievement { get; set; }

	public ShowAchievementCompletedAnimation()
	{
		Duration = -1;
		Mandatory = true;
		CanLoop = false;
	}
}

public class ShowAchievementTierCompletedAnimation : SlotAnimation {
	public Engine.Config.AchievementGroupReward AchievementReward { get; set; }

	public ShowAchievementTierCompletedAnimation()
	{
		Duration = -1;
		Mandatory = true;
		CanLoop = false;
	}
}

public class WaitForBlockingDialog : SlotAnimation {
	public WaitForBlockingDialog() 	{
		CanLoop = false;
		Duration = -1;
	}
}

public class ShowFreeSpinSummaryDialogAnimation : SlotAnimation {
	public double TotalWinnings { get; set; }

	public ShowFreeSpinSummaryDialogAnimation() {
		CanLoop = false;
		Duration = 2;
	}
}

public class SpacerAnimation : SlotAnimation {
	public SpacerAnimation(float time) {
		CanLoop = false;
		Duration = time;
	}
}

public class DoubleExpBannerAnimation : SlotAnimation
{
	public DoubleExpBannerAnimation()
	{
		CanLoop = false;
		Duration = 1.5f;
	}
}

public class ApplyStickySymbolsAnimation : SlotAnimation
{
	public List<Engine.StickySymbolBuff> Stickies;

	public ApplyStickySymbolsAnimation() {
		CanLoop = false;
		Mandatory = true;
		Duration = 1;
		UILockTime = 1;
	}
}

public class LockStickySymbolsAnimation : SlotAnimation
{
	public List<Engine.StickySymbolBuff> Stickies;

	/// <summary>
	/// Locking uses zero Duration and UILockTime, so unlike the apply and update variants it adds
	/// nothing to a summed spin-button lock.
	/// </summary>
	public LockStickySymbolsAnimation() {
		CanLoop = false;
		Mandatory = true;
		Duration = 0;
		UILockTime = 0;
	}
}

public class UpdateStickySymbolsAnimation : SlotAnimation
{
	public List<Engine.StickySymbolBuff> Stickies;

	public UpdateStickySymbolsAnimation() {
		CanLoop = false;
		Mandatory = true;
		Duration = 1;
		UILockTime = 1;
	}
}

public class SwapSymbolAnimation : SlotAnimation {
	public List<Engine.SymbolWithPosition> Targets { get; set; }

	public SwapSymbolAnimation(List<Engine.SymbolWithPosition> targets) {
		Targets = targets;
		CanLoop = false;
		// Length grows by 0.2 per target: 3 targets give 2 + 0.6 = 2.6, and an empty list gives 2.
		// UILockTime copies it, so input stays locked for the whole swap.
		Duration = 2f + 0.2f * targets.Count;
		UILockTime = Duration;
	}
}

public class ShiftReelsAnimation : SlotAnimation {
	public List<int> Shifts { get; set; }

	public ShiftReelsAnimation(List<int> shifts) {
		Shifts = shifts;
		CanLoop = false;
		Duration = 0f;
		// Duration ends up as the largest absolute shift: shifts {2, -3, 1} give 3, and an empty
		// list leaves 0.
		foreach (var shift in shifts) {
			if (Math.Abs(shift) > Duration)
				Duration = Math.Abs(shift);
		}
		UILockTime = Duration;
	}
}

public class NoShiftReelsAnimation : SlotAnimation {
	public NoShiftReelsAnimation() {
		CanLoop = false;
		Duration = 0f;
		UILockTime = Duration;
	}
}

public class ShowPostWinAd : SlotAnimation
{
	public ShowPostWinAd()
	{
		CanLoop = false;
		Duration = 0f;
		UILockTime = Duration;
	}
}

public class ResouceGrantAnimation : SlotAnimation
{
	/// <summary>
	/// BuildAnimations sets these fields: ReelIndex is the reel, and ReelPos is the visible row
	/// from 0 to VisibleSymbolsPerReel - 1, not the strip position.
	/// </summary>
	public Engine.Resource Resource;
	public int ReelIndex;
	public int ReelPos;
	public ResouceGrantAnimation() {
		CanLoop = false;
		Duration = 0f;
		UILockTime = 0f;
	}
}

public class DelayAnimation : SlotAnimation {
	/// <summary>
	/// With lockUI false the delay still takes time but adds 0 to any UILockTime total.
	/// </summary>
	public DelayAnimation(float time, bool lockUI = true) {
		CanLoop = false;
		Duration = time;
		if (lockUI)
			UILockTime = time;
		else
			UILockTime = 0.0f;
	}
}
