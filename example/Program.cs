// The start: does the engine's part and no more. It loads the scene in code, hands typed input
// to the scripts and runs the frames.
using System;
using UnityEngine;

/// <summary>
/// The old scene's scripts are still in GameObject.all here, so they get OnDestroy before the list
/// is cleared. Clearing the queued Invoke calls keeps them from firing on dropped scripts during
/// the new scene's frames.
/// </summary>
public static class Program {

	// Drops the previous scene's objects, builds the scene and sends Awake, OnEnable and Start.
	public static Player Load(string skin = "Player1"){
		Engine.Send ("OnDestroy");
		GameObject.all.Clear ();
		Engine.invokes.Clear ();
		// This is set before Awake and Start are sent, so the new scene starts with this skin
		// name. Main's status line also uses it to find the skin's Flames.
		GameManager.currentPlayerName = skin;
		// The stub's Camera.main looks the camera up by this tag, so the tag has to be on it
		// before anything asks.
		new GameObject ("Main Camera", typeof(Camera)).tag = "MainCamera";
		GameObject manager = new GameObject ("GameManager", typeof(GameManager), typeof(AudioSource), typeof(SoundManager));
		manager.tag = "GameManager";
		// playSfx plays only clips whose name matches, so only a request for CoinCollect finds a
		// clip.
		manager.GetComponent<SoundManager> ().clips = new[] { new AudioClip { name = "CoinCollect" } };
		Transform parent = new GameObject ("Parent_Player").transform;
		Child ("bubble", parent).SetActive (false);
		Transform playerTransform = Child ("Player", parent, typeof(Rigidbody2D), typeof(AudioSource), typeof(Player)).transform;
		// At gravity 0 the stub's physics step leaves the player in place until the scale changes;
		// the punch test expects 1 after death.
		playerTransform.GetComponent<Rigidbody2D> ().gravityScale = 0;
		foreach (string name in new[] { "Player1", "Player2" }) {
			GameObject playerSkin = Child (name, playerTransform, typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider2D));
			playerSkin.SetActive (false);
			playerSkin.GetComponent<SpriteRenderer> ().sprite = new Sprite ();
			Child ("Flames", playerSkin.transform, typeof(ParticleSystem));
		}
		Player player = playerTransform.GetComponent<Player> ();
		player.starEffect = new GameObject ("StarEffect", typeof(ParticleSystem)).GetComponent<ParticleSystem> ();
		player.startScreen = Rect ("StartScreen");
		player.scoreText = Rect ("ScoreText");
		player.coinImage = Rect ("CoinImage");
		player.rightButton = new GameObject ("RightButton", typeof(ETCButton)).transform;
		player.leftButton = new GameObject ("LeftButton", typeof(ETCButton)).transform;
		player.rewardPanel = new GameObject ("RewardPanel");
		player.rewardPanel.SetActive (false);
		player.forceX = 100;
		player.forceY = 150;
		player.maxXVelocity = 10;
		// Each message reaches every enabled script on an active object before the next is sent,
		// so all Awake calls finish before any OnEnable or Start. Objects set inactive above get
		// none of them.
		Engine.Send ("Awake");
		Engine.Send ("OnEnable");
		Engine.Send ("Start");
		return player;
	}

	/// <summary>
	/// Builds a named object with the given components and lists it under parent. The stub's
	/// SetParent only records the child and leaves its position as it is.
	/// </summary>
	static GameObject Child(string name, Transform parent, params Type[] types){
		GameObject child = new GameObject (name, types);
		child.transform.SetParent (parent);
		return child;
	}

	static RectTransform Rect(string name){
		return (RectTransform)new GameObject (name, typeof(RectTransform)).transform;
	}

	static void Main(string[] args){
		Player player = Load (args.Length > 0 ? args [0] : "Player1");
		string line;
		// Reads one command a line until input ends, and prints the status line after each one,
		// unknown ones included.
		while ((line = Console.ReadLine ()) != null) {
			string[] w = line.Split (' ');
			string command = w [0];
			if (command == "press") {
				Player.btnPressed ("Button_" + w [1]);
			} else if (line == "release left") {
				Player.btnleftDepressed ("Button_left");
			} else if (line == "release right") {
				Player.btnrightDepressed ("Button_right");
			} else if (command == "down") {
				player.OnButtonPressed (GameObject.Find (w [1]).GetComponent<ETCButton> ());
			} else if (line == "hold LeftButton") {
				player.OnPressedLeft ();
			} else if (line == "hold RightButton") {
				player.OnPressedRight ();
			} else if (command == "up") {
				player.OnButtonUp (GameObject.Find (w [1]).GetComponent<ETCButton> ());
			} else if (command == "touch") {
				Gesture gesture = new Gesture { position = new Vector2 (float.Parse (w [1]), 0) };
				EasyTouch.On_TouchStart (gesture);
				EasyTouch.On_TouchDown (gesture);
				EasyTouch.On_TouchUp (gesture);
			} else if (command == "coin") {
				// The coin gets the Coin tag and is handed to the player's OnTriggerEnter2D by
				// reflection, since the stub's physics step only moves bodies.
				GameObject coin = new GameObject ("Coin", typeof(BoxCollider2D));
				coin.tag = "Coin";
				coin.transform.position = new Vector2 (float.Parse (w [1]), float.Parse (w [2]));
				player.SendMessage ("OnTriggerEnter2D", coin.GetComponent<Collider2D> ());
			} else if (command == "punch") {
				player.PlayerPunched ();
			} else if (command == "watch") {
				player.RevivePlayer ();
			} else if (command == "skip") {
				player.DontRevive ();
			} else if (command == "freeze") {
				player.FreezAll ();
			} else if (command == "wait") {
				// The number of frames is the seconds over dt, rounded: "wait 0.5" gives 0.5 /
				// 0.02 = 25 frames.
				for (int i = (int)Math.Round (float.Parse (w [1]) / Engine.dt); i > 0; i--) {
					Engine.Frame ();
				}
			} else {
				Console.WriteLine ("unknown command: " + line);
			}
			Vector3 p = player.transform.position;
			Vector2 v = player.GetComponent<Rigidbody2D> ().velocity;
			Console.WriteLine ($"t={Engine.time:0.00} pos=({p.x:0.00},{p.y:0.00}) vel=({v.x:0.00},{v.y:0.00}) coins={GameManager.INSTANCE.coins} dead={Player.isDead}"
				+ $" start={player.startScreen.gameObject.activeSelf} bubble={GameObject.Find ("Parent_Player").transform.FindChild ("bubble").gameObject.activeSelf}"
				+ $" reward={player.rewardPanel.activeSelf} flames={player.transform.FindChild (GameManager.currentPlayerName).FindChild ("Flames").gameObject.activeSelf}"
				+ $" freeze={Player.freezAll} btn={Player.currBtn}");
		}
		Engine.Send ("OnDestroy");
	}
}
