/*
 * Turns this object smoothly toward CheckpointControl.NextCheckpoint, using a child helper
 * transform to work out the facing rotation each frame.
 */
using UnityEngine;

public class ArrowControl : MonoBehaviour {
    Transform myTransform;
    Transform auxTransform;
	
	void Start () {
        myTransform = transform;
        auxTransform = new GameObject("aux").transform;
        auxTransform.position = myTransform.position;
        auxTransform.rotation = myTransform.rotation;
        auxTransform.parent = myTransform;
        

	}

    void Update() {
        auxTransform.LookAt(CheckpointControl.NextCheckpoint);
        // The factor deltaTime*2 eases the turn; at 60 fps each frame closes about 3% of the
        // remaining angle.
        myTransform.rotation = Quaternion.Slerp(myTransform.rotation, auxTransform.rotation, Time.deltaTime * 2.0f);
    }
}
