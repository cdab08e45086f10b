/*
 * Drives the main menu and also acts as the shared input source. At the end of each Update it
 * combines the left stick and the keyboard axes into the static xInput and yInput. It sets the
 * static hover flag on Space, LeftControl or O being pressed, and clears it on release. While
 * going is false and no submenu is open, vertical input moves a highlight between play,
 * instructions, leaderboard and unlock, and confirm acts on the highlighted entry. MenuOn and
 * MenuOff set going, which gates this menu and PauseMenu.
 */
using UnityEngine;

public class StartGame : MonoBehaviour {

	public static float xInput = 0;
	public static float yInput;
	public PlayMakerFSM manager;
	public static bool going = false;
	public bool display;
	public GameObject play;
	public GameObject instructionsButton;
	public GameObject leaderboardButton;
	public GameObject unlockButton;
	public GameObject topPanel;
	public GameObject infoPanel;
	public GameObject score;
	public GameObject timer;
	public GameObject health;
	public GameObject instructions;
	public GameObject leaderboard;
	public UILabel playLabel;
	public static bool hover = false;
	/// <summary>
	/// 0 is play, 1 is instructions, 2 is leaderboard and 3 is unlock.
	/// </summary>
	private int selected = 0;
	private float moveTime = 0;
	private bool menuOpen = false;

	void Start () {
		selected = 0;
		SetRed (play);
	}

	void SetRed(GameObject obj){
		obj.GetComponent<UISprite> ().color = new Color (.8f, .55f, .25f);
	}
	void SetWhite(GameObject obj){
		obj.GetComponent<UISprite> ().color = Color.white;
	}
	void Update() {
		if (!PurchaseManager.unlocked) {
			if(PurchaseManager.timeLeft <=0){
				playLabel.text = "Out Of Time";
			}else{
				playLabel.text = "Play";
			}
		}
		// Back closes an open submenu and restores the HUD and the buttons. activateAll also shows
		// the unlock button, which the unlocked check below hides again on the same frame.
		if (Input.GetKeyDown (KeyCode.Backspace) || OuyaExampleCommon.GetButtonDown (OuyaSDK.KeyEnum.BUTTON_A, OuyaExampleCommon.Player)) {
			if (menuOpen) {
				menuOpen = false;
				instructions.SetActive (false);
				leaderboard.SetActive (false);
				health.SetActive (true);
				timer.SetActive (true);
				score.SetActive (true);
				activateAll();
			}
		}


		if (going == false && !menuOpen) {
				if (PurchaseManager.unlocked){
						// Both arguments evaluate to false here, so the unlock button and the
						// timer stay hidden every frame after unlocking.
						unlockButton.SetActive (!PurchaseManager.unlocked);
					timer.SetActive(!PurchaseManager.unlocked);
				}


			if (Input.GetKeyDown (KeyCode.Return) || OuyaExampleCommon.GetButtonDown(OuyaSDK.KeyEnum.BUTTON_O, OuyaExampleCommon.Player)) {
					switch (selected) {

				case 0:
					// When the game is locked and time has run out, confirming on play does
					// nothing.
					if(PurchaseManager.unlocked || PurchaseManager.timeLeft > 0){
						StartNow ();
						hideAll();
					}
						//go
					break;
					
				case 1:
					//instructions
					menuOpen = true;
					instructions.SetActive(true);
					health.SetActive(false);
					timer.SetActive(false);
					score.SetActive(false);
					hideAll();
					break;
						
				case 2:
					//leaderboard
					menuOpen = true;
					leaderboard.SetActive(true);
					health.SetActive(false);
					timer.SetActive(false);
					score.SetActive(false);
					hideAll();

					break;

				case 3:
					
						if(!PurchaseManager.unlocked){
					//purchase
					PurchaseManager.tryPuchase();
						}

					break;

					}
			}
			// This uses the same repeat delay as PauseMenu, but measured with deltaTime because
			// the menu runs at normal speed. yInput here still holds the value computed at the end
			// of the previous frame.
			if (Mathf.Abs (yInput) < 0.1f) {
				moveTime = 1;
			}
			if (moveTime < 0.3f) {
				moveTime += Time.deltaTime;
				
			} else if (yInput < -0.2f) {
				moveTime = 0;
				switch (selected) {
				case 0:
					selected = 1;
					SetWhite (play);
					SetRed (instructionsButton);
					break;
				case 1:
					SetWhite (instructionsButton);
					SetRed (leaderboardButton);
					selected = 2;
					break;
				case 2:
					if(!PurchaseManager.unlocked){
					SetWhite (leaderboardButton);
					SetRed (unlockButton);
					selected = 3;
					}else{
						SetWhite (leaderboardButton);
						SetRed (play);
						selected = 0;
					}
					
					break;
				case 3:
					SetWhite (unlockButton);
					SetRed (play);
					selected = 0;
					break;
				}
				
			} else if (yInput > 0.2f) {
				moveTime = 0;
				switch (selected) {
				case 0:
					if(!PurchaseManager.unlocked){
					selected = 3;
					SetWhite (play);
					SetRed (unlockButton);
					}else{
						selected = 2;
						SetWhite (play);
						SetRed (leaderboardButton);
					}

					break;
				case 1:
					SetWhite (instructionsButton);
					SetRed (play);
					selected = 0;
					break;
				case 2:
					SetWhite (leaderboardButton);
					SetRed (instructionsButton);
					selected = 1;
					break;
				case 3:
					SetWhite (unlockButton);
					SetRed (leaderboardButton);
					selected = 2;
					break;
				}
				
			}

			
		}


		xInput = OuyaExampleCommon.GetAxis (OuyaSDK.KeyEnum.AXIS_LS_X, OuyaExampleCommon.Player);
		// The stick's Y value is negated before the keyboard Vertical axis is added. The sum is
		// what both menus compare against ±0.2.
		yInput = -OuyaExampleCommon.GetAxis (OuyaSDK.KeyEnum.AXIS_LS_Y, OuyaExampleCommon.Player);
		xInput += Input.GetAxis ("Horizontal");
		yInput += Input.GetAxis ("Vertical");
		if (Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.LeftControl) || OuyaExampleCommon.GetButtonDown (OuyaSDK.KeyEnum.BUTTON_O, OuyaExampleCommon.Player)) {
			hover = true;
		}
		if (Input.GetKeyUp (KeyCode.Space) || Input.GetKeyUp (KeyCode.LeftControl) || OuyaExampleCommon.GetButtonUp (OuyaSDK.KeyEnum.BUTTON_O, OuyaExampleCommon.Player)) {
			hover = false;
		}
	

	}
	/// <summary>
	/// Clicking starts the game through the same state-machine event as the play entry.
	/// </summary>
	void OnClick() {
		StartNow();
	}

	void StartNow(){
		manager.SendEvent ("StartGame");
	}
	public void MenuOn(){
		activateAll();
		going = false;
	}

	public void MenuOff(){
		hideAll();
		going = true;
	}

	/// <summary>
	/// Hides the same six objects that activateAll shows.
	/// </summary>
	public void hideAll(){
		play.SetActive (false);
		instructionsButton.SetActive(false);
		leaderboardButton.SetActive(false);
		unlockButton.SetActive(false);
		infoPanel.SetActive (false);
		topPanel.SetActive (false);
		}

	public void activateAll(){
		play.SetActive (true);
		instructionsButton.SetActive(true);
		leaderboardButton.SetActive(true);
		unlockButton.SetActive(true);
		infoPanel.SetActive (true);
		topPanel.SetActive (true);

	}
}
