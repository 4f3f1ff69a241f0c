// The start program. It does the engine's part: builds the game's scenes in code, as the scene
// files would hold them, loads Main_Menu, then runs frames for the commands on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Host {
    /// <summary>
    /// Scenes are registered in this order, so Main_Menu is scene 0, the one Engine.Start loads,
    /// and the three levels take indices 1 to 3 and share one builder.
    /// </summary>
    static Host() {
        Engine.AddScene("Main_Menu", MainMenuScene);
        foreach (string level in new[] { "island", "mountain", "highway" }) Engine.AddScene(level, LevelScene);
    }

    public static void Main() {
        Start();
        string line;
        // Runs until standard input ends or the game calls Application.Quit. Each report prints
        // the loaded scene, the log lines, then what the last frame drew. The log is cleared only
        // after printing, so anything logged during Start comes out with the first command's
        // report.
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Run(line);
            Console.WriteLine("[" + Application.loadedLevelName + "]");
            foreach (string message in Engine.log) Console.WriteLine("log: " + message);
            foreach (string drawn in Engine.drawn) Console.WriteLine(drawn);
            Engine.log.Clear();
        }
    }

    public static void Start() { Engine.Start(); }

    // tap X Y, hold X Y, release, key K or wait SECONDS; GUI coordinates, origin top left.
    public static void Run(string command) {
        // Runs of spaces are allowed, but an empty line leaves no words, and words[0] then throws.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture, so "0.5" reads as a half on any machine locale.
        Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0]) {
            case "tap": Engine.Tap(number(1), number(2)); break;
            case "hold": Engine.Hold(number(1), number(2)); break;
            case "release": Engine.Release(); break;
            case "key": Engine.Key(Enum.Parse<KeyCode>(words[1], true)); break;
            case "wait":
                // The loop runs one frame fewer than the wait needs, since the Frame call below
                // adds the last: wait 1 gives 1 / 0.02 = 50, so 49 frames here and 50 in all.
                // Math.Round rounds halves to even, so wait 0.01 gives 0 and only the frame below
                // runs.
                for (int i = (int)Math.Round(number(1) / Engine.FrameStep); i > 1 && !Engine.quit; i--) Engine.Frame();
                break;
            default: throw new ArgumentException("unknown command: " + command);
        }
        // Every command ends with this frame, the only one in which a tap or key is seen, because
        // Frame clears them at its end.
        Engine.Frame();
    }

    // Blank placeholder art, named after its field and sized to the layout the scripts assume.
    static Texture2D Art(string name, int width = 1920, int height = 1080) {
        return new Texture2D(width, height) { name = name };
    }

    static GUITexture Image(Texture2D texture) {
        GUITexture image = new GameObject(texture.name).AddComponent<GUITexture>();
        image.texture = texture;
        return image;
    }

    /// <summary>
    /// Position and rotation are set before parenting, so they are world values, and a null parent
    /// leaves the object at the root.
    /// </summary>
    static GameObject Child(string name, Transform parent, Vector3 position, Vector3 euler = default) {
        var go = new GameObject(name);
        go.transform.position = position;
        go.transform.eulerAngles = euler;
        go.transform.parent = parent;
        return go;
    }

    // A mesh piece of the terrain; its vertices are in the terrain's space, as imported models are.
    static Transform Piece(string name, Transform parent, Vector3[] vertices, int[] triangles, int layer = 0) {
        GameObject go = Child(name, parent, Vector3.zero);
        go.layer = layer;
        // vertices is assigned before triangles because the triangles setter recomputes the bounds
        // from the vertices already held.
        go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices, triangles = triangles };
        go.AddComponent<MeshRenderer>();
        return go.transform;
    }

    static Transform Box(string name, Transform parent, float x, float z, float width, float height, float depth, int layer = 0) {
        var corners = new Vector3[8];
        // Bit 0 of i picks x or x + width, bit 1 the floor or the height, bit 2 z or z + depth: i
        // = 6 gives (x, height, z + depth). The triangles cover only the two ends at z and z +
        // depth, but the bounds span all eight corners.
        for (int i = 0; i < 8; i++) corners[i] = new Vector3(x + (i & 1) * width, (i >> 1 & 1) * height, z + (i >> 2) * depth);
        return Piece(name, parent, corners, new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6 }, layer);
    }

    static void MainMenuScene() {
        var menu = new GameObject("MainMenu");
        menu.AddComponent<AudioSource>();
        MainMenu main = menu.AddComponent<MainMenu>();
        main.mainMenuImage = Art("mainMenuImage");
        main.stageSelectImage = Art("stageSelectImage");
        main.disabledImage = Art("disabledImage", 508, 304);
        main.disabledSound = Art("disabledSound", 410, 100);
        main.quitImage = Art("quitImage", 690, 720);
        main.defStyle = new GUIStyle();
        main.disStyle = new GUIStyle();
        main.mainMenuImageGUI = Image(main.mainMenuImage);
        main.stageSelectImageGUI = Image(main.stageSelectImage);
        new GameObject("Analytics").AddComponent<DontDestroyAnalytics>();
    }

    // The three levels share one layout: the terrain prefab, the bike, checkpoints 0 to 4 in a line
    // ahead, the last the finish, and the chase camera.
    static void LevelScene() {
        var terrain = new GameObject("Terrain");
        RoadColliderMaker road = Child("Road", terrain.transform, Vector3.zero).AddComponent<RoadColliderMaker>();
        road.material = new PhysicMaterial { name = "roadMaterial" };
        road.sideOffset = 0.5f;
        road.lowOffset = -1;
        Box("Road_Asphalt", road.transform, -8, -100, 16, 0, 700);
        Box("SCcut_Curb", road.transform, -10, -100, 2, 0.3f, 700);
        Box("Ground", road.transform, -200, -200, 400, 0, 900);
        road.exceptions = new List<Transform> { Box("Tunnel", road.transform, -10, 300, 20, 8, 50) };
        for (int m = 0; m < 2; m++) {
            var side = new Vector3[4];
            // Two thin strips from x 8 to 8.3, each 25 long, starting at z 0 and 50: for m = 1, i
            // = 3 gives (8.3, 0, 75).
            for (int i = 0; i < 4; i++) side[i] = new Vector3(i % 2 == 0 ? 8 : 8.3f, 0, 50 * m + 25 * (i / 2));
            Piece("Markers" + m, road.transform, side, new[] { 0, 2, 1, 1, 2, 3 });
        }
        Child("Lamp", road.transform, new Vector3(10, 0, 50));
        Transform city = Child("City", terrain.transform, Vector3.zero).AddComponent<CityFixer>().transform;
        Box("PQ_Road", city, -20, -100, 40, 0, 700);
        Box("walk_Block1", city, 20, 0, 5, 0.2f, 100);
        Box("Building1", city, 25, 40, 20, 30, 20, 8);
        Box("Building2", city, -45, -60, 20, 30, 20, 8);
        // The terrain leaves the scene but is kept, so it exists only as the prefab handed to the
        // loader below.
        Engine.Prefab(terrain);

        var bike = new GameObject("Motorbike");
        Rigidbody body = bike.AddComponent<Rigidbody>();
        // Engine.Simulate moves only non-kinematic bodies, so while this holds the bike stays put
        // and enters no trigger.
        body.isKinematic = true;
        bike.AddComponent<BoxCollider>().size = new Vector3(1, 2, 2);
        bike.AddComponent<BikeControlMobile>();
        BikeGUIMobile hud = bike.AddComponent<BikeGUIMobile>();
        hud.timeLimit = 60;
        hud.arrow = Art("arrow", 250, 250);
        hud.tachoMeter = Art("tachoMeter", 250, 250);
        hud.pauseImage = Art("pauseImage", 690, 720);
        hud.gameOverImage = Art("gameOverImage", 690, 720);
        hud.completeImage = Art("completeImage", 690, 720);
        hud.shiftGUI = Art("shiftGUI", 148, 50);
        hud.barShiftGUI = Art("barShiftGUI", 100, 25);
        Child("Arrow", bike.transform, new Vector3(0, 2, 1)).AddComponent<ArrowControl>();

        for (int id = 0; id <= 4; id++) {
            GameObject point = Child("Checkpoint", null, new Vector3(20, 0, 100 * id));
            BoxCollider trigger = point.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            // Centred on x 20, the trigger spans x -10 to 50, across the road at -8 to 8. With the
            // bike's box 2 deep, the bounds meet once the bike's centre is within 3 of the
            // checkpoint's z: for checkpoint 1, from z 97 on.
            trigger.size = new Vector3(60, 10, 4);
            point.AddComponent<MeshRenderer>();
            CheckpointControl checkpoint = point.AddComponent<CheckpointControl>();
            checkpoint.checkpointID = id;
            checkpoint.isFinish = id == 4;
            checkpoint.arrow = Child("CheckpointArrow", point.transform, new Vector3(20, 5, 100 * id)).transform;
            checkpoint.arrow.gameObject.AddComponent<MeshRenderer>();
        }

        GameObject view = Child("Camera", null, new Vector3(0, 5, -5));
        view.AddComponent<Camera>();
        view.AddComponent<MotionBlur>();
        BikeCamera chase = view.AddComponent<BikeCamera>();
        // Engine calls Update and OnGUI only on enabled behaviours, so the camera script does
        // nothing until something enables it.
        chase.enabled = false;
        chase.target = bike.transform;
        // Selects layer 8, which here holds only Building1 and Building2, for the line-of-sight
        // raycasts.
        chase.lineOfSightMask = 1 << 8;
        // Eulers (10, 180, 0) and (10, 270, 0) turn these views back toward the bike, one from 6
        // ahead and one from 6 to its right, each tilted 10 degrees down.
        chase.cameraSwitchView = new[] {
            Child("FrontView", bike.transform, new Vector3(0, 2, 6), new Vector3(10, 180, 0)).transform,
            Child("SideView", bike.transform, new Vector3(6, 2, 0), new Vector3(10, 270, 0)).transform
        };

        LevelLoader loader = new GameObject("LevelLoader").AddComponent<LevelLoader>();
        loader.terrain = terrain;
        loader.motorbike = body;
        loader.cameraMobile = chase;
        loader.loadingTexture = Art("loadingTexture");
        loader.loadingBar = Art("loadingBar", 604, 48);
        loader.loadingTextureGUI = Image(loader.loadingTexture);
    }
}
