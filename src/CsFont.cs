using UnityEngine;

public class CsFont : MonoBehaviour {
    public UILabel label1;
    public UILabel label2;

	// Use this for initialization
	void Start () {
        // Each text is appended after its label's existing text.
        label1.color = Color.red;
        label1.text += "+5p";

        label2.color = new Color(0.6f, 0.6f, 0.6f);
        label2.text += "every 30 minutes after you run the app";
	}
}
