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
		BikeControlMobile component = target.GetComponent<BikeControlMobile>();
		// Field of view widens with speed. 150 gives 75, and from 300 up it is capped at 90.
		base.camera.fieldOfView = Mathf.Clamp(component.speed / 10f + 60f, 60f, 90f);
		if (component.curTorque == component.bikeSetting.shiftPower)
		{
			// Blur ramps up five times faster than it fades while torque equals shiftPower.
			base.transform.GetComponent<MotionBlur>().blurAmount = Mathf.Lerp(base.transform.GetComponent<MotionBlur>().blurAmount, 1f, Time.deltaTime * 5f);
		}
		else
		{
			base.transform.GetComponent<MotionBlur>().blurAmount = Mathf.Lerp(base.transform.GetComponent<MotionBlur>().blurAmount, 0f, Time.deltaTime);
		}
		if (Input.GetKeyDown(KeyCode.C))
		{
			// Switch cycles through 0 to Length. 0 is the chase view, and n uses
			// cameraSwitchView[n-1].
			Switch++;
			if (Switch > cameraSwitchView.Length)
			{
				Switch = 0;
			}
		}
		if (Switch == 0)
		{
			if (component.currentGear == 0 && component.speed > 2f)
			{
				// Reversing in gear 0 turns the camera around to face the bike's rear.
				backAngle = 180f;
			}
			else
			{
				backAngle = 0f;
			}
			float a = Mathf.SmoothDampAngle(base.transform.eulerAngles.y, target.eulerAngles.y + backAngle, ref yVelocity, smooth);
			base.transform.eulerAngles = new Vector3(Angle, a, 0f);
			Vector3 direction = base.transform.rotation * -Vector3.forward;
			// The ray starts haight above the target. A hit pulls the camera in so geometry on
			// lineOfSightMask stays behind it.
			float b = AdjustLineOfSight(target.position + new Vector3(0f, haight, 0f), direction);
			base.transform.position = target.position + new Vector3(0f, haight, 0f) + direction * b;
		}
		else
		{
			base.transform.position = cameraSwitchView[Switch - 1].position;
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, cameraSwitchView[Switch - 1].rotation, Time.deltaTime * 10f);
		}
	}

	private float AdjustLineOfSight(Vector3 target, Vector3 direction)
	{
		RaycastHit hitInfo;
		if (Physics.Raycast(target, direction, out hitInfo, distance, lineOfSightMask.value))
		{
			return hitInfo.distance;
		}
		return distance;
	}
}
