using UnityEngine;

// flyout a gui then play an animation on it
public class SOMobileFXFlyOutGUI : SOmobileFX_Abstract {

	public GameObject animatedObject;
	/// <summary>
	/// Plays the child animation, then removes this GUI object two seconds later.
	/// </summary>
	public void FlyOutEnded()
	{
		animatedObject.animation.Play();
		Destroy(gameObject, 2);
	}


}
