/*
 * Each test builds its own Scene and drives it as a player would, by pressing spin or double and
 * stepping frames, then checks the state, the HUD, reel flags, recorded events and sounds. The
 * timings asserted depend on the machine data that Start loads.
 */
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;
using Xunit;

public class SlotTests {
	[Fact]
	public void StartEntersIdleShowingCreditsAndBet() {
		Scene s = new Scene();
		Assert.Equal("IdleGameState", s.State);
		Assert.Equal(1000, s.Game.UI.Credits);
		Assert.Equal(10, s.Game.Bet);
		Assert.True(s.Game.SecondaryUIEnabled);
	}

	[Fact]
	public void SpinStopsReelsOneByOneAtTheResultAndCreditsTheWin() {
		Scene s = new Scene();
		s.Strips(new[] { 0 }, Scene.Sevens);
		s.View.PressSpin();
		Assert.Equal("SpinningGameState", s.State);
		// The bet of 10 is taken when the spin starts: 1000 - 10 = 990.
		Assert.Equal(990, s.Game.UI.Credits);
		s.Wait(1.2f);
		Assert.True(s.Stopped(0));
		Assert.False(s.Stopped(1));
		s.WaitFor("IdleGameState");
		Assert.Equal(new[] { "7", "K", "Q" }, s.View.VisibleSymbols(1));
		// 50 is the credit win at a bet of 10, so the credits end at 990 + 50 = 1040.
		Assert.Equal(50, s.Game.UI.Win);
		Assert.Equal(1040, s.Game.UI.Credits);
		Assert.Equal(1040, s.User.Credits);
	}

	[Fact]
	public void TouchingAReelOrPressingSpinAgainStopsReelsNow() {
		Scene s = new Scene();
		s.View.PressSpin();
		s.Wait(0.3f);
		s.View.TouchReel(3);
		s.Wait(0.1f);
		Assert.True(s.Stopped(3));
		Assert.False(s.Stopped(1));
		s.View.PressSpin();
		s.Wait(0.1f);
		Assert.True(s.Stopped(0, 1, 2, 3, 4));

		s = new Scene();
		s.View.PressSpin();
		s.Wait(0.3f);
		s.View.PressSpin();
		s.Wait(0.1f);
		Assert.True(s.Stopped(0, 1, 2, 3, 4));
	}

	[Fact]
	public void BetAboveCreditsShowsOutOfCreditsAndStaysIdle() {
		Scene s = new Scene();
		// A bet above the 1000 credits is refused before any credit is taken, and outOfCredits is
		// the only event logged.
		s.User.BetAmount = 2000;
		s.View.PressSpin();
		Assert.Equal("IdleGameState", s.State);
		Assert.Equal("Out of credits", s.Game.UI.Dialog);
		Assert.Equal("outOfCredits", StatsManager.Instance.Events.Single().Key);
		Assert.Equal(1000, s.User.Credits);
	}

	[Fact]
	public void AnticipatedReelsAreHighlightedSlowedAndStopLaterWithTheSoundStoppedAfterTheLast() {
		Scene s = new Scene();
		// SCAT on the first two reels makes the engine count two scatter reels before reel 2, so
		// reels 2, 3 and 4 are anticipated.
		s.Strips(new[] { 0 }, "SCAT A K", "SCAT K Q", "Q A K", "A K Q", "K Q A");
		s.View.PressSpin();
		s.Wait(2);
		Assert.True(s.View.Reels[2].Highlighted);
		Assert.False(s.Stopped(2));
		Assert.True(s.Sound);
		Assert.Equal(0.5f, s.View.ReelSpeed);
		s.Wait(1.3f);
		Assert.True(s.Stopped(3));
		Assert.False(s.Stopped(4));
		Assert.True(s.Sound);
		s.Wait(1.2f);
		Assert.True(s.Stopped(4));
		Assert.False(s.Sound);
	}

