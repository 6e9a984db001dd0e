/// <summary>
/// What the flow queues on the view, which plays each for its Duration; UILockTime is how long the
/// spin button stays locked for it.
/// </summary>
public class SlotAnimation {
	public bool CanLoop { get; set; }
	public float Duration { get; set; }
	public bool Mandatory { get; set; }
	public float UILockTime { get; set; }
}

public class BonusFragmentGrantedAnimation : DelayAnimation {
	public BonusFragmentGrantedAnimation(float time) : base(time) { }
}

public class BonusFragmentResetAnimation : DelayAnimation {
	public BonusFragmentResetAnimation(float time) : base(time) { }
}
