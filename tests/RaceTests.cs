/*
 * Rides the island level by holding and tapping screen points, then reads the results from the
 * bike script, the camera and the drawn HUD lines. Holding 1825,955 is the throttle, 95,785 the
 * nitro, 95,955 the brake and reverse, and 95,155 opens the pause menu. Clock parses the countdown
 * text so the tests can check pause, game over and finish timing. The remaining tests cover
 * checkpoints, saving a finished level, the guide arrow and the chase camera's follow, zoom, blur
 * and collision pull-in.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest {
    static BikeControlMobile Bike { get { return Find<BikeControlMobile>("Motorbike"); } }

    // The countdown's seconds, read from "Time: mm:ss:mmm".
    static float Clock() {
        // The prefix 'Label "Time: ' is 13 characters, so the next 9 are mm:ss:mmm. For example,
        // "00:57:000" gives 0*60 + 57 + 0/1000 = 57.0.
        string[] parts = Engine.drawn.First(l => l.StartsWith("Label \"Time: ")).Substring(13, 9).Split(':');
        return int.Parse(parts[0]) * 60 + int.Parse(parts[1]) + int.Parse(parts[2]) / 1000f;
    }

    /// <summary>
    /// Positions within 0.05 units count as equal, which allows for float drift from the camera's
    /// smoothing.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) { return (a - b).magnitude < 0.05f; }

    [Fact]
    public void ThrottleBrakeReverseAndNitroDriveTheBike() {
        // The throttle is held from the first frame of loading. Only 0.3 seconds have passed, so
        // the bike is still held and its speed stays 0.
        Run("wait 0.1", "tap 555 550", "wait 0.1", "tap 698 432", "hold 1825 955", "wait 0.3");
        Assert.Equal(0, Bike.speed);
        Run("wait 3");
        Assert.Equal(Bike.bikeSetting.bikePower, Bike.curTorque);
        Assert.True(Bike.speed > 30 && Bike.currentGear >= 1);
        Assert.True(Bike.transform.position.z > 0);
        // Nitro swaps the torque to shiftPower and drains powerShift, which stands near 75 after
        // one second.
        Run("hold 95 785", "wait 1");
        Assert.Equal(Bike.bikeSetting.shiftPower, Bike.curTorque);
        Assert.InRange(Bike.powerShift, 74, 76);
        // After eight seconds of braking the bike has stopped and reversed in gear 0. Over the
        // next second z decreases, and the unused nitro has refilled to 100.
        Run("release", "hold 95 955", "wait 8");
        float z = Bike.transform.position.z;
        Run("wait 1");
        Assert.Equal(0, Bike.currentGear);
        Assert.True(Bike.transform.position.z < z);
        Assert.Equal(100, Bike.powerShift);
    }

    [Fact]
    public void HudShowsNeedleGearSpeedNitroAndCountdown() {
        PlayIsland();
        Assert.True(Drawn("Texture \"arrow\" (1676, 0, 250, 250) rotated -125"));
        Assert.True(Drawn("Label \"N\""));
        Assert.True(Drawn("Label \"Time: 00:00:000\""));
        Run("hold 1825 955", "hold 95 785", "wait 3");
        // The needle angle is motorRPM / 20 - 175, so the idle reading of -125 above matches an
        // RPM of 1000.
        Assert.True(Drawn("Texture \"arrow\" (1676, 0, 250, 250) rotated " + (Bike.motorRPM / 20f - 175f)));
        Assert.True(Drawn("Label \"" + Bike.currentGear + "\""));
        Assert.True(Drawn("Label \"" + (int)Bike.speed + "\" (1770, 104, 100, 30)"));
        Assert.True(Drawn("Label \"KM/H\""));
        Assert.True(Drawn(string.Format("Texture \"barShiftGUI\" (1606, 36, {0:0}, 25)", Bike.powerShift)));
        // Three seconds into the ride the countdown reads about 57. Adding 60 to timeLimit lifts
        // it to about 117 within one frame.
        Assert.InRange(Clock(), 56.9f, 57.1f);
        Find<BikeGUIMobile>("Motorbike").timeLimit += 60;
        Run("wait 0.02");
        Assert.InRange(Clock(), 116.5f, 117.5f);
        Run("release", "hold 95 955", "wait 10");
        Assert.True(Drawn("Label \"R\""));
    }

    [Fact]
    public void PauseFreezesTheClockAsksOneInterstitialAndResumes() {
        PlayIsland();
        Run("hold 1825 955", "wait 1", "release", "tap 95 155", "wait 0.1");
        float paused = Clock(), speed = Bike.speed;
        Engine.log.Clear();
        // While paused, holding the throttle neither speeds the bike nor moves the clock, and
        // nothing is logged for 0.6 seconds.
        Run("hold 1825 955", "wait 0.6");
        Assert.True(Drawn("Box \"pauseImage\" (615, 180, 690, 720)"));
        Assert.Equal(paused, Clock());
        Assert.True(Bike.speed < speed);
        Assert.Empty(Engine.log);
        Run("wait 1");
        // The interstitial is requested once, between 0.6 and 1.6 seconds into the pause.
        Assert.Single(Engine.log, "AdMob: PlaceAd");
        Run("release", "tap 960 445", "wait 0.1");
        Assert.False(Drawn("Box \"pauseImage\""));
        // The resume tap at 960,445 restarts the countdown; during the 0.1-second wait it drops by
        // 0.05 to 0.2.
        Assert.InRange(paused - Clock(), 0.05f, 0.2f);
    }

    [Fact]
    public void RunningOutOfTimeShowsGameOver() {
        PlayIsland();
        // One second of throttle plus 60 seconds idle runs past the time limit.
        Run("hold 1825 955", "wait 1", "release", "wait 60");
        Assert.True(Drawn("Box \"gameOverImage\" (615, 180, 690, 720)"));
        Assert.Equal(0, AudioListener.volume);
        Run("tap 960 500", "wait 0.5");
        Assert.Equal("island", Application.loadedLevelName);
        Assert.False(Drawn("Box \"gameOverImage\""));
        // With a one-second limit, game over comes within the 1.5-second wait. The tap at 960,740
        // then returns to the main menu.
        Find<BikeGUIMobile>("Motorbike").timeLimit = 1;
        Run("hold 1825 955", "wait 1.5", "tap 960 740", "wait 0.2");
        Assert.Equal("Main_Menu", Application.loadedLevelName);
    }

    [Fact]
    public void RidingThroughTheCheckpointsFinishesAndUnlocksTheNextStage() {
        PlayIsland();
        // The last checkpoint has no child objects, unlike the others, which carry the arrow
        // checked below.
        Assert.Equal(0, GameObject.Find("Checkpoint4").transform.childCount);
        Run("hold 1825 955", "hold 95 785", "wait 6");
        Assert.Same(GameObject.Find("Checkpoint1").transform, CheckpointControl.LastCheckpoint);
        Assert.Same(GameObject.Find("Checkpoint2").transform, CheckpointControl.NextCheckpoint);
        Assert.False(Find<Renderer>("Checkpoint1").enabled);
        Assert.True(Find<Renderer>("Checkpoint2").enabled);
        // After the first checkpoint, its arrow points almost straight along +z, toward the second
        // checkpoint.
        Assert.True(GameObject.Find("Checkpoint1").GetComponent<CheckpointControl>().arrow.forward.z > 0.99f);
        Run("wait 10");
        Assert.True(Drawn("Box \"completeImage\" (615, 180, 690, 720)"));
        Assert.Contains("AdMob: PlaceAd", Engine.log);
        float done = Clock();
        Run("wait 1");
        // The clock stops once the finish box shows.
        Assert.Equal(done, Clock());
        Run("tap 960 740", "wait 0.2", "tap 555 550", "wait 0.1");
        // The second stage tile is now a button; while that stage was locked it was drawn as a
        // label.
        Assert.True(Drawn("Button \"\" (1010, 280, 508, 304)"));
    }

    [Theory]
    [InlineData("island")]
    [InlineData("mountain")]
    [InlineData("highway")]
    public void NextRecordsTheFinishedLevelAndLoadsItAgain(string level) {
        Application.LoadLevel(level);
        Run("wait 1");
        // Finishing is forced by setting the static flag instead of riding, so all three levels
        // can be checked the same way.
        CheckpointControl.IsFinish = true;
        Run("wait 0.1", "tap 960 500", "wait 0.02");
        Assert.Equal(level, Application.loadedLevelName);
        // Of the three completion keys, exactly one must be set: the one for this level.
        Assert.Equal(new[] { level + "Completed" }, new[] { "island", "mountain", "highway" }.Select(l => l + "Completed").Where(PlayerPrefs.HasKey));
    }

    [Fact]
    public void GuideArrowTurnsSmoothlyTowardTheNextCheckpoint() {
        Run("wait 0.1", "tap 555 550", "wait 0.1", "tap 698 432", "wait 0.1");
        Transform arrow = GameObject.Find("Arrow").transform;
        // The arrow's yaw starts at 0.5 to 3 degrees and reaches 11 to 11.8 degrees only after
        // three seconds. This shows it turns gradually toward its target rather than jumping.
        Assert.InRange(arrow.eulerAngles.y, 0.5f, 3);
        Run("wait 3");
        Assert.InRange(arrow.eulerAngles.y, 11, 11.8f);
    }

    [Fact]
    public void ChaseCameraFollowsWidensBlursAndTurnsRoundInReverse() {
        PlayIsland();
        Transform view = GameObject.Find("Camera").transform;
        // The expected position is 5 units from (0, 5, 0), raised 20 degrees behind the bike. With
        // sin 20° ≈ 0.342 and cos 20° ≈ 0.940, that is about (0, 6.71, -4.70).
        Assert.True(Near(new Vector3(0, 5 + 5 * (float)System.Math.Sin(20 * Mathf.Deg2Rad), -5 * (float)System.Math.Cos(20 * Mathf.Deg2Rad)), view.position));
        Run("hold 1825 955", "hold 95 785", "wait 2");
        // The field of view widens by a tenth of the speed, compared to three decimal places.
        Assert.Equal(60 + Bike.speed / 10, Find<Camera>("Camera").fieldOfView, 3);
        Assert.True(Find<MotionBlur>("Camera").blurAmount > 0.9f);
        Run("release", "wait 2");
        Assert.True(Find<MotionBlur>("Camera").blurAmount < 0.2f);
        Run("hold 95 955", "wait 8");
        // After eight seconds in reverse the camera has swung round to face roughly backwards,
        // near 180 degrees of yaw.
        Assert.InRange(view.eulerAngles.y, 175, 185);
    }

    [Fact]
    public void CameraViewsCycleAndGeometryPullsTheChaseCameraIn() {
        PlayIsland();
        Transform view = GameObject.Find("Camera").transform;
        Vector3 chase = view.position;
        Run("key C");
        Assert.True(Near(GameObject.Find("FrontView").transform.position, view.position));
        Run("key C");
        Assert.True(Near(GameObject.Find("SideView").transform.position, view.position));
        Run("key C", "wait 2");
        Assert.True(Near(chase, view.position));
        // A wall on layer 8 between the chase position and the bike pulls the camera in to between
        // 1 and 2 units from (0, 5, 0).
        var wall = new GameObject("Wall") { layer = 8 };
        wall.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        wall.transform.position = new Vector3(0, 6, -2);
        Run("wait 0.02");
        Assert.InRange((view.position - new Vector3(0, 5, 0)).magnitude, 1, 2);
    }
}
