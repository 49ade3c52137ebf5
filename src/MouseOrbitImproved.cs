/*
 * Orbits this camera around target: it spins slowly on its own, one-finger drags turn it and
 * two-finger pinches change its distance. Any touch input pauses the automatic spin for delay
 * seconds. Yaw x and pitch y are kept as angles, with pitch limited to yMinLimit..yMaxLimit. Each
 * frame the camera is placed distance units back from target along that rotation.
 */
using UnityEngine;

public class MouseOrbitImproved : MonoBehaviour
{
	public Transform target;
	public float pinchSpeed;
	private float lastDist;
	private float curDist;
	public int yStart;

	public float distance = 1.5f;
	public int cameraSpeed = 5;

	public float xSpeed = 175.0f;
	public float ySpeed = 75.0f;
	public int yMinLimit = 10;
	public int yMaxLimit = 80;
	public float minDistance = 0.5f;
	public float maxDistance = 1.5f;
	
	private float x;
	private float y;
	private Touch touch;

	private bool isManualRotate;
	private float startTime;
	private float endTime;
	private float delay = 5f;

	void Start () 
	{
		var angles = transform.eulerAngles;
		
		// The angles start from the camera's current orientation.
		x = angles.y;
		y = angles.x;
		
		if(GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	void Update () 
	{
		if (target && GetComponent<Camera>())
		{	
			if (!isManualRotate)
			{
				// The auto-spin adds a fixed step each frame, not each second: with xSpeed 175
				// that is 0.35 degrees per frame.
				x += xSpeed * 0.002f;
			}
			else
			{
				// startTime counts up by frame time from the touch moment until it passes endTime,
				// which is delay seconds later.
				startTime += Time.deltaTime;
				if (startTime > endTime)
					isManualRotate = false;
			}

			//single touch
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					touch = Input.GetTouch(0);
					
					x += touch.deltaPosition.x * xSpeed * 0.02f;
					y -= touch.deltaPosition.y * ySpeed * 0.02f;

					ManualRotate();
				}
			}

			//multi touch
			if (Input.touchCount > 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
				{
					Touch touchOne = Input.GetTouch(0);
					Touch touchTwo = Input.GetTouch(1);
					
					curDist = Vector2.Distance(touchOne.position, touchTwo.position);
					if (curDist > lastDist) 
					{
						// Spreading the fingers moves the camera out and pinching moves it in; the
						// step is the gap between the two fingers' frame deltas times pinchSpeed /
						// 10.
						distance += Vector2.Distance(touchOne.deltaPosition,touchTwo.deltaPosition) * pinchSpeed / 10f;
					}
					else 
					{
						distance -= Vector2.Distance(touchOne.deltaPosition, touchTwo.deltaPosition) * pinchSpeed / 10f;
					}
					distance = Mathf.Clamp(distance, minDistance, maxDistance);
					// lastDist keeps the last finger spacing, including between separate pinches.
					lastDist = curDist;
					ManualRotate();
				}
			}
            
			y = ClampAngle(y, yMinLimit, yMaxLimit);

			var rotation = Quaternion.Euler(y, x, 0);
			var position = new Vector3(0, 0, -distance);

            transform.rotation = rotation;
			// Rotating the offset (0,0,-distance) puts the camera behind target along its view
			// direction, so it always looks at target.
			transform.position = rotation * position + target.position;
		}
	}

	void ManualRotate()
	{
		isManualRotate = true;
		startTime = Time.timeSinceLevelLoad;
		endTime = Time.timeSinceLevelLoad + delay;
	}

	static float ClampAngle (float angle, float min, float max) 
	{
		// One wrap brings an angle like 370 to 10 before clamping; with the default 10..80 limits
		// a pitch of 95 becomes 80.
		if (angle < -360) angle += 360;
		if (angle > 360) angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
}
