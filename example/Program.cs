// Plays the Unity host's part: Scene builds each scene from the real classes as the editor would and
// sends their messages frame by frame; each job prints what the scripts did.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Each job prints one console line, so a run reads top to bottom as a log of what the scripts did.
void Say(string line) => Console.WriteLine(line);

// Start sends Awake and then Start to each object active at that moment, so Close and Loading
// screen, created inactive, get neither.
Scene menu = Scene.Menu();
menu.Start();
MenuManager menuManager = menu["Menu"].GetComponent<MenuManager>();
// Each press flips the shared static Manager.muteSound along with the menu's AudioSource and Sound
// sprite. The second press below sets it back to false, so the game scene built later starts
// unmuted.
menuManager.SoundMute();
Say($"sound button: mute {menu["Menu"].GetComponent<AudioSource>().mute}, {menu["Sound"].GetComponent<Image>().sprite.name}, shared flag {Manager.muteSound}");
menuManager.SoundMute();
menuManager.Instructions();
Say($"instructions: panel {menu.Shown("Instructions panel")}, play {menu.Shown("Play")}");
menuManager.Close();
Say($"close: panel {menu.Shown("Instructions panel")}, play {menu.Shown("Play")}");
// The stub SceneManager only records build index 1, and nothing builds the game scene until
// Scene.Game is called next.
menuManager.StartGame();
Say($"play: loading screen {menu.Shown("Loading screen")}, scene {SceneManager.requestedScene}");

Scene game = Scene.Game();
game.Start();
Transform camera = game["Camera"].transform;
// This is one Moved touch whose horizontal delta dominates, so only x changes. From -300 the
// camera lands at -350, as CameraTests expects.
game.Frame(0.1f, new Touch { deltaPosition = new Vector2(10f, 2f), phase = TouchPhase.Moved });
Say($"pan: camera {camera.position}");
// The first touch stays at the origin, and the second was at 280 + 20 = 300 and now sits at 280.
// The spacing lost 20, so the height rises by twice that, from 100 to 140.
game.Frame(0.1f, new Touch(), new Touch { position = new Vector2(280f, 0f), deltaPosition = new Vector2(-20f, 0f) });
Say($"pinch: camera {camera.position}");

GameObject civilian = game["Civilian"];
NavMeshAgent agent = civilian.GetComponent<NavMeshAgent>();
// Thirty 0.1 s frames make 3 s. At speed 5 the stub agent covers 0.5 per frame, or 15 in all,
// which is more than one 10-unit leg between waypoints.
game.Frames(30, 0.1f);
Say($"civilian at {civilian.transform.position}, destPoint {civilian.GetComponent<Civilian>().destPoint}, heading for {agent.destination}");
// The zone carries the Traffic tag and a Collider, and the light was created with isStopped true.
civilian.SendMessage("OnTriggerEnter", game["Traffic zone"].GetComponent<Collider>());
game.Frame(0.1f);
Say($"red light: stopped {agent.isStopped}");
game["Traffic light"].GetComponent<TrafficButton>().isStopped = false;
game.Frame(0.1f);
Say($"green: stopped {agent.isStopped}");

NavMeshAgent thief = game["Thief"].GetComponent<NavMeshAgent>(), police = game["Police"].GetComponent<NavMeshAgent>();
// The collision is delivered by hand because there is no physics. CivilianTests expects it to drop
// the thief to 0 and raise the police to 45, and parting to put them back to 20 and 0.
civilian.SendMessage("OnCollisionEnter", new Collision(thief.transform));
Say($"civilian hits thief: speeds thief {thief.speed}, police {police.speed}");
civilian.SendMessage("OnCollisionExit", new Collision(thief.transform));
Say($"parted: {thief.speed}, {police.speed}");

// The Manager's AudioSource follows the flag, which the second sound press left false. The notice
// stays hidden because no restart has happened yet.
Say($"game: mute {game["Manager"].GetComponent<AudioSource>().mute}, notice {game.Shown("Deduction text")}");
PlayerPrefs.SetInt("Score", 50);
game["Manager"].GetComponent<Manager>().Restart();
Say($"restart: Score 50 -> {PlayerPrefs.GetInt("Score")}, loading screen {game.Shown("Thief loading screen")}, scene {SceneManager.requestedScene}");
// Every object here is new, so the deduction notice can only come from statics and PlayerPrefs
// that outlive the old scene.
game = Scene.Game();
game.Start();
Say($"new game: \"{game["Deduction text"].GetComponent<Text>().text}\" {game.Shown("Deduction text")}");
// Nine 0.5 s frames make 4.5 s, the point at which ManagerTests expects the notice gone; after
// eight frames it still shows.
game.Frames(9, 0.5f);
Say($"4.5 s later {game.Shown("Deduction text")}");

Scene exit = Scene.Exit();
// This is cleared first because the menu and the restart left index 1 here, and the loop below
// waits for a fresh request.
SceneManager.requestedScene = null;
exit.Start();
int frames = 0;
// The loop stops only once ExitManager asks for a scene. ManagerTests expects index 3 after one
// second, which at 0.25 s a frame is 4 frames.
for (; SceneManager.requestedScene == null; frames++) {
    exit.Frame(0.25f);
}
Say($"exit: scene {SceneManager.requestedScene} after {frames} frames of 0.25 s");
menuManager.Quit();
Say($"quit: asked {Application.quitRequested}");

