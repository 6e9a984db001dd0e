/// <summary>
/// A purchase package's experiment variant and its button position.
/// </summary>
public class LegacyPurchasePackage {
	public int ExperimentVariant { get; set; }
	public int ButtonIndex { get; set; }
}

public interface IBonusView { }
