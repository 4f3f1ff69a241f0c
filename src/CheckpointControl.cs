/*
 * Tracks progress through numbered checkpoints with static state shared by all instances. sCurrID
 * holds the highest ID passed, and the checkpoint whose ID is one higher publishes itself as
 * NextCheckpoint. Touching that checkpoint with the bike's hierarchy makes it LastCheckpoint,
 * advances sCurrID, copies its finish flag to IsFinish and hides its renderers. Checkpoint 0
 * counts as passed from the first frame. Every instance's Start resets the statics, and each
 * non-finish checkpoint aims its arrow at the object named with the next ID.
 */
using UnityEngine;
using System;

public class CheckpointControl : MonoBehaviour {
    public const float OFFSET_HEIGHT = 0.65f;
    public static bool IsFinish;
    public static Transform LastCheckpoint { get { return lastCheckpoint; } }
    public static Transform NextCheckpoint { get { return nextCheckpoint; } }

    public int checkpointID;
    public bool isFinish;
    public Transform arrow;
    static Transform lastCheckpoint;
    static Transform nextCheckpoint;
    static int sCurrID;
    Component[] mRenderers;
    string origName;
    bool mIAmNext;
    bool nextFound;

    void Start() {
        //Bootstrap
        lastCheckpoint = null;
        sCurrID = 0;
        IsFinish = false;

        origName = gameObject.name;
        // Appending the ID lets Update find the following checkpoint by name: an object named Gate
        // with ID 3 becomes Gate3 and looks for Gate4.
        gameObject.name += checkpointID.ToString();
        if( isFinish ) {
            //Hide arrow
            Destroy(arrow.gameObject);
        }

        mRenderers = gameObject.GetComponentsInChildren<Renderer>();
	}

    void Update() {
        //Initial point
        if( !mIAmNext && checkpointID == 0 ) {
            lastCheckpoint = this.transform;
            mIAmNext = true;

            DisableRenderers();
        }

        if( !mIAmNext && checkpointID - sCurrID == 1 ) {
            mIAmNext = true;
            nextCheckpoint = this.transform;
        }

        //Search for Next
        if( !nextFound && !isFinish) {
            GameObject t = GameObject.Find(origName + (checkpointID + 1).ToString());
            if( t != null ) {
                nextFound = true;
                arrow.LookAt(t.transform);
            }
        }


    }

    void OnTriggerEnter(Collider other) {
        // Only the bike's hierarchy counts, and only while this checkpoint is the expected next
        // one and has not been passed yet.
        if( other.transform.root.name.Contains("Motorbike") && mIAmNext && checkpointID > sCurrID ) {
            lastCheckpoint = this.transform;
            sCurrID = checkpointID;
            IsFinish = isFinish;

            DisableRenderers();
        }
    }

    void DisableRenderers() {
        foreach( Renderer rend in mRenderers ) {
            rend.enabled = false;
        }
    }
}
