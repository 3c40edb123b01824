/*
 * Each test loads a fresh scene through Program.Load, drives the player through its static and
 * instance entry points, steps Engine.Frame by hand and asserts on scene objects, statics and
 * stored prefs. The constructor resets isDead and adReady, and the tests set back startScreenFlag
 * themselves. addCount lives in PlayerPrefs.txt, so its test writes a starting value before
 * reading it.
 */
using UnityEngine;
using Xunit;

// Player keeps static state, so every test is in this one class, which xunit runs one test at a time.
public class PlayerTests {

	public PlayerTests(){
		Player.isDead = false;
		Vungle.adReady = true;
	}

	static void Frames(int n){
		for (int i = 0; i < n; i++) Engine.Frame ();
	}

	/// <summary>
	/// Finds the skin child named by currentPlayerName, so it follows the skin last given to Load;
	/// part names a child of that skin.
	/// </summary>
	static GameObject Skin(Player player, string part = null){
		Transform skin = player.transform.FindChild (GameManager.currentPlayerName);
		return part == null ? skin.gameObject : skin.FindChild (part).gameObject;
	}

	[Fact]
	public void SignInConnectsOnceAcrossSceneLoads(){
		int connects = 0;
		System.Action<GooglePlayConnectionResult> count = r => connects++;
		// SignInRequest starts at 0 and the test counts the stub's result event, which fires on
		// each Connect. It expects two Loads to connect once.
		Player.SignInRequest = 0;
		GooglePlayConnection.ActionConnectionResultReceived += count;
		Program.Load ();
		Program.Load ();
		GooglePlayConnection.ActionConnectionResultReceived -= count;
		Assert.Equal (1, connects);
	}

	[Fact]
	public void RewardIsOfferedOnTheFourthStartOnlyWithAnAdReady(){
		// Traced: from 0, one Load leaves 1. From 3 with no ad ready, the count stays 3 and no
		// panel shows. From 3 with an ad ready, the panel and one power-up are given and the count
		// returns to 0.
		PlayerPrefs.SetInt ("addCount", 0);
		Program.Load ();
		Assert.Equal (1, PlayerPrefs.GetInt ("addCount"));
		PlayerPrefs.SetInt ("addCount", 3);
		Vungle.adReady = false;
		Assert.False (Program.Load ().rewardPanel.activeSelf);
		Assert.Equal (3, PlayerPrefs.GetInt ("addCount"));
		Vungle.adReady = true;
		Player player = Program.Load ();
		Assert.True (player.rewardPanel.activeSelf && Player.rewardIsOn);
		Assert.Equal (1, player.availablePowerUp);
		Assert.Equal (0, PlayerPrefs.GetInt ("addCount"));
	}

	[Fact]
	public void SetPlayerTurnsOnTheChosenSkin(){
		Player player = Program.Load ("Player2");
		Assert.True (Skin (player).activeSelf);
		Assert.Same (Skin (player).GetComponent<Animator> (), player.anim);
		Assert.Same (Skin (player, "Flames").GetComponent<ParticleSystem> (), player.particleSystem);
	}

	[Fact]
	public void PlayerWrapsAtTheEdgesAndItsSpeedIsClamped(){
		Player player = Program.Load ();
		player.transform.position = new Vector2 (3, 0);
		Frames (1);
		// With the camera at the origin and a 1080 by 1920 screen, the stub's view half-width is 5
		// * 1080 / 1920 = 2.8125. So x = 3, past the right edge, should reappear at the left one.
		Assert.Equal (-2.8125f, player.transform.position.x, 3);
		player.transform.position = new Vector2 (-3, 0);
		Frames (1);
		Assert.Equal (2.8125f, player.transform.position.x, 3);
		Rigidbody2D body = player.GetComponent<Rigidbody2D> ();
		// Speed is 50 from (30, 40); Load set maxXVelocity to 10, and the magnitude must come down
		// to that.
		body.velocity = new Vector2 (30, 40);
		Frames (1);
		Assert.Equal (player.maxXVelocity, ((Vector3)body.velocity).magnitude, 3);
	}

	[Fact]
	public void OnScreenButtonsStartTheRunAndPushThePlayer(){
		Player player = Program.Load ();
		Player.btnPressed ("Button_right");
		Frames (10);
		Assert.False (player.startScreen.gameObject.activeSelf);
		Assert.True (player.scoreText.gameObject.activeSelf && player.coinImage.gameObject.activeSelf);
		Assert.True (player.transform.position.x > 0 && player.transform.position.y > 0);
		Assert.True (player.particleSystem.isPlaying);
		Player.btnrightDepressed ("Button_right");
		Frames (1);
		Assert.False (player.particleSystem.isPlaying);
		float x = player.transform.position.x;
		Player.btnPressed ("Button_left");
		Frames (10);
		Assert.True (player.transform.position.x < x);
	}