	[Fact]
	public void SuperSymbolSoundStopsOnlyAfterTheReelAfterItsSpan() {
		Scene s = new Scene();
		// A hand-made last spin with reel 2 anticipated and a super symbol of size 1 at reel 1 is
		// set on the main machine, and StopSpinningGameState is entered without pressing spin.
		s.Game.StateMachine.LastSpin = new Spin { Result = {
			FinalPositions = new List<int> { 0, 0, 0, 0, 0 },
			AnticipationResults = { Reels = { 2 }, SuperSymbols = { new SuperSymbolAnticipationResult { ReelIndex = 1, Size = 1 } } } } };
		s.Game.StateMachine.TransitionTo(new StopSpinningGameState());
		s.Wait(1);
		Assert.Single(s.View.Stops, stop => stop.Reels.Contains(1));
		Assert.True(s.Sound);
		s.Wait(0.8f);
		Assert.True(s.View.Stops.Exists(stop => stop.Reels.Contains(2)));
		Assert.False(s.Sound);
	}

	[Fact]
	public void ReelsUnderASuperSymbolBuffStopTogether() {
		Scene s = new Scene();
		s.Strips(new[] { 0 }, "SCAT A K", "SCAT K Q", "Q A K", "A K Q", "K Q A");
		// The buff is kept because reel 2, its X, is anticipated, so reels 2 and 3 share one
		// SyncReelStopData.
		s.User.BuffManager.ActiveBuffs.Add(new SuperSymbolVisualBuff { X = 2, Size = 2 });
		s.View.PressSpin();
		s.WaitFor("IdleGameState");
		Assert.Contains(s.View.Stops, stop => stop.Reels.SequenceEqual(new[] { 2, 3 }));
	}

	[Fact]
	public void OneFragmentShortOfTheTradeStopsEveryReelAtTheWinStreakTime() {
		Scene s = new Scene();
		s.Config.StreakBonus = true;
		// The trade needs 3 fragments and the user holds 2; the engine adds 1 on a spin with a
		// credit win, so the Sevens spin brings the total to 3.
		s.Config.ResourceTrades = new List<ResourceTrade> { new ResourceTrade { SourceResource = new Resource { Name = "WinStreakFragmentClassic", Count = 3 } } };
		s.User.UpdateResource(new Resource { Name = "WinStreakFragmentClassic", Count = 2 });
		s.Strips(new[] { 0 }, Scene.Sevens);
		s.View.PressSpin();
		s.Wait(3.3f);
		Assert.True(s.View.Reels.All(r => r.Spinning && r.Highlighted));
		Assert.True(s.Sound);
		s.Wait(0.5f);
		Assert.True(s.Stopped(0, 1, 2, 3, 4));
		Assert.False(s.View.ShowWinStreakAnticipation);
		Assert.Equal(3, s.User.GetResource("WinStreakFragmentClassic").Count);
		Assert.IsType<BonusFragmentGrantedAnimation>(s.View.PlayingAnimation);
	}

	[Fact]
	public void GrantsAndFragmentsPlayBeforeTheBonusCheckWithTheSpinButtonLockedForTheirTotal() {
		Scene s = new Scene();
		s.Config.StreakBonus = true;
		s.Game.InMachineProgressionEnabled = true;
		s.Game.ProgressMeter.NamespacedResource = "Fire";
		s.Strips(new[] { 0 }, "FIRE A K", "FIRE K Q", "FIRE Q A", "A K Q", "K Q A");
		s.View.PressSpin();
		s.WaitFor("PlayPreBonusCheckAnimationGameState");
		ResouceGrantAnimation grant = Assert.IsType<ResouceGrantAnimation>(s.View.PlayingAnimation);
		Assert.Equal("Fire", s.View.Reels[grant.ReelIndex].ResourceGrantSymbols[grant.ReelPos].Name);
		Assert.Equal(new[] { typeof(DelayAnimation), typeof(BonusFragmentGrantedAnimation), typeof(BonusFragmentResetAnimation) },
			s.View.Animations.Select(a => a.GetType()));
		// A range is used because Update lowers SpinLockTime by 0.1 s every frame after it is set.
		Assert.InRange(s.Game.SpinLockTime, 2.8f, 3);
		Assert.Equal(1.0, StatsManager.Instance.Events.Single(e => e.Key == "HighRollerResourceCollect").Value["Fire"]);
		s.WaitFor("IdleGameState");
	}

