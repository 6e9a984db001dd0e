// Stand-in for the game's slot-math library (namespace Engine), which no registry serves: only the
// members that the game calls. SlotMachine.Spin computes each spin from the machine's data and the user.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine.Config
{
	public class Achievement { }
	public class AchievementGroupReward { }
}

namespace Engine
{
	public class Level { public int LevelNum = 1; }
	public class MachineLevelUp { }
	public class HighRollerConfig { }
	public class SymbolWithPosition { }
	public class BonusMachine { }

	public class Resource
	{
		public string Name;
		public double Count;
	}

	public class ResourceTrade { public Resource SourceResource; }

	public class Point2 { public int x, y; }

	/// <summary>A pay-table line: Count or more Symbol pay Amount of RewardType (Credits: times the bet).</summary>
	public class Payout
	{
		public string Symbol;
		public int Count;
		public string RewardType;
		public double Amount;
	}

	public class Winning
	{
		public string Name;
		public double Amount;
		public Payout Payout;
	}

	public class ResourceGrant : Winning { }

	public class Buff
	{
		public string Machine;
		public string BetResource;
	}

	public class StickySymbolBuff : Buff { }
	public class MeltingStickySymbolBuff : StickySymbolBuff { }
	public class SuperSymbolVisualBuff : Buff { public int X, Size; }
	public class SuperSymbolAnticipationResult { public int ReelIndex, Size; }

	public class AnticipationResults
	{
		public List<int> Reels = new List<int>();
		public List<Point2> Symbols = new List<Point2>();
		public List<SuperSymbolAnticipationResult> SuperSymbols = new List<SuperSymbolAnticipationResult>();
	}

	public class SpinResult
	{
		public List<int> FinalPositions;
		public List<Winning> Winnings = new List<Winning>();
		public double SpinExp;
		public AnticipationResults AnticipationResults = new AnticipationResults();
	}

	public class Spin
	{
		public double BetAmount;
		public SpinResult Result = new SpinResult();

		public List<Winning> AllWinnings() { return Result.Winnings; }
	}

	public static class WinningListExtensions
	{
		public static double SumResource(this List<Winning> winnings, string name)
		{
			return winnings.Where(w => w.Name == name).Sum(w => w.Amount);
		}
	}

	public class UserStats
	{
		public int SpinCount, BetCount;
		public double SumBets;
		public bool HasSpunOnceThisSession;
		public Dictionary<string, double> Outflow = new Dictionary<string, double>();

		public void TrackOutflow(string machine, double amount)
		{
			Outflow[machine] = Outflow.GetValueOrDefault(machine) + amount;
		}
	}

	public class BuffManager
	{
		public List<Buff> ActiveBuffs = new List<Buff>();

		public List<Buff> GetValidActiveBuffs(string machine, string betResource)
		{
			return ActiveBuffs.FindAll(b => b.Machine == machine && b.BetResource == betResource);
		}
	}

	public class User
	{
		public Level Level = new Level();
		public double Credits, BetAmount, Exp;
		public UserStats Stats = new UserStats();
		public BuffManager BuffManager = new BuffManager();
		private Dictionary<string, double> resources = new Dictionary<string, double>();

		public Resource GetResource(string name)
		{
			return new Resource { Name = name, Count = resources.GetValueOrDefault(name) };
		}

		public void UpdateResource(Resource resource)
		{
			resources[resource.Name] = resources.GetValueOrDefault(resource.Name) + resource.Count;
		}
	}

	public class GameConfig
	{
		public static GameConfig Instance = new GameConfig();

		/// <summary>The stand-in does not model luck.</summary>
		public double CalculateLuck(User user, int variant) { return 0; }
	}

	public class SlotMachineConfig
	{
		public string Name, Scatter, StickyPattern, BetResource = "Credits";
		public List<List<string>> Layout;
		public int VisibleSymbolsPerReel;
		/// <summary>Each payline is one row index per reel.</summary>
		public List<List<int>> Paylines;
		public List<Payout> PayTable;
		public Dictionary<int, List<int>> ForcedResultSets = new Dictionary<int, List<int>>();
		public bool StreakBonus, GrantMachineXP, Managed;
		public List<ResourceTrade> ResourceTrades;
		public float SpinTimeBeforeFirstStop, SpinTimeBetweenEachStop, AnticiationSpinTimeBetweenEachStop, AnticipationSpinningSpeed;
		public float StreakBonusAnticipationStartTime, StreakBonusAnticipationSpeed, StreakBonusAnticipationStopTime;
		public Dictionary<string, int> SymbolHitCounts = new Dictionary<string, int>();

