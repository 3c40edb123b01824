using UnityEngine;

public class GameManager : MonoBehaviour {

	public static GameManager INSTANCE;
	public static string currentPlayerName = "Player1";
	public static bool startScreenFlag;

	public bool PLAYER_READY;
	public bool IS_CLICKED;
	public int coins;

	void Awake(){
		INSTANCE = this;
	}

	void Start(){
		PLAYER_READY = true;
	}

	public void IncrementCoin(){
		coins++;
	}

	// Ends the run: the player takes no more input.
	public void die(){
		PLAYER_READY = false;
	}
}
