/*
 * Static singletons give the game a shared user, an event log and a list of playing sounds, each
 * kept in memory so that tests can replace Instance and read what was recorded. The default user
 * starts with 1000 credits and a bet of 10.
 */
using System.Collections.Generic;
using Engine;

public class UserManager {
	public static UserManager Instance = new UserManager();

	public User User = new User { Credits = 1000, BetAmount = 10 };
	public Dictionary<string, int> Experiments = new Dictionary<string, int>();
	public double ExpMultiplier = 1;

	public double SetBet(double bet) {
		User.BetAmount = bet;
		return bet;
	}

	public int GetExperiment(string name) {
		// An experiment name that is not in the dictionary gives 0.
		return Experiments.GetValueOrDefault(name);
	}

	public double GetExpMultiplier() {
		return ExpMultiplier;
	}
}

public enum StatTarget { All }

public class StatsManager {
	public static StatsManager Instance = new StatsManager();

	public List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

	public void LogEvent(string name, Dictionary<string, object> values, bool timed = false, long count = 0, bool revenueEvent = false, double revenue = 0, StatTarget target = StatTarget.All) {
		// Only the name and the values are kept; the timing, count, revenue and target arguments
		// are dropped.
		Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, values));
	}

	public void FTUESpin() {
		// Reads whichever user UserManager.Instance holds at the time of the call.
		LogEvent("FTUESpin", new Dictionary<string, object>() { { "spinCount", UserManager.Instance.User.Stats.SpinCount } });
	}

	public void FTUECredits() {
		LogEvent("FTUECredits", new Dictionary<string, object>() { { "credits", UserManager.Instance.User.Credits } });
	}
}

public class SlotsAudioManager {
	public static SlotsAudioManager Instance = new SlotsAudioManager();

	/// <summary>The sounds playing, each as "machine/sound".</summary>
	public List<string> Playing = new List<string>();

	public void PlaySound(string sound, string machine) {
		Playing.Add(machine + "/" + sound);
	}
}
