using System.Linq;
using UnityEngine;
using Xunit;

// Every test is a fresh run of the start program; the game keeps static state, so they run one by one.
[Collection("Game")]
public abstract class GameTest {
    protected GameTest() { Host.Start(); }

    protected static void Run(params string[] commands) {
        foreach (string command in commands) Host.Run(command);
    }

    // From the menu to the island, past its loading screen.
    protected static void PlayIsland() {
        Run("wait 0.1", "tap 555 550", "wait 0.1", "tap 698 432", "wait 2");
    }

    protected static bool Drawn(string start) { return Engine.drawn.Any(line => line.StartsWith(start)); }

    protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
}

public class StartTests : GameTest {
    [Fact]
    public void StartShowsTheMainMenuAndPlayOpensStageSelect() {
        Run("wait 1");
        Assert.Equal("Main_Menu", Application.loadedLevelName);
        Assert.True(Drawn("GUITexture mainMenuImage"));
        Run("tap 555 550", "wait 0.1");
        Assert.True(Drawn("GUITexture stageSelectImage"));
        Assert.True(Drawn("Button \"\" (444, 280, 508, 304)"));
    }
}
