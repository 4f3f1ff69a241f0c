using UnityEngine;

/// <summary>
/// The bike's controller. Touches on BikeGUIMobile's throttle, brake and nitro areas set the speed,
/// gear and RPM, and the Rigidbody moves the bike along its forward, backwards in reverse.
/// </summary>
public class BikeControlMobile : MonoBehaviour {

    [System.Serializable]
    public class BikeSetting {
        public float maxSpeed = 180.0f;
        public float reverseSpeed = 20.0f;
        // Speed gained per second is a fifth of the torque: 20 km/h on throttle, 30 on nitro.
        public float bikePower = 100.0f;
        public float shiftPower = 150.0f;
        public float brakePower = 60.0f;
        public float gearSpeed = 40.0f;
        public int gears = 5;
        public float idleRPM = 1000.0f;
        public float maxRPM = 6000.0f;
        public float shiftDrain = 25.0f;
        public float shiftRefill = 10.0f;
    }

    public BikeSetting bikeSetting = new BikeSetting();

    // Speed in km/h, and nitro left as the bar's width in pixels, 0 to 100.
    [HideInInspector] public float speed;
    [HideInInspector] public float motorRPM;
    [HideInInspector] public int currentGear = 1;
    [HideInInspector] public float powerShift = 100.0f;
    [HideInInspector] public float curTorque;

    BikeGUIMobile gui;
    // Signed speed along the bike's forward, negative in reverse.
    float forwardSpeed;

    void Start() {
        gui = GetComponent<BikeGUIMobile>();
    }

    void Update() {
        bool accel = false, brake = false, nitro = false;
        float dt = Time.deltaTime;

        if (LevelLoader.canPlay && !gui.isPause) {
            foreach (Touch touch in Input.touches) {
                // Touches have their origin bottom left, the GUI rects top left.
                Vector2 point = new Vector2(touch.position.x, Screen.height - touch.position.y);
                accel |= gui.accelRect.Contains(point);
                brake |= gui.breakRect.Contains(point);
                nitro |= gui.shiftRect.Contains(point);
            }
        }

        // Nitro drives at shiftPower while powerShift lasts, and refills while it is off.
        nitro &= powerShift > 0.0f;
        curTorque = nitro ? bikeSetting.shiftPower : (accel ? bikeSetting.bikePower : 0.0f);
        powerShift = Mathf.Clamp(powerShift + (nitro ? -bikeSetting.shiftDrain : bikeSetting.shiftRefill) * dt, 0.0f, 100.0f);

        if (curTorque > 0.0f) {
            forwardSpeed = Mathf.Clamp(forwardSpeed + curTorque * 0.2f * dt, -bikeSetting.reverseSpeed, bikeSetting.maxSpeed);
        } else if (brake && forwardSpeed > 0.0f) {
            forwardSpeed = Mathf.Clamp(forwardSpeed - bikeSetting.brakePower * dt, 0.0f, bikeSetting.maxSpeed);
        } else if (brake) {
            // Held at a standstill, the brake backs the bike up slowly.
            forwardSpeed = Mathf.Clamp(forwardSpeed - bikeSetting.brakePower * 0.1f * dt, -bikeSetting.reverseSpeed, 0.0f);
        } else {
            // With no input the bike rolls to a stop, 5 km/h a second.
            forwardSpeed -= Mathf.Clamp(forwardSpeed, -5.0f * dt, 5.0f * dt);
        }

        speed = forwardSpeed < 0.0f ? -forwardSpeed : forwardSpeed;
        // Gear 0 is reverse; forward gears change every gearSpeed, and the RPM rises through each.
        currentGear = forwardSpeed < 0.0f ? 0 : System.Math.Min(1 + (int)(forwardSpeed / bikeSetting.gearSpeed), bikeSetting.gears);
        float inGear = currentGear == 0 ? speed / bikeSetting.reverseSpeed : forwardSpeed / bikeSetting.gearSpeed - (currentGear - 1);
        motorRPM = Mathf.Lerp(bikeSetting.idleRPM, bikeSetting.maxRPM, inGear);

        rigidbody.velocity = transform.forward * (forwardSpeed / 3.6f);
    }
}