/// <summary>
/// Holds one scene's objects in creation order, which is also the order in which every Awake, Start
/// and Update is delivered.
/// </summary>
public class Scene {
    private readonly List<GameObject> objects = new List<GameObject>();

    public GameObject this[string name] => objects.Find(o => o.name == name);
    public bool Shown(string name) => this[name].activeInHierarchy;

    public GameObject Add(string name, string tag = "Untagged", bool active = true) {
        GameObject gameObject = new GameObject(name) { tag = tag };
        gameObject.SetActive(active);
        objects.Add(gameObject);
        return gameObject;
    }

    public void Start() {
        Send("Awake");
        Send("Start");
    }

    /// <summary>
    /// Time.deltaTime and Input.touches are statics that keep these values until the next frame. A
    /// call with no touches passes an empty array, so touchCount reads 0.
    /// </summary>
    public void Frame(float deltaTime, params Touch[] touches) {
        Time.deltaTime = deltaTime;
        Input.touches = touches;
        Send("Update");
    }

    public void Frames(int count, float deltaTime) {
        for (int i = 0; i < count; i++) {
            Frame(deltaTime);
        }
    }

    /// <summary>
    /// Whether each object is active is read once, before any object receives the message. An
    /// object switched on or off during the pass keeps its place in or out of it.
    /// </summary>
    private void Send(string message) {
        foreach (GameObject gameObject in objects.Where(o => o.activeInHierarchy).ToList()) {
            gameObject.SendMessage(message);
        }
    }

    public static Scene Menu() {
        Scene scene = new Scene();
        GameObject sound = scene.Add("Sound");
        sound.AddComponent<Image>();
        GameObject menu = scene.Add("Menu");
        With<MenuManager>(menu, ("playButton", scene.Add("Play")), ("instructionsButton", scene.Add("Instructions")),
            ("exitButton", scene.Add("Exit")), ("closeButton", scene.Add("Close", active: false)),
            ("mainInstructions", scene.Add("Instructions panel")), ("loadingScreen", scene.Add("Loading screen", active: false)),
            ("soundButton", sound), ("soundOff", new Sprite { name = "sound off" }), ("soundOn", new Sprite { name = "sound on" }),
            ("source", menu.AddComponent<AudioSource>()));
        return scene;
    }

    public static Scene Game() {
        Scene scene = new Scene();
        GameObject camera = scene.Add("Camera");
        camera.transform.position = new Vector3(-300f, 100f, 200f);
        GameObject top = scene.Add("Camera top");
        top.transform.position = new Vector3(-300f, 300f, 200f);
        With<CameraControl>(camera, ("minTransform", top.transform));

        Vector3[] positions = { new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f) };
        // Exits by index: 0 leads to 1 or 2, 1 leads to 2, and 2 leads back to 0, so every
        // waypoint has at least one way on.
        int[][] exits = { new[] { 1, 2 }, new[] { 2 }, new[] { 0 } };
        // All three transforms exist before the loop so that an exit can name a later waypoint, as
        // waypoint 0 does.
        Transform[] points = positions.Select((position, i) => scene.Add("Waypoint " + i).transform).ToArray();
        for (int i = 0; i < points.Length; i++) {
            points[i].position = positions[i];
            points[i].gameObject.AddComponent<WayPoint>().choicesForChangeDirection = exits[i].Select(e => points[e]).ToArray();
        }

        GameObject light = scene.Add("Traffic light");
        light.AddComponent<TrafficButton>().isStopped = true;
        GameObject zone = scene.Add("Traffic zone", "Traffic");
        zone.AddComponent<Collider>();
        zone.AddComponent<TrafficCollide>().trafficButton = light;

        GameObject thief = scene.Add("Thief", "Finish");
        thief.AddComponent<NavMeshAgent>().speed = 20f;
        Thief thiefScript = With<Thief>(thief, ("speed", 20f), ("loadingScreen", scene.Add("Thief loading screen", active: false)));
        GameObject police = scene.Add("Police");
        police.AddComponent<NavMeshAgent>();
        GameObject civilian = scene.Add("Civilian");
        civilian.AddComponent<NavMeshAgent>().speed = 5f;
        With<Civilian>(civilian, ("points", points), ("police", police));

        GameObject text = scene.Add("Deduction text");
        text.AddComponent<Text>();
        GameObject manager = scene.Add("Manager");
        With<Manager>(manager, ("deductionText", text), ("thiefScript", thiefScript), ("source", manager.AddComponent<AudioSource>()));
        return scene;
    }

    public static Scene Exit() {
        Scene scene = new Scene();
        scene.Add("Exit manager").AddComponent<ExitManager>();
        return scene;
    }

    // Adds a component and sets its fields by name, as the editor does.
    private static T With<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new() {
        // Fields are set right after AddComponent and before Scene.Start, so scripts already see
        // them in Awake.
        T component = gameObject.AddComponent<T>();
        foreach ((string field, object value) in fields) {
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
        return component;
    }
}
