// Stand-in for the engine's motion blur image effect: it draws nothing and only holds blurAmount.
using UnityEngine;

public class MotionBlur : MonoBehaviour {
    public float blurAmount;
}
