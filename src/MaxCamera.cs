using UnityEngine;

[AddComponentMenu("Camera-Control/3dsMax Camera Style")]
public class MaxCamera : MonoBehaviour
{

	public Transform target;
	public Vector3 targetOffset;
	public float distance = 5.0f;
	public float maxDistance = 20;
	public float minDistance = 0.6f;
	public float xSpeed = 200.0f;
	public float ySpeed = 200.0f;
	public int yMinLimit = -80;
	public int yMaxLimit = 80;
	public int zoomRate = 40;
	public float panSpeed = 0.3f;
	public float zoomDampening = 5.0f;

    private float xDeg = 0.0f;
    private float yDeg = 0.0f;
    private float currentDistance;
    private float desiredDistance;
    private Quaternion currentRotation;
    private Quaternion desiredRotation;
    private Quaternion rotation;
    private Vector3 position;


    // Use this for initialization
	void Start () { 
		// OnEnable runs before Start, so Init runs twice on the first enable. Each re-enable
		// resets the orbit to the current pose.
		Init(); 
	}
	
	void OnEnable () { 
		Init(); 
	}

	public void Init ()
	{
		//If there is no target, create a temporary target at 'distance' from the cameras current viewpoint
		if (!target)
		{
			// The target created here is kept, so later Init calls reuse it.
			GameObject go = new GameObject("Cam Target"); 
			go.transform.position = transform.position + (transform.forward * distance);		
			target = go.transform;
		}
		
		// The inspector distance only places a created target. After that it is replaced by the
		// real distance.
		distance = Vector3.Distance(transform.position, target.position);
		currentDistance = distance;
		desiredDistance = distance;

		//be sure to grab the current rotations as starting points.
		position = transform.position;
		rotation = transform.rotation;
		currentRotation = transform.rotation;
		desiredRotation = transform.rotation;
		
		// Vector3.Angle is unsigned, so both start values fall in 0..180.
		xDeg = Vector3.Angle(Vector3.right, transform.right );
		yDeg = Vector3.Angle(Vector3.up, transform.up );
	}

	void LateUpdate ()
	{

        //You can view multitouch info at http://unity3d.com/support/documentation/ScriptReference/Input.GetTouch.html

        //touchCount is the number of fingers with the screen
        //GetTouch(0) is the first touch that Unity sees. So if you have one finger on your screen the event is occuring to touch 0

        // Rotate on 1 finger
        if (Input.touchCount == 1)
        {

            //We rotate on the delta position of your finger since the last frame
            var deltaFinger = Input.touches[0].deltaPosition;
            // Half a degree per pixel of finger movement: 20 px turns 10°.
            xDeg += deltaFinger.x * 0.5f;
            yDeg -= deltaFinger.y * 0.5f;

            // Pitch is held between yMinLimit and yMaxLimit (-80..80 by default), so the camera
            // never flips over the top.
            yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);

            desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
        }

        // Zoom on 2 fingers. The zoom is a bit fast so it is multiplied by a small number for a slower zoom
        else if (Input.touchCount == 2)
        {

            //To zoom, we use the deltaPosition of your finger. So if one finger moves up and one finger moves down
            //then your total delta finger position (the zoom) goes up
            var totalDeltaFinger = Input.touches[0].deltaPosition * 0.1f;
            // Only the first finger's vertical movement is used. Scaling by the distance makes the
            // zoom speed proportional to how far out the camera is.
            desiredDistance -= totalDeltaFinger.y * Time.deltaTime * zoomRate * 0.125f * Mathf.Abs(desiredDistance);
        }

        if (currentRotation != desiredRotation)
        {
            currentRotation = transform.rotation;
            // Each frame covers deltaTime × zoomDampening of the remaining turn. At 50 fps and 5
            // that is 10%.
            rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
            transform.rotation = rotation;
        }

        //Standard Zoom using Axis
        desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
        // The distance stays within minDistance..maxDistance, 0.6..20 by default.
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
        // The camera sits currentDistance back along the view direction from the target, shifted
        // by targetOffset.
        position = target.position - (rotation * Vector3.forward * currentDistance + targetOffset);
        transform.position = position;
    }

	//Ensure Euler angle within bounds	
	static float ClampAngle ( float angle ,  float min , float max  )
	{
		// A single 360° wrap brings the angle into range before the clamp.
		if (angle < -360f)
			angle += 360f;
		if (angle > 360f)
			angle -= 360f;
		
		return Mathf.Clamp(angle, min, max);
	}
}
