/*
 * Checks the scripts through the same Scene host as the example, one xUnit class per area. Scenes
 * are built in field initializers, and xUnit creates a new class instance for each test, so every
 * test gets its own objects; CameraTests and CivilianTests also start them in the constructor.
 * Statics outlive each test, so tests reset the ones they touch, such as Score,
 * SceneManager.requestedScene, Application.quitRequested and Manager's flags. Expected numbers
 * trace back to the positions, speeds and tags that Scene.Game sets.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts share statics (Input, PlayerPrefs, SceneManager, Manager's flags).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CameraTests {
    private readonly Scene game = Scene.Game();
    private Vector3 Camera => game["Camera"].transform.position;

    public CameraTests() {
        game.Start();
    }

    /// <summary>
    /// The camera starts at x -300 and z 200. A 10 by 2 drag moves x 50 against the finger. A 100
    /// drag along either axis ends on a clamp, 0 for x and 440 for z, and a Stationary touch moves
    /// nothing.
    /// </summary>
    [Theory]
    [InlineData(10f, 2f, TouchPhase.Moved, -350f, 200f)]
    [InlineData(1f, -100f, TouchPhase.Moved, -300f, 440f)]
    [InlineData(-100f, 1f, TouchPhase.Moved, 0f, 200f)]
    [InlineData(10f, 2f, TouchPhase.Stationary, -300f, 200f)]
    public void PanMovesOppositeToTheFingerOnTheDominantAxisWithinItsClamps(float dx, float dy, TouchPhase phase, float x, float z) {
        game.Frame(0.1f, new Touch { deltaPosition = new Vector2(dx, dy), phase = phase });
        Assert.Equal(new Vector3(x, 100f, z), Camera);
    }

    /// <summary>
    /// Touch 0 sits at the origin, so the spacing is x now and x - dx before. Going from 300 to 280
    /// loses 20 and gives 100 + 40 = 140. Losing 200 stops at 300, gaining 300 stops at 100, and
    /// three touches are no pinch.
    /// </summary>
    [Theory]
    [InlineData(280f, -20f, 2, 140f)]
    [InlineData(100f, -200f, 2, 300f)]
    [InlineData(400f, 300f, 2, 100f)]
    [InlineData(280f, -20f, 3, 100f)]
    public void PinchChangesHeightByTwiceTheLostSpacingWithinItsClamps(float x, float dx, int touchCount, float height) {
        Touch[] touches = new Touch[touchCount];
        touches[1] = new Touch { position = new Vector2(x, 0f), deltaPosition = new Vector2(dx, 0f) };
        game.Frame(0.1f, touches);
        Assert.Equal(new Vector3(-300f, height, 200f), Camera);
    }
}

public class CivilianTests {
    private readonly Scene game = Scene.Game();
    private readonly GameObject civilian;
    private NavMeshAgent Agent(string name) => game[name].GetComponent<NavMeshAgent>();
    private Transform Point(int index) => game["Waypoint " + index].transform;

    public CivilianTests() {
        civilian = game["Civilian"];
        game.Start();
    }

    [Fact]
    public void RoamsToARandomExitOfEachWaypointItReaches() {
        Civilian script = civilian.GetComponent<Civilian>();
        Assert.Equal(Point(script.destPoint).position, civilian.transform.position);
        for (int arrival = 0; arrival < 4; arrival++) {
            Transform[] exits = Point(script.destPoint).GetComponent<WayPoint>().choicesForChangeDirection;
            Vector3 from = Agent("Civilian").destination;
            // Waits at most 100 frames for the destination to change. That is 10 s at speed 5, or
            // 50 units, past the longest leg of about 14.1 from waypoint 0 to waypoint 2.
            for (int frame = 0; frame < 100 && Agent("Civilian").destination == from; frame++) {
                game.Frame(0.1f);
            }
            Assert.Contains(Point(script.destPoint), exits);
            Assert.Equal(Point(script.destPoint).position, Agent("Civilian").destination);
        }
    }

    [Fact]
    public void StopsWhileTheLightIsRedAndResumesOnceGreen() {
        game.Frame(0.1f);
        civilian.SendMessage("OnTriggerEnter", game["Traffic zone"].GetComponent<Collider>());
        game.Frame(0.1f);
        Assert.True(Agent("Civilian").isStopped);
        game["Traffic light"].GetComponent<TrafficButton>().isStopped = false;
        game.Frame(0.1f);
        Assert.False(Agent("Civilian").isStopped);
    }

    [Fact]
    public void BlocksTheThiefAndSetsThePoliceRunningUntilTheyPart() {
        // The thief is tagged Finish, and both its agent and its Thief script start at speed 20,
        // while the police agent starts at 0.
        civilian.SendMessage("OnCollisionEnter", new Collision(game["Thief"].transform));
        Assert.Equal((0f, 45f), (Agent("Thief").speed, Agent("Police").speed));
        civilian.SendMessage("OnCollisionExit", new Collision(game["Thief"].transform));
        Assert.Equal((20f, 0f), (Agent("Thief").speed, Agent("Police").speed));
    }

    [Fact]
    public void IgnoresTriggersAndCollisionsWithOtherTags() {
        // Police is Untagged and has no Collider until this line adds one, so both calls pass an
        // object tagged neither Traffic nor Finish.
        civilian.SendMessage("OnTriggerEnter", game["Police"].AddComponent<Collider>());
        civilian.SendMessage("OnCollisionEnter", new Collision(game["Police"].transform));
        Assert.Equal((false, 0f), (Agent("Civilian").isStopped, Agent("Police").speed));
    }
}

public class ManagerTests {
    /// <summary>
    /// This field is not readonly because the restart test swaps in the reloaded scene.
    /// </summary>
    private Scene game = Scene.Game();

    public ManagerTests() {
        SceneManager.requestedScene = null;
        PlayerPrefs.DeleteKey("Score");
    }

    [Fact]
    public void StartFollowsTheMuteFlagAndShowsNoNoticeWithoutARestart() {
        // The flag is set only around Start and then cleared, so it is false again for later
        // tests.
        Manager.muteSound = true;
        game.Start();
        Manager.muteSound = false;
        Assert.Equal((true, false), (game["Manager"].GetComponent<AudioSource>().mute, game.Shown("Deduction text")));
    }

    [Fact]
    public void RestartTakesTenOffTheStoredScoreAndReloadsShowingTheNoticeForFourAndAHalfSeconds() {
        game.Start();
        PlayerPrefs.SetInt("Score", 50);
        game["Manager"].GetComponent<Manager>().Restart();
        Assert.Equal((40, true, 1), (PlayerPrefs.GetInt("Score"), game.Shown("Thief loading screen"), SceneManager.requestedScene));
        // LoadScene only records index 1, so the test builds the reloaded scene itself, and the
        // notice text has to reach it through statics or PlayerPrefs.
        game = Scene.Game();
        game.Start();
        Assert.Equal("$10 HAVE BEEN DEDUCTED (BALANCE AMOUNT: 40)", game["Deduction text"].GetComponent<Text>().text);
        // Eight frames of 0.5 s make 4 s with the notice still up; the ninth reaches 4.5 s and
        // hides it.
        game.Frames(8, 0.5f);
        Assert.True(game.Shown("Deduction text"));
        game.Frame(0.5f);
        Assert.False(game.Shown("Deduction text"));
        PlayerPrefs.DeleteKey("Score");
    }

    [Fact]
    public void RestartWithNoStoredScoreTakesTenOffTheMoney() {
        game.Start();
        // With no Score key, the expected result comes from MoneyManager.money instead: 30 - 10 =
        // 20.
        MoneyManager.money = 30;
        game["Manager"].GetComponent<Manager>().Restart();
        Assert.Equal(20, PlayerPrefs.GetInt("Score"));
        // No reload follows here, so the test clears the statics itself.
        MoneyManager.money = 0;
        Manager.isRestarted = false;
        PlayerPrefs.DeleteKey("Score");
    }

    [Fact]
    public void ExitAsksForSceneThreeOnceASecondHasPassed() {
        Scene exit = Scene.Exit();
        exit.Start();
        // Half a second is not enough; the second half-second frame brings the total to one second
        // and the request for index 3.
        exit.Frame(0.5f);
        Assert.Null(SceneManager.requestedScene);
        exit.Frame(0.5f);
        Assert.Equal(3, SceneManager.requestedScene);
    }
}

public class MenuTests {
    private readonly Scene menu = Scene.Menu();
    private MenuManager MenuManager => menu["Menu"].GetComponent<MenuManager>();

    private static (bool, string, bool) Sound(Scene scene) => (scene["Menu"].GetComponent<AudioSource>().mute, scene["Sound"].GetComponent<Image>().sprite.name, Manager.muteSound);

    [Fact]
    public void SoundFollowsTheSharedFlagAndEachPressFlipsIt() {
        menu.Start();
        Assert.Equal((false, "sound on", false), Sound(menu));
        MenuManager.SoundMute();
        Assert.Equal((true, "sound off", true), Sound(menu));
        Scene next = Scene.Menu();
        next.Start();
        Assert.Equal((true, "sound off", true), Sound(next));
        MenuManager.SoundMute();
        Assert.Equal((false, "sound on", false), Sound(menu));
    }

    [Fact]
    public void InstructionsAndCloseSwitchOppositeObjects() {
        string[] names = { "Play", "Instructions", "Exit", "Instructions panel", "Close" };
        menu.Start();
        MenuManager.Instructions();
        Assert.Equal(new[] { false, false, false, true, true }, names.Select(menu.Shown));
        MenuManager.Close();
        Assert.Equal(new[] { true, true, true, false, false }, names.Select(menu.Shown));
    }

    [Fact]
    public void PlayShowsTheLoadingScreenAndLoadsSceneOne() {
        SceneManager.requestedScene = null;
        MenuManager.StartGame();
        Assert.Equal((true, 1), (menu.Shown("Loading screen"), SceneManager.requestedScene));
    }

    [Fact]
    public void QuitAsksTheApplicationToQuit() {
        Application.quitRequested = false;
        MenuManager.Quit();
        Assert.True(Application.quitRequested);
    }
}