	[Fact]
	public void FreeSpinsPlayThroughToTheSummaryWithNoBetTaken() {
		Scene s = new Scene();
		// Rolls of 0 put SCAT at the top of the first three reels for the paid spin, and later
		// rolls of 3 show K, Q and A there. Forced set 30 lands each reel at 6, which shows 7 on
		// the first three reels. A total of 50 and credits of 1040 mean one such spin paid during
		// the run, and the outflow of 10 counts only the paid bet.
		s.Strips(new[] { 0, 0, 0, 0, 0, 3 }, "SCAT A K A K Q 7 A K", "SCAT K Q K Q A 7 K Q", "SCAT Q A Q A K 7 Q A", "A K Q A K Q A K Q", "K Q A K Q A K Q A");
		s.Config.ForcedResultSets[30] = new List<int> { 6, 6, 6, 6, 6 };
		s.View.PressSpin();
		s.WaitFor(() => s.Game.FreeSpinStateMachine != null);
		Assert.Equal("2 Free Spins Left!", s.Game.UI.Notification);
		Assert.Equal(990, s.User.Credits);
		s.WaitFor(() => s.View.PlayingAnimation is ShowFreeSpinSummaryDialogAnimation);
		Assert.Equal(50, ((ShowFreeSpinSummaryDialogAnimation)s.View.PlayingAnimation).TotalWinnings);
		s.WaitFor("IdleGameState");
		Assert.Equal(1040, s.Game.UI.Credits);
		Assert.Equal(10, s.User.Stats.Outflow["Classic"]);
	}

	[Fact]
	public void DoubleGamblesTheWinThenTheBigWinCheckRunsOnTheNewWin() {
		Scene s = new Scene();
		s.Strips(new[] { 0 }, Scene.Sevens);
		s.View.PressSpin();
		s.WaitFor("IdleGameState");
		s.Game.PressDouble();
		Assert.Equal("WaitGameState", s.State);
		Assert.False(s.Game.DoubleOrNothingOffered);
		Assert.True(s.Game.WatchToEarnShown);
		s.WaitFor("IdleGameState");
		// Double either makes the 50 into 100 or loses it, and the credits move to match: 1040 +
		// 50 = 990 + 100, or 1040 - 50 = 990.
		Assert.Contains(s.Game.UI.Win, new[] { 0.0, 100.0 });
		Assert.Equal(990 + s.Game.UI.Win, s.User.Credits);
		Assert.Equal(s.User.Credits, s.Game.UI.Credits);
	}

	[Fact]
	public void BigWinIsAnnouncedAndNoWinOffersNoDouble() {
		Scene s = new Scene();
		// All five reels show 7 on the top row; the win reaches at least 10 times the bet of 10,
		// which is 100, so the notice is shown.
		s.Strips(new[] { 0 }, "7 A K", "7 K Q", "7 Q A", "7 K Q", "7 Q A");
		s.View.PressSpin();
		s.WaitFor("IdleGameState");
		Assert.Equal("Big Win!", s.Game.UI.Notification);

		s = new Scene();
		s.Strips(new[] { 0 }, Scene.Losing);
		s.View.PressSpin();
		s.WaitFor("IdleGameState");
		// With no credit win Double is not offered, so the press leaves the state at Idle.
		s.Game.PressDouble();
		Assert.Equal("IdleGameState", s.State);
	}

