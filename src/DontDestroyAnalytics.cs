/*
 * Keeps one instance alive across scene loads; any later copy destroys its own GameObject.
 */
using UnityEngine;

public class DontDestroyAnalytics : MonoBehaviour {

    static DontDestroyAnalytics mInstance;
    
    void Awake() {

        if (mInstance != null) {
            Destroy(this.gameObject);
            return;
        }

        mInstance = this;
        DontDestroyOnLoad(mInstance);
    }
}