		public int ReelCount { get { return Layout.Count; } }

		public bool IsManaged() { return Managed; }

		public void ResetSymbolHitCounts() { SymbolHitCounts.Clear(); }
	}

	public class SlotMachine
	{
		public SlotMachineConfig Config;
		public Random Random = new Random();

		public SlotMachine(SlotMachineConfig config) { Config = config; }

		/// <summary>Luck, down-weighting and FTUE logging are not modelled: those arguments go unused.</summary>
		public Spin Spin(double bet, User user, double luck, int forceFreeSpinResultSetIfAvailable, double expMultiplier,
			bool unusedFlag1, bool logFTUEResults, bool unusedFlag2, bool unusedFlag3, bool downWeight)
		{
			Spin spin = new Spin { BetAmount = bet };
			SpinResult result = spin.Result;
			if (user.GetResource("FreeSpin").Count > 0)
				user.UpdateResource(new Resource { Name = "FreeSpin", Count = -1 });
			else
				user.Credits -= bet;

			if (!Config.ForcedResultSets.TryGetValue(forceFreeSpinResultSetIfAvailable, out result.FinalPositions))
				result.FinalPositions = Config.Layout.Select(strip => Random.Next(strip.Count)).ToList();
			List<List<string>> window = Config.Layout.Select((strip, reel) => Enumerable.Range(0, Config.VisibleSymbolsPerReel)
				.Select(row => strip[(result.FinalPositions[reel] + row) % strip.Count]).ToList()).ToList();

			foreach (List<int> line in Config.Paylines)
			{
				string symbol = window[0][line[0]];
				int count = 1;
				while (count < line.Count && window[count][line[count]] == symbol)
					count++;
				if (symbol != Config.Scatter)
					Pay(symbol, count, bet, user, result);
			}
			Pay(Config.Scatter, window.Sum(reel => reel.Count(s => s == Config.Scatter)), bet, user, result);

			if (Config.StreakBonus)
			{
				Resource fragment = user.GetResource("WinStreakFragment" + Config.Name);
				fragment.Count = result.Winnings.Exists(w => w.Name == "Credits") ? 1 : -fragment.Count;
				user.UpdateResource(fragment);
			}

			result.SpinExp = bet * expMultiplier;
			user.Exp += result.SpinExp;
			if (Config.GrantMachineXP)
				user.UpdateResource(new Resource { Name = "MachineXP" + Config.Name, Count = result.SpinExp });

			// A reel anticipates once the scatter has shown on two earlier reels.
			int scatterReels = 0;
			for (int reel = 0; reel < Config.ReelCount; reel++)
			{
				if (scatterReels >= 2)
					result.AnticipationResults.Reels.Add(reel);
				for (int row = 0; row < window[reel].Count; row++)
				{
					if (window[reel][row] == Config.Scatter)
						result.AnticipationResults.Symbols.Add(new Point2 { x = reel, y = row });
				}
				if (window[reel].Contains(Config.Scatter))
					scatterReels++;
			}
			foreach (SuperSymbolVisualBuff buff in user.BuffManager.ActiveBuffs.OfType<SuperSymbolVisualBuff>())
			{
				if (result.AnticipationResults.Reels.Contains(buff.X))
					result.AnticipationResults.SuperSymbols.Add(new SuperSymbolAnticipationResult { ReelIndex = buff.X, Size = buff.Size });
			}
			return spin;
		}

		private void Pay(string symbol, int count, double bet, User user, SpinResult result)
		{
			Payout payout = Config.PayTable.Where(p => p.Symbol == symbol && p.Count <= count).OrderBy(p => p.Count).LastOrDefault();
			if (payout == null)
				return;
			if (payout.RewardType == "Credits")
			{
				result.Winnings.Add(new Winning { Name = "Credits", Amount = payout.Amount * bet, Payout = payout });
				user.Credits += payout.Amount * bet;
			}
			else
			{
				result.Winnings.Add(new ResourceGrant { Name = payout.RewardType, Amount = payout.Amount, Payout = payout });
				user.UpdateResource(new Resource { Name = payout.RewardType, Count = payout.Amount });
			}
		}
	}
}
