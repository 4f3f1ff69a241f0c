/*
 * Shows a loading bar while level setup runs, then releases play. A setup script reports progress
 * through the static percentageLoaded and calls CompleteLoad, which turns off the bike's kinematic
 * mode and enables the camera. After 0.25 s it hides the loading screen, sets canPlay and restores
 * volume from MainMenu.playSound. Audio stays muted while the loading GUI shows.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour {

    public GameObject terrain;
    public Rigidbody motorbike;
    public BikeCamera cameraMobile;
    public Texture2D loadingTexture;
    public GUITexture loadingTextureGUI;
    public Texture2D loadingBar;
    public GUIStyle noStyle;

    public static bool loadComplete;
    public static float percentageLoaded;
    public static bool canPlay;
    static LevelLoader mInstance;

    private bool completed;
    private bool showGUI;
    private float scaleFactor = 1.0f;
    private float scaleFactorW = 1.0f;

    void Awake() {
        mInstance = this;
        Time.timeScale = 1.0f;
        AudioListener.volume = 0.0f;
    }

	void Start () {

        loadingTextureGUI.pixelInset = new Rect(0, 0, Screen.width, Screen.height);

        Time.timeScale = 1.0f;

        percentageLoaded = 0.1f;

        AudioListener.volume = 0.0f;

        showGUI = true;
        canPlay = false;

	    // If loadComplete is still true from an earlier CompleteLoad (MainMenu resets it), play is
	    // released without waiting for setup to report.
	    if( loadComplete ) {
            Debug.Log(Time.timeScale);
            completed = true;
            motorbike.isKinematic = false;
            cameraMobile.enabled = true;
            percentageLoaded = 1.0f;
            StartCoroutine(DelayedStart());
        }

        // The bar layout below uses loading-texture pixels, and these factors map them to the
        // screen; 1080-pixel-high art on a 540-pixel-high screen gives 0.5.
        scaleFactor = (float)Screen.height / loadingTexture.height;
        scaleFactorW = (float)Screen.width / loadingTexture.width;

        Instantiate(terrain);
       
	}

    void OnGUI() {

        if (showGUI) {

            //Loading bar
            GUI.BeginGroup(new Rect(479.0f * scaleFactorW, 990.0f * scaleFactor, 604.0f * scaleFactorW, 48.0f * scaleFactor));
            // The bar slides in from the left: at 0 its x is -604 scaled, fully clipped by the
            // group; at 0.5 it is about -320; at 1 it stops at -35.
            GUI.Label(new Rect(Mathf.Lerp(-604.0f * scaleFactorW,-35.0f * scaleFactorW,percentageLoaded), 0.0f, 604.0f * scaleFactorW, 48.0f * scaleFactor), loadingBar, noStyle);
            GUI.EndGroup();

            //no audio
            AudioListener.volume = 0.0f;
        }
    }

    IEnumerator DelayedStart() {

        yield return new WaitForSeconds(0.25f);

        showGUI = false;
        loadingTextureGUI.enabled = false;
        canPlay = true;
        AudioListener.volume = MainMenu.playSound ? 1 : 0;

    }

    public static void CompleteLoad() {
        if (mInstance != null) {
            mInstance._CompleteLoad();
        }
    }

    private void _CompleteLoad() {
        loadComplete = true;
        motorbike.isKinematic = false;
        cameraMobile.enabled = true;
        StartCoroutine(DelayedStart());

        // Clearing the instance makes any further CompleteLoad call do nothing until another
        // LevelLoader runs Awake.
        mInstance = null;
    }
}
