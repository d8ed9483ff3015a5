/*
 * Base for the mobile effect components. Awake stores the object's transform and renderer in
 * properties that only subclasses can set.
 */
using UnityEngine;

public class SOmobileFX_Abstract : MonoBehaviour {

	Transform _singleTransform;
	public Transform singleTransform
	{
		get {return _singleTransform;}
		protected set {_singleTransform = value;}
	}

    Renderer _singleRenderer;
    public Renderer singleRenderer
    {
        get { return _singleRenderer; }
        protected set { _singleRenderer = value; }
    }

	// Use this for initialization
	public virtual void Awake () {
		// A subclass that overrides Awake must call this base, or singleTransform stays null.
		singleTransform = transform;
        singleRenderer = renderer;
	}
}
