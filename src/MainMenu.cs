/*
 * Draws the main menu, the stage select screen and the quit dialog with immediate-mode GUI over
 * full-screen background textures, switching between them through currState. The buttons are
 * invisible rectangles laid out in main-menu-image pixels and scaled to the screen. Stage unlocks
 * and the sound setting are read from PlayerPrefs into public statics, and LevelLoader reads
 * playSound from there. Island is always open, mountain needs islandCompleted and highway needs
 * mountainCompleted. A banner ad is placed shortly after start and ended before a stage loads.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    enum MenuState { Main, StageSelect, Options, Quit }

    public GUITexture mainMenuImageGUI;
    public GUITexture stageSelectImageGUI;

    public Texture2D mainMenuImage;
    public Texture2D stageSelectImage;
    public Texture2D disabledImage;
    public Texture2D disabledSound;
    public Texture2D quitImage;

    public GUIStyle defStyle;
    public GUIStyle disStyle;

    public static bool islandCompleted;
    public static bool mountainCompleted;
    public static bool highwayCompleted;
    public static bool playSound;
    
    /// <summary>
    /// Starts as Main, the enum's first value.
    /// </summary>
    MenuState currState;
    AudioSource mAudioSource;
    Rect quitRect;
    float delayTime;
    bool bannerPlaced;
    float scaleFactor = 1.0f;
    float scaleFactorW = 1.0f;
    float scaleFactorImage = 1.0f;

    void Start() {

        mainMenuImageGUI.enabled = true;
        stageSelectImageGUI.enabled = false;

        mainMenuImageGUI.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        stageSelectImageGUI.pixelInset = new Rect(0, 0, Screen.width, Screen.height);

        scaleFactor = (float)Screen.height / mainMenuImage.height;
        scaleFactorW = (float)Screen.width / mainMenuImage.width;

        mAudioSource = audio;

        // Resetting this makes the next stage's LevelLoader wait for CompleteLoad instead of
        // releasing play in its Start.
        LevelLoader.loadComplete = false;

        islandCompleted = PlayerPrefs.GetInt("islandCompleted", 0) == 1;
        mountainCompleted = PlayerPrefs.GetInt("mountainCompleted", 0) == 1;
        highwayCompleted = PlayerPrefs.GetInt("highwayCompleted", 0) == 1;

        // Seeds sound as on for a first launch, so the read below with default 0 still yields
        // true.
        if( !PlayerPrefs.HasKey("playSound") ) {
            PlayerPrefs.SetInt("playSound", 1);
        }

        // Shrinks the quit dialog in 0.2 steps until it fits: a 1000-pixel image on a 700-pixel
        // screen goes 1.0, 0.8, then stops at about 0.6 (600 pixels).
        while( quitImage.height * scaleFactorImage > Screen.height ) {
            scaleFactorImage -= 0.2f;
        }

        // Centres the dialog by using half of the leftover screen space on each axis as its
        // offset.
        quitRect = new Rect((Screen.width - quitImage.width * scaleFactorImage) * 0.5f, (Screen.height - quitImage.height * scaleFactorImage) * 0.5f, quitImage.width * scaleFactorImage, quitImage.height * scaleFactorImage);

        playSound = PlayerPrefs.GetInt("playSound", 0) == 1;
        // Update places the banner on the first frame after Time.time passes this mark, and
        // bannerPlaced keeps it to once.
        delayTime = Time.time + 0.25f;
    }

    void Update() {
        if (!bannerPlaced && Time.time > delayTime) {
            bannerPlaced = true;
            AdMobController.PlaceBanner();
        }
    }

    void OnGUI() {
        // In the Quit state the main menu is drawn underneath, with its buttons disabled, and the
        // dialog is drawn on top.
        switch (currState) { 
		    case MenuState.Main: 
                ShowMainMenu();
			break;
            case MenuState.StageSelect:
                ShowStageSelect();
            break;
            case MenuState.Quit:
                ShowMainMenu();
                ShowQuitMenu();
            break;
        }
    }

    void ShowQuitMenu() {
        // Button rects inside the group are in quit-image pixels and are scaled by
        // scaleFactorImage, so they follow the shrunken dialog.
        GUI.BeginGroup(quitRect);
        GUI.Box(new Rect(0, 0, quitRect.width, quitRect.height), quitImage, defStyle);

        //Quit
        if (GUI.Button(new Rect(132f * scaleFactorImage, 268f * scaleFactorImage, 426f * scaleFactorImage, 110f * scaleFactorImage), "", defStyle)) {
            if (playSound) {
                mAudioSource.Play();
            }

            // The click sound is started just before the quit call, so it may not finish playing.
            Application.Quit();
        }

        //Main
        if (GUI.Button(new Rect(132f * scaleFactorImage, 507f * scaleFactorImage, 426f * scaleFactorImage, 110f * scaleFactorImage), "", defStyle)) {
            if (playSound) {
                mAudioSource.Play();
            }

            currState = MenuState.Main;
        } 

        GUI.EndGroup();
    }

    void ShowMainMenu() {
        // While the quit dialog is open these buttons still draw but ignore clicks; GUI.enabled is
        // set back to true at the end so that later controls are not greyed out.
        GUI.enabled = (currState != MenuState.Quit);

        //PLAY
        if (GUI.Button(new Rect(340f * scaleFactorW, 500f * scaleFactor, 430 * scaleFactorW, 100f * scaleFactor), "", defStyle)) {
            if (playSound) {
                mAudioSource.Play();
            }
            
            currState = MenuState.StageSelect;
            mainMenuImageGUI.enabled = false;
            stageSelectImageGUI.enabled = true;
        }

        //SOUND
        if (playSound && GUI.Button(new Rect(340f * scaleFactorW, 630f * scaleFactor, 430f * scaleFactorW, 100f * scaleFactor), "", defStyle)) {
            if (playSound) {
                mAudioSource.Play();
            }
            playSound = false;
            PlayerPrefs.SetInt("playSound", 0);
        } else if(!playSound && GUI.Button(new Rect(352f * scaleFactorW, 637f * scaleFactor, 410f * scaleFactorW, 100f * scaleFactor), disabledSound, defStyle)) {
            if (playSound) {
                mAudioSource.Play();
            }
            playSound = true;
            PlayerPrefs.SetInt("playSound", 1);
        }

        //QUIT
        if (GUI.Button(new Rect(340f * scaleFactorW, 770f * scaleFactor, 430 * scaleFactorW, 100f * scaleFactor), "", defStyle)) {
            if (playSound) {
                mAudioSource.Play();
            }
            currState = MenuState.Quit;
        }

        GUI.enabled = true;
    }

    void ShowStageSelect() {

        //Island
        if (GUI.Button(new Rect(444f * scaleFactorW, 280f * scaleFactor, 508 * scaleFactorW, 304 * scaleFactor), "", defStyle)) {
            if (playSound) {
                mAudioSource.Play();
            }
            // Each unlocked stage button ends the banner, then loads its scene by name.
            AdMobController.EndBanner();
            Application.LoadLevel("island");
        }

        //Disabled mountains
        if (!islandCompleted) {
            GUI.Label(new Rect(1010f * scaleFactorW, 280f * scaleFactor, 508 * scaleFactorW, 304 * scaleFactor), "", disStyle);
        } else {
            //Mountains
            if (GUI.Button(new Rect(1010f * scaleFactorW, 280f * scaleFactor, 508 * scaleFactorW, 304 * scaleFactor), "", defStyle)) {
                if (playSound) {
                    mAudioSource.Play();
                }
                AdMobController.EndBanner();
                Application.LoadLevel("mountain");
            }
        }

        //Highway
        if (!mountainCompleted) {
            GUI.Label(new Rect(444f * scaleFactorW, 644f * scaleFactor, 508 * scaleFactorW, 304 * scaleFactor), "", disStyle);
        } else {
            //Highway
            if (GUI.Button(new Rect(444f * scaleFactorW, 644f * scaleFactor, 508 * scaleFactorW, 304 * scaleFactor), "", defStyle)) {
                if (playSound) {
                    mAudioSource.Play();
                }
                AdMobController.EndBanner();
                Application.LoadLevel("highway");
            }
        }

        //City disabled
        GUI.Label(new Rect(1010f * scaleFactorW, 644f * scaleFactor, 508 * scaleFactorW, 304 * scaleFactor), "", disStyle);

        //Go Back
        if (GUI.Button(new Rect(96f * scaleFactorW, 930f * scaleFactor, 258 * scaleFactorW, 74 * scaleFactor), "", defStyle)) {
            if (playSound) {
                mAudioSource.Play();
            }
	        // Going back restores both the Main state and the main-menu background.
	        currState = MenuState.Main;
            mainMenuImageGUI.enabled = true;
            stageSelectImageGUI.enabled = false;
        }

    }
}
