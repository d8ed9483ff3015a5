using UnityEngine;

public class CsFont : MonoBehaviour {
    public UILabel label1;
    public UILabel label2;

	// Use this for initialization
	void Start () {
        // Both texts are appended after label1's existing text.
        label1.color = Color.red;
        label1.text += "+5p";

        label1.color = new Color(0.6f, 0.6f, 0.6f);
        label1.text += "every 30 minutes after you run the app";
	}
}
