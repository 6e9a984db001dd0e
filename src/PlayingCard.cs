using System;
using UnityEngine;

public class PlayingCard : MonoBehaviour {
	public bool FaceUp;

	private bool Target;
	private float TimeLeft;
	private Action OnComplete;

	/// <summary>Turns the card over in that many seconds of Update, or at once when instant.</summary>
	public void FlipTo(bool faceUp, Action onComplete, bool instant, float seconds) {
		Target = faceUp;
		OnComplete = onComplete;
		TimeLeft = seconds;
		if (instant)
			Finish();
	}

	void Update() {
		if (OnComplete != null && (TimeLeft -= Time.deltaTime) <= 0)
			Finish();
	}

	private void Finish() {
		FaceUp = Target;
		Action done = OnComplete;
		OnComplete = null;
		done();
	}
}
