/*
 * Drives the player character: it reads button and touch input, pushes the Rigidbody2D up and
 * sideways, wraps it across the screen edges, collects coins and handles death. Input arrives in
 * two ways. Update polls the static ButtonAxis string and the leftIn/rightIn flags, and ETC button
 * callbacks record the side pressed last in currBtn. Start must run before input is handled,
 * because it picks the active character child through SetPlayer and computes the wrap boundaries.
 * A PlayerPrefs counter offers a rewarded Vungle ad on every fourth Start, and a fully watched ad
 * grants a bubble and turns off two layer collisions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player : MonoBehaviour {

	public ParticleSystem particleSystem,starEffect;
	public Animator anim;
	public Sprite playerImage;
	public GameObject shadow;
	public float boundaryOffset;
	public GUISkin guiSkin;
	public RectTransform startScreen,scoreText,coinImage;

	public Transform rightButton,leftButton;
	/// <summary>
	/// World positions of the bottom-left and bottom-right viewport corners; only their x values
	/// are used, as the horizontal wrap edges.
	/// </summary>
	private Vector3 lBoundary, rBoundary ;
	/// <summary>
	/// Despite the name, FixedUpdate clamps the magnitude of the whole velocity, not just its x
	/// part.
	/// </summary>
	public float maxXVelocity ;

	GameObject gameManagerObject;
	public float forceX,forceY;
	public BoxCollider2D enableLanding;
	/// <summary>
	/// Holds "Button_left", "Button_right" or an empty string; OnEnable clears it, so no press
	/// carries over.
	/// </summary>
	public static string ButtonAxis;

	string rightBtn="RightButton",leftBtn="LeftButton";

	GameObject flame;
	/// <summary>
	/// Update treats either flag like the matching ButtonAxis value, so a side counts as held if
	/// any source reports it.
	/// </summary>
	public static bool
		leftIn,
		rightIn;

	GameObject startEffectClone;

	/// <summary>
	/// True means that side is released; the button handlers set it false on press and true on
	/// release.
	/// </summary>
	bool isTouchRight = true,isTouchLeft = true;
	bool touchFlagRight,touchFlagLeft;

	bool touchUpFlag;

	bool started;

	bool LineCollide;
	bool left,right;
	public static bool isDead;

	/// <summary>
	/// Static, so it survives scene reloads and the Google Play connect runs once per process, not
	/// once per Player.
	/// </summary>
	public static int SignInRequest = 0;

	public GameObject revivePanel;
	public GameObject rewardPanel;

	public static GameObject carToDestroy;

	public static Vector2 death_pos;

	public static bool isShieldActive;

	public int addCount;
	public static bool rewardIsOn;
	public static bool freezAll;

	public float redCarSpeed;



	public float yellowCarSpeed;

	void Awake(){

		// G+ login
		if (SignInRequest==0) {//activate login just once!
			SignInRequest = 1;
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
			SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}
	void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
		if(result.IsSuccess) {
			Debug.Log("Connected!");
		} else {
			Debug.Log("Cnnection failed with code: " + result.code);
		}
	}
	void OnEnable(){
		ButtonAxis=string.Empty;
	}


	void onAdStartedEvent(){
		Debug.Log("onAdStartedEvent");
	}

	void Vungle_onAdFinishedEvent (AdFinishedEventArgs args)
	{
		// Only a completed view grants the reward; a skipped ad gives nothing and leaves
		// rewardPanel open.
		if (args.IsCompletedView){
			Debug.Log("gg Vungle Ad Finished");
			GameObject.Find ("Parent_Player").transform.FindChild ("bubble").gameObject.SetActive (true);
			// These calls change the global layer collision matrix, not just this object, and
			// nothing here turns them back on.
			Physics2D.IgnoreLayerCollision (8, 11);
			Physics2D.IgnoreLayerCollision (8, 10);
			Debug.Log ("here 1");
			rewardPanel.SetActive (false);
			Debug.Log ("here 2");

		}
	}

	void adPlayableEvent(bool playable){
		Debug.Log("adPlayableEvent: " + playable);
	}



	// Use this for initialization
	void Start (){
		Vungle.init( "YOUR_VUNGLE_APP_ID", "Test_iOS", "Test_Windows" );
		Vungle.onAdStartedEvent += onAdStartedEvent;
		Vungle.onAdFinishedEvent += Vungle_onAdFinishedEvent;
		Vungle.adPlayableEvent += adPlayableEvent;
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchDown += On_TouchDown;
		EasyTouch.On_TouchUp += On_TouchUp;

		// Launch counter: from 0 the Starts store 1, 2 and 3, and the fourth Start sees 3, offers
		// the ad and stores 0.
		addCount = PlayerPrefs.GetInt ("addCount", 0);
		Debug.Log("addCount "+addCount);

		if (addCount == 3) {
			if (Vungle.isAdvertAvailable()) {

				availablePowerUp = 1;
				rewardIsOn = true;
				rewardPanel.SetActive (true);
				PlayerPrefs.SetInt ("addCount", 0);
			} else {
				Debug.Log ("fAd is not available");
			}
		} else {
			addCount++;
			PlayerPrefs.SetInt ("addCount", addCount);
		}

		SetPlayer ();

		// The camera must already be placed, since the edges are read only once here and never
		// refreshed.
		Vector3 lowerCorner = new Vector3 (0.0f,0.0f, 0.0f);
		lBoundary = Camera.main.ViewportToWorldPoint (lowerCorner);
		lowerCorner = new Vector3 (1, 0.0f, 0.0f);
		rBoundary = Camera.main.ViewportToWorldPoint (lowerCorner);
		gameManagerObject = GameObject.FindGameObjectWithTag ("GameManager");

		if (!gameManagerObject) {
			print ("Game manager not set");
		}
		rightIn = false;
		leftIn = false;

		started = false;
	}
	void FixedUpdate()
	{
		// Example: with maxXVelocity 5, a velocity of (4, 4) has magnitude about 5.66 and is
		// scaled to about (3.54, 3.54).
		GetComponent<Rigidbody2D> ().velocity = Vector3.ClampMagnitude (GetComponent<Rigidbody2D> ().velocity, maxXVelocity);
	}





	void Update () {

		if (!isDead) {
			// Leaving past one edge puts the player at the other edge at the same height.
			if (transform.position.x <= lBoundary.x) {
				transform.position = new Vector2 (rBoundary.x, transform.position.y);
			}
			else if (transform.position.x >= rBoundary.x) {
				transform.position = new Vector2 (lBoundary.x, transform.position.y);
			}
		}
		if (!isDead && GameManager.INSTANCE.PLAYER_READY) {

			if (ButtonAxis == "Button_left"
				|| ButtonAxis == "Button_right") {

				// started makes the start-screen UI swap happen only on the first press.
				if (!started) {

					started = true;
					startScreen.gameObject.SetActive (false);
					scoreText.gameObject.SetActive (true);
					coinImage.gameObject.SetActive(true);
					rightButton.localScale = Vector2.one;
					leftButton.localScale = Vector2.one;
				}
			}
			// Idle case: with no input the sound, thrust particles and tilt are all turned off.
			if ( ButtonAxis == string.Empty && !leftIn && !rightIn) {
				GetComponent<AudioSource> ().enabled = false;
				particleSystem.Stop ();
				anim.transform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 0.0f));
			} else {

				// When both sides are active, left wins unless ButtonAxis explicitly says right.
				// The return keeps the right branch from running in the same frame.
				if (ButtonAxis == "Button_left"||leftIn)
				{
					if(ButtonAxis != "Button_right") {
						GameManager.INSTANCE.IS_CLICKED = true;
						particleSystem.Play ();
						anim.transform.rotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 5.0f));
						// Velocity is zeroed before the push, so each push gives the same result
						// whatever the previous fall speed. This repeats every frame while the
						// side is held.
						GetComponent<Rigidbody2D> ().velocity = Vector3.zero;
						GetComponent<Rigidbody2D> ().AddForce (new Vector2 (-forceX, forceY));
						return;
					}
				}
				if (ButtonAxis == "Button_right" ||rightIn)
				{
					GameManager.INSTANCE.IS_CLICKED = true;
					particleSystem.Play ();
					anim.transform.rotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, -5.0f));
					GetComponent<Rigidbody2D> ().velocity = Vector3.zero;
					GetComponent<Rigidbody2D> ().AddForce (new Vector2 (forceX, forceY));
				}
			}
		}
	}

	IEnumerator delay(){
		yield return new WaitForSeconds (2);
	}

	void OnTriggerEnter2D(Collider2D collider){
		if (collider.transform.tag == "Score" && !isDead) {

		}

		if (collider.transform.tag == "Coin" && !isDead) {
			SoundManager.Instance.playSfx ("CoinCollect");
			GameManager.INSTANCE.IncrementCoin ();
			// The one star effect is moved to each coin, so a new pickup restarts it at the new
			// place.
			starEffect.transform.position = collider.transform.position;
			starEffect.Play ();
			// Deactivating the coin stops the trigger from firing again and counting it twice.
			collider.gameObject.SetActive(false);
		}
	}

	IEnumerator Wait(){
		yield return new WaitForSeconds (1);
	}

	public void PlayerPunched(){

		// A gravity scale of 1 makes the body fall after death.
		GetComponent<Rigidbody2D> ().gravityScale = 1;
		flame.SetActive(false);
		GetComponent<AudioSource> ().enabled = false;
		anim.gameObject.GetComponent<SpriteRenderer> ().sprite = playerImage;

		gameManagerObject.GetComponent<GameManager> ().die ();
		touchFlagRight = false;
		touchFlagLeft = false;
		PlayerDead ();
	}


	void PlayerDead(){
		// isDead is set after GameManager.die() runs and stops wrapping, input and coin pickup.
		isDead = true;
		particleSystem.Play();
		// The character child's collider is turned off so the falling body stops colliding, then
		// an upward kick of 500 sends it up before it drops.
		anim.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
		GetComponent<Rigidbody2D> ().AddForce (new Vector2(0f,500f));

		
	}

	void OnSwipe(Gesture gesture){
		
	}

	void On_TouchStart(Gesture gesture){
		
	}

	#region Old Touch
	void On_TouchDown(Gesture gesture){
		
	}

	void On_TouchUp(Gesture gesture){
		if (!GameManager.startScreenFlag) {
			if (!isDead) {
				GetComponent<AudioSource> ().enabled = false;

				flame.SetActive (false);
				anim.transform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 0.0f));
			}
			// A release on the right half clears the right-side flags. A touch exactly at the
			// middle x matches neither branch.
			if (gesture.position.x > Screen.width / 2) {
				touchFlagRight = false;
				isTouchRight = true;
				if (touchFlagLeft) {
					isTouchLeft = true;
				}
			}
			if (gesture.position.x < Screen.width / 2) {
				touchFlagLeft = false;
				isTouchLeft = true;
				if (touchFlagRight) {
					isTouchRight = true;
				}
			}
		}
	}
	#endregion

	void OnDestroy()
	{
		// EasyTouch and Vungle events are static, so the handlers are removed here to stop a
		// destroyed player from still receiving them.
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchDown -= On_TouchDown;
		EasyTouch.On_TouchUp -= On_TouchUp;
		Vungle.onAdStartedEvent -= onAdStartedEvent;
		Vungle.onAdFinishedEvent -= Vungle_onAdFinishedEvent;
		Vungle.adPlayableEvent -= adPlayableEvent;

	}


	public void SetPlayer(){
		Transform tempTransform;
		// Requires a child named after GameManager.currentPlayerName that has a "Flames" child.
		// The animator is kept disabled, and its first sprite is saved to restore on death.
		tempTransform = transform.FindChild (GameManager.currentPlayerName);
		tempTransform.gameObject.SetActive (true);
		anim = tempTransform.GetComponent<Animator> ();
		flame = tempTransform.FindChild ("Flames").gameObject;
		anim.enabled = false;
		playerImage = tempTransform.GetComponent<SpriteRenderer> ().sprite;
		particleSystem = tempTransform.GetComponentInChildren<ParticleSystem> ();
	}

	public static void btnPressed(string btn){

		ButtonAxis=btn;
	}
	public static void btnleftDepressed(string btn){

		ButtonAxis=string.Empty;
	}
	public static void btnrightDepressed(string btn){
		ButtonAxis=string.Empty;
	}

	/// <summary>
	/// Name of the most recent side pressed; OnPressedRight and OnPressedLeft push only when it
	/// matches, so the newest press wins.
	/// </summary>
	public static string currBtn=null;

	public void OnButtonPressed (ETCButton button)
	{
		print ("Pressed "+button.name);
		if (!isDead && !GameManager.startScreenFlag) {
			GameManager.INSTANCE.IS_CLICKED = true;

			if (button.name=="RightButton") {
				
				isTouchRight = false;
				currBtn = rightBtn;
				
			}
			if (button.name=="LeftButton") {
				
				isTouchLeft = false;
				currBtn = leftBtn;

			}
		}
	}

	public void OnButtonUp (ETCButton button)
	{
		if (!GameManager.startScreenFlag ) {
			if (button.name=="RightButton") {
				
				isTouchRight = true;
				// Example: hold left, then press right, so currBtn is right. Releasing right while
				// left is still down hands currBtn back to left.
				if(!isTouchLeft){
				currBtn=leftBtn;
				}
			}
			if (button.name=="LeftButton") {
				
				isTouchLeft = true;
				if(!isTouchRight){
					currBtn=rightBtn;
				}
			}

			// Effects stop only once both sides are released.
			if (isTouchRight && isTouchLeft && !isDead) {
				GetComponent<AudioSource> ().enabled = false;
				flame.SetActive (false);
				anim.transform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 0.0f));
			}
		}
	}

	public void OnPressedRight(){
		if (!isDead && !GameManager.startScreenFlag) {
			GameManager.INSTANCE.IS_CLICKED = true;

			isTouchRight = false;

			if (currBtn == rightBtn) {
				anim.transform.rotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, -5.0f));
				GetComponent<Rigidbody2D> ().velocity = Vector3.zero;
				GetComponent<Rigidbody2D> ().AddForce (new Vector2 (forceX, forceY));
			}
		}
	}

	public void OnPressedLeft(){
		if (!isDead && !GameManager.startScreenFlag) {
			GameManager.INSTANCE.IS_CLICKED = true;
			isTouchLeft = false;

			print (currBtn);
			if (currBtn == leftBtn) {
				anim.transform.rotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 5.0f));
				GetComponent<Rigidbody2D> ().velocity = Vector3.zero;
				GetComponent<Rigidbody2D> ().AddForce (new Vector2 (-forceX, forceY));
			}
		}
	}


	public void RevivePlayer()
	{
		// With no ad ready nothing happens and rewardIsOn stays set.
		if (Vungle.isAdvertAvailable ()) {
			Dictionary<string, object> options = new Dictionary<string, object>();
			// Vungle's incentivized option makes the ad a rewarded view, which is what the
			// IsCompletedView check looks for.
			options["incentivized"] = true;
			Vungle.playAdWithOptions (options);
			rewardIsOn = false;

		}

	}

	public void DontRevive(){
		rewardIsOn = false;
	}

	public void FreezAll(){
		freezAll = true;
		// A new freeze drops the pending reset, so it lasts its full ten seconds.
		CancelInvoke ("DisableFreeze");
		Invoke ("DisableFreeze", 10f);
	}

	/// <summary>
	/// Reached only through Invoke by its name string, so renaming it would stop the freeze from
	/// ever ending.
	/// </summary>
	void DisableFreeze(){
		freezAll = false;
	}

	public int availablePowerUp;

	public Sprite sprt_shield;
	public Sprite sprt_freeze;




}