	[Fact]
	public void MeltingStickyBuffsAreRefreshedBeforeTheSpinAndHideTheSecondaryUI() {
		Scene s = new Scene();
		s.Config.StickyPattern = "cross";
		s.User.BuffManager.ActiveBuffs.Add(new MeltingStickySymbolBuff { Machine = "Classic", BetResource = "Credits" });
		s.View.PressSpin();
		// A melting sticky buff matching this machine and its bet resource queues the sticky
		// refresh as soon as spin is pressed.
		Assert.IsType<UpdateStickySymbolsAnimation>(s.View.Animations.Peek());
		s.WaitFor("IdleGameState");
		Assert.False(s.Game.SecondaryUIEnabled);
	}

	[Fact]
	public void SpinsLogFirstSpinOnceFTUEEventsNPSCountAndOutflow() {
		Scene s = new Scene();
		UserManager.Instance.Experiments["NPSSurvey"] = 1;
		s.Strips(new[] { 0 }, Scene.Losing);
		s.View.PressSpin();
		s.WaitFor("IdleGameState");
		s.View.PressSpin();
		List<string> events = StatsManager.Instance.Events.Select(e => e.Key).ToList();
		// firstSpinClick is logged on the first spin only, while both FTUE events come with every
		// spin, the second press included.
		Assert.Equal(new[] { "FTUESpin", "FTUECredits", "firstSpinClick", "FTUESpin", "FTUECredits" }, events);
		Assert.Equal(2, s.User.GetResource("Classic_SpinCount").Count);
		// Two bets of 10 give an outflow of 20.
		Assert.Equal(20, s.User.Stats.Outflow["Classic"]);
	}

	[Fact]
	public void QueuedAnimationsPlayInOrderEachForItsDuration() {
		Scene s = new Scene();
		SlotAnimation first = new DelayAnimation(1);
		SlotAnimation second = new SpacerAnimation(0.5f);
		s.View.DisplayAnimation(first);
		s.View.DisplayAnimation(second);
		// The first Update starts the first animation with 1 s left; it ends at about the 11th
		// Update, which also starts the second with 0.5 s. That one ends at about the 16th Update,
		// when OnAnimationsPlayed moves the state on to Idle.
		s.Game.StateMachine.TransitionTo(new WaitGameState(new IdleGameState()));
		s.Wait(0.9f);
		Assert.Same(first, s.View.PlayingAnimation);
		s.Wait(0.4f);
		Assert.Same(second, s.View.PlayingAnimation);
		s.Wait(0.2f);
		Assert.Equal("WaitGameState", s.State);
		s.Wait(0.5f);
		Assert.Equal("IdleGameState", s.State);
	}

	[Fact]
	public void PackagesOfOneVariantComeInButtonOrder() {
		List<LegacyPurchasePackage> packages = new List<LegacyPurchasePackage> {
			new LegacyPurchasePackage { ExperimentVariant = 1, ButtonIndex = 2 },
			new LegacyPurchasePackage { ExperimentVariant = 2, ButtonIndex = 0 },
			new LegacyPurchasePackage { ExperimentVariant = 1, ButtonIndex = 1 } };
		// The variant 2 package is dropped, and the two variant 1 packages come back ordered by
		// ButtonIndex, 1 before 2.
		Assert.Equal(new[] { packages[2], packages[0] }, packages.GetPackagesWithExperimentVariant(1));
	}

	[Fact]
	public void CardStartsFaceDownAndFlipsInFiveSeconds() {
		// Set here because this test builds no Scene.
		Time.deltaTime = 0.1f;
		PlayingCard card = new PlayingCard { FaceUp = true };
		CardTest test = new CardTest { Card = card };
		test.SendMessage("Start");
		Assert.False(card.FaceUp);
		GUILayout.Pressed = "Flip";
		test.SendMessage("OnGUI");
		// With five seconds to run at 0.1 s per Update, 49 Updates leave about 0.1 s; two more
		// bring it to zero or below despite float rounding.
		for (int i = 0; i < 49; i++)
			card.SendMessage("Update");
		Assert.False(card.FaceUp);
		card.SendMessage("Update");
		card.SendMessage("Update");
		Assert.True(card.FaceUp);
	}
}
