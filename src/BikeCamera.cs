/*
 * Drives a chase camera for the bike in target. Each frame it widens the field of view with speed
 * and ramps motion blur while torque equals the shift power. It then either orbits behind the bike
 * or snaps to a fixed view chosen with C.
 */
using UnityEngine;

public class BikeCamera : MonoBehaviour
{
	public float smooth = 0.3f;

	public Transform target;

	public float distance = 5f;

	public float haight = 5f;

	public float Angle = 20f;

	public Transform[] cameraSwitchView;

	public LayerMask lineOfSightMask = 0;

	public GUISkin GUISkin;

	private float yVelocity;

	private float xVelocity;

	private int Switch;

	private float backAngle;

	private void Update()
	{
		BikeControlMobile bike = target.GetComponent<BikeControlMobile>();
		// Speed 150 gives 75 degrees; 300 or more caps at 90.
		camera.fieldOfView = Mathf.Clamp(bike.speed / 10f + 60f, 60f, 90f);
		if (bike.curTorque == bike.bikeSetting.shiftPower)
		{
			transform.GetComponent<MotionBlur>().blurAmount = Mathf.Lerp(transform.GetComponent<MotionBlur>().blurAmount, 1f, Time.deltaTime * 5f);
		}
		else
		{
			transform.GetComponent<MotionBlur>().blurAmount = Mathf.Lerp(transform.GetComponent<MotionBlur>().blurAmount, 0f, Time.deltaTime);
		}
		if (Input.GetKeyDown(KeyCode.C))
		{
			Switch++;
			// Switch cycles from 0 to cameraSwitchView.Length; 0 is the follow camera and n uses
			// cameraSwitchView[n-1].
			if (Switch > cameraSwitchView.Length)
			{
				Switch = 0;
			}
		}
		if (Switch == 0)
		{
			// In gear 0 above speed 2 the camera turns 180 degrees to view the bike from the
			// front.
			if (bike.currentGear == 0 && bike.speed > 2f)
			{
				backAngle = 180f;
			}
			else
			{
				backAngle = 0f;
			}
			float yAngle = Mathf.SmoothDampAngle(transform.eulerAngles.y, target.eulerAngles.y + backAngle, ref yVelocity, smooth);
			transform.eulerAngles = new Vector3(Angle, yAngle, 0f);
			Vector3 direction = transform.rotation * -Vector3.forward;
			// The raycast shortens the boom to the first hit on lineOfSightMask, so geometry
			// between the pivot and the camera pulls it closer.
			float sightDistance = AdjustLineOfSight(target.position + new Vector3(0f, haight, 0f), direction);
			transform.position = target.position + new Vector3(0f, haight, 0f) + direction * sightDistance;
		}
		else
		{
			transform.position = cameraSwitchView[Switch - 1].position;
			transform.rotation = Quaternion.Lerp(transform.rotation, cameraSwitchView[Switch - 1].rotation, Time.deltaTime * 10f);
		}
	}

	private float AdjustLineOfSight(Vector3 origin, Vector3 direction)
	{
		RaycastHit hitInfo;
		if (Physics.Raycast(origin, direction, out hitInfo, distance, lineOfSightMask.value))
		{
			return hitInfo.distance;
		}
		return distance;
	}
}
