/*
 * Drives the start program from the main menu into the island level with taps and timed waits,
 * then checks what the level loader builds and when. One test catches the loading screen mid-load
 * and steps frame by frame until the bike's Rigidbody stops being kinematic, which marks the end
 * of building. The other tests check the finished scene: which pieces got colliders, how the
 * marker walls and city meshes were built, and how building colliders follow the camera view. The
 * last one checks that restarting a level after a completed load skips the loading screen, while
 * coming back through the menu shows it again.
 */
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
    [Fact]
    public void LoadingScreenShowsUntilTheBuildersCompleteTheLoad() {
        // These are the same taps as PlayIsland, but the wait is cut to 0.02 seconds so the
        // loading screen is still up.
        Run("wait 0.1", "tap 555 550", "wait 0.1", "tap 698 432", "wait 0.02");
        Rigidbody bike = Find<Rigidbody>("Motorbike");
        Assert.True(Drawn("GUITexture loadingTexture (0, 0, 1920, 1080)"));
        Assert.True(Drawn("Label \"loadingBar\" (-68, 990, 604, 48)"));
        Assert.Equal(0, AudioListener.volume);
        Assert.True(bike.isKinematic);
        Assert.False(Find<BikeCamera>("Camera").enabled);
        while (bike.isKinematic) Run("wait 0.02");
        Assert.True(Find<BikeCamera>("Camera").enabled);
        Assert.True(Drawn("Label \"loadingBar\" (444, 990, 604, 48)"));
        Assert.False(LevelLoader.canPlay);
        // Play stays locked for a short while after the build; 0.26 more seconds is enough for the
        // overlay to go, canPlay to turn true and the listener volume to rise to 1.
        Run("wait 0.26");
        Assert.False(Drawn("GUITexture loadingTexture"));
        Assert.True(LevelLoader.canPlay);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void RoadPiecesGetCollidersAndMarkersGetWalls() {
        PlayIsland();
        Assert.Null(Find<MeshCollider>("Road_Asphalt"));
        Assert.Null(Find<MeshCollider>("Tunnel"));
        Assert.Null(Find<Collider>("Lamp"));
        Assert.Equal("roadMaterial", Find<MeshCollider>("SCcut_Curb").material.name);
        Assert.Null(Find<MeshCollider>("Ground").material);
        Assert.False(Find<Renderer>("Ground").castShadows || Find<Renderer>("Ground").receiveShadows);
        // Consecutive marker meshes join up: vertex 11 of the first is the same point as vertex 9
        // of the second.
        Mesh first = Find<MeshCollider>("Markers0").sharedMesh, second = Find<MeshCollider>("Markers1").sharedMesh;
        Assert.Equal(16, first.vertices.Length);
        Assert.Equal(18, first.triangles.Length);
        Assert.Equal(new Vector3(7.5f, 4, 0), first.vertices[4]);
        Assert.Equal(new Vector3(7.5f, -1, 0), first.vertices[7]);
        Assert.Equal(first.vertices[11], second.vertices[9]);
    }

    [Fact]
    public void CityMeshesMoveToTheirFirstVertex() {
        PlayIsland();
        // The mesh is moved so that its first vertex becomes the origin, and the object is placed
        // there instead, at (25, 0, 40). After the shift its bounds centre is (10, 15, 10).
        Assert.Equal(new Vector3(25, 0, 40), GameObject.Find("Building1").transform.position);
        Mesh mesh = Find<MeshFilter>("Building1").mesh;
        Assert.Equal(Vector3.zero, mesh.vertices[0]);
        Assert.Equal(new Vector3(10, 15, 10), mesh.bounds.center);
        Assert.NotNull(Find<SimpleBuildingCollider>("Building1"));
        Assert.Null(Find<SimpleBuildingCollider>("walk_Block1"));
        Assert.Equal(1, LevelLoader.percentageLoaded);
    }

    [Fact]
    public void BuildingCollidersFollowWhatTheCameraSees() {
        PlayIsland();
        Assert.True(Find<MeshCollider>("PQ_Road").enabled);
        Assert.True(Find<MeshCollider>("Building1").enabled);
        Assert.False(Find<MeshCollider>("Building2").enabled);
        Assert.False(Find<Renderer>("Building1").castShadows);
        // Key C changes the camera view. After one second, Building1's collider is off and
        // Building2's is on, the reverse of before.
        Run("key C", "wait 1");
        Assert.False(Find<MeshCollider>("Building1").enabled);
        Assert.True(Find<MeshCollider>("Building2").enabled);
    }

    [Fact]
    public void ALevelLoadedAgainAfterACompletedLoadStartsAtOnce() {
        PlayIsland();
        // Taps pause and then the restart button. The level reloads with the bike already free and
        // the camera enabled, so no loading screen runs.
        Run("tap 95 155", "tap 960 610", "wait 0.02");
        Assert.Equal("island", Application.loadedLevelName);
        Assert.False(Find<Rigidbody>("Motorbike").isKinematic);
        Assert.True(Find<BikeCamera>("Camera").enabled);
        Run("wait 0.26");
        Assert.True(LevelLoader.canPlay);
        // Leaving to the menu and picking the island again brings the loading screen back, with
        // the bike held kinematic.
        Run("tap 95 155", "tap 960 785", "wait 0.2", "tap 555 550", "wait 0.1", "tap 698 432", "wait 0.02");
        Assert.True(Find<Rigidbody>("Motorbike").isKinematic);
        Assert.True(Drawn("GUITexture loadingTexture"));
    }
}
