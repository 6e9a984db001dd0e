/*
 * Drives a PlayingCard for testing: it turns face-down at start, and an on-screen button flips it
 * to the other face on each press.
 */
using UnityEngine;

public class CardTest : MonoBehaviour {
    
    public PlayingCard Card;

    void Start() {
        Card.FlipTo(false, () => { }, true, 0.5f);
    }

    void OnGUI() {
        // The button is square, one tenth of the screen height on each side; for example, a height
        // of 1080 pixels gives a 108-pixel button.
        if (GUILayout.Button("Flip",
            GUILayout.Height(Screen.height / 10),
            GUILayout.Width(Screen.height / 10))) {
            if (Card.FaceUp) {
                Card.FlipTo(false, () => { }, false, 5f);
                return;
            }
            Card.FlipTo(true, () => { }, false, 5f);
        }
    }
}
