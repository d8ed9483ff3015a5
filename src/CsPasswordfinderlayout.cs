using UnityEngine;

public class CsPasswordfinderlayout : MonoBehaviour
{
    public UIInput input;

	// Update is called once per frame
	void Update ()
    {
        if(input.isSelected)
        {
            // Lifts the panel while the input is selected, to keep it above the on-screen
            // keyboard.
            transform.localPosition = new Vector3(0, 460, -300);
        }
        else
        {
            transform.localPosition = new Vector3(0, 25, -300);    
        }
	}
}