	[Fact]
	public void CoinIsCountedOnceAndNotByADeadPlayer(){
		Player player = Program.Load ();
		GameObject coin = new GameObject ("Coin", typeof(BoxCollider2D));
		coin.tag = "Coin";
		player.SendMessage ("OnTriggerEnter2D", coin.GetComponent<Collider2D> ());
		Assert.Equal (1, GameManager.INSTANCE.coins);
		Assert.False (coin.activeSelf);
		Player.isDead = true;
		player.SendMessage ("OnTriggerEnter2D", coin.GetComponent<Collider2D> ());
		Assert.Equal (1, GameManager.INSTANCE.coins);
	}

	[Fact]
	public void PunchedPlayerDiesFallsAndTakesNoInput(){
		Player player = Program.Load ();
		player.PlayerPunched ();
		Assert.True (Player.isDead);
		Assert.False (GameManager.INSTANCE.PLAYER_READY);
		Assert.False (Skin (player).GetComponent<BoxCollider2D> ().enabled);
		Assert.Equal (1, player.GetComponent<Rigidbody2D> ().gravityScale);
		player.transform.position = new Vector2 (3, 0);
		Player.btnPressed ("Button_left");
		Frames (5);
		// Expects x to stay 3: the left press must not move a dead player, and gravity changes
		// only y.
		Assert.Equal (3, player.transform.position.x);
	}

	[Fact]
	public void EtcButtonsPushTheSidePressedLast(){
		Player player = Program.Load ();
		ETCButton right = GameObject.Find ("RightButton").GetComponent<ETCButton> ();
		ETCButton left = GameObject.Find ("LeftButton").GetComponent<ETCButton> ();
		player.OnButtonPressed (right);
		player.OnButtonPressed (left);
		player.OnPressedRight ();
		player.OnPressedLeft ();
		Frames (1);
		Assert.True (player.transform.position.x < 0);
		player.OnButtonUp (left);
		Assert.Equal ("RightButton", Player.currBtn);
		// The flag is cleared right after because it is static and would carry into later tests.
		// While it is set, the left press must not change currBtn.
		GameManager.startScreenFlag = true;
		player.OnButtonPressed (left);
		GameManager.startScreenFlag = false;
		Assert.Equal ("RightButton", Player.currBtn);
	}

	[Fact]
	public void TouchUpReachesThePlayerUntilItIsDestroyed(){
		Player player = Program.Load ();
		GameObject flames = Skin (player, "Flames");
		EasyTouch.On_TouchUp (new Gesture ());
		Assert.False (flames.activeSelf);
		flames.SetActive (true);
		Engine.Send ("OnDestroy");
		// Uses ?. because OnDestroy may leave the event with no handler; either way the flames
		// must stay as set.
		EasyTouch.On_TouchUp?.Invoke (new Gesture ());
		Assert.True (flames.activeSelf);
	}

	[Fact]
	public void WatchedAdGivesTheBubbleAndSkipEndsTheOffer(){
		GameObject oldPanel = Program.Load ().rewardPanel;
		oldPanel.SetActive (true);
		// The second Load replaces the scene, so Find gets the new Parent_Player. oldPanel staying
		// active shows that the revive touched only the new player's panel.
		Player player = Program.Load ();
		player.rewardPanel.SetActive (true);
		Player.rewardIsOn = true;
		player.RevivePlayer ();
		Assert.True (GameObject.Find ("Parent_Player").transform.FindChild ("bubble").gameObject.activeSelf);
		Assert.True (Physics2D.GetIgnoreLayerCollision (8, 10) && Physics2D.GetIgnoreLayerCollision (8, 11));
		Assert.False (player.rewardPanel.activeSelf || Player.rewardIsOn);
		Assert.True (oldPanel.activeSelf);
		Player.rewardIsOn = true;
		player.DontRevive ();
		Assert.False (Player.rewardIsOn);
	}

	[Fact]
	public void FreezeClearsAfterTenSeconds(){
		Player player = Program.Load ();
		player.FreezAll ();
		// 495 frames are 9.9 s, still frozen; ten more reach 10.1 s, past the ten-second mark.
		Frames (495);
		Assert.True (Player.freezAll);
		Frames (10);
		Assert.False (Player.freezAll);
	}
}
