/*
 * Runs the in-game pause menu, which has three entries: resume, sound toggle and exit. The P key
 * or the SDK menu-button callback opens it, but only while StartGame.going is set; opening it
 * hides the HUD and sets timeScale to 0. While the game is paused, vertical input moves an orange
 * highlight between the entries, and confirm acts on the highlighted one. Because time is frozen,
 * the delay between highlight moves is measured with realtimeSinceStartup. The static paused flag
 * is also read by PurchaseManager when the app resumes.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour, OuyaSDK.IMenuButtonUpListener {

	public GameObject menuObject;
	public GameObject score;
	public GameObject health;
	public PlayMakerFSM healthManager;
	public static bool muted = false;
	public static bool paused;
	public UILabel soundLabel;
	/// <summary>
	/// 1 is resume, 2 is sound and 3 is exit, which matches the highlight that Awake gives to
	/// resume.
	/// </summary>
	private int selected = 1;
	public GameObject resume;
	public GameObject sound;
	public GameObject exit;
	private float moveTime;
	private float timerStart;

	void Awake(){
		SetRed (resume);
		// This pairs with the unregister call in OnDestroy, so the SDK stops calling this object
		// once it is destroyed.
		OuyaSDK.registerMenuButtonUpListener (this);
	}

	void SetRed(GameObject obj){
		obj.GetComponent<UISprite> ().color = new Color (.8f, .55f, .25f);
	}
	void SetWhite(GameObject obj){
		obj.GetComponent<UISprite> ().color = Color.white;
	}

	void OnDestroy() {
		OuyaSDK.unregisterMenuButtonUpListener (this);
	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.P)) {
			OuyaMenuButtonUp();
		}
		if (paused) {
			if (Input.GetKeyDown (KeyCode.Return) || OuyaExampleCommon.GetButtonDown (OuyaSDK.KeyEnum.BUTTON_O, OuyaExampleCommon.Player)) {
				switch (selected) {
				case 1:
					menuObject.SetActive (false);
					score.SetActive (true);
					health.SetActive (true);
					paused = false;
					Time.timeScale = 1;
					break;
				case 2:
					
					if(muted){
						soundLabel.text = "Sound On";
						muted = false;
						AudioListener.volume = 1;
					}
					else{
						soundLabel.text = "Sound Off";
						muted = true;
						AudioListener.volume = 0;
					}
					
					break;
				// Resumes normal time first, then sends "Lose Health" and "Death" to the health
				// state machine, so exiting goes through that machine's own events.
				case 3:
					
					menuObject.SetActive (false);
					score.SetActive (true);
					health.SetActive (true);
					paused = false;
					Time.timeScale = 1;
					healthManager.SendEvent("Lose Health");
					healthManager.SendEvent("Death");
					break;
				}
			}

			// Adds the raw vertical axis on top of the value that StartGame writes each frame, so
			// the keyboard also counts toward the ±0.2 thresholds below.
			StartGame.yInput += Input.GetAxisRaw("Vertical");
			
			// Releasing the stick sets moveTime to 1, so the next push moves at once. After a
			// move, moveTime restarts at 0 and must gather 0.3 real seconds, which makes a held
			// stick step roughly every 0.3 s.
			if (Mathf.Abs(StartGame.yInput) < 0.1f) {
				moveTime = 1;
			}
			if (moveTime < 0.3f) {
				moveTime += Time.realtimeSinceStartup - timerStart;
				timerStart = Time.realtimeSinceStartup;
				
			} else {
				timerStart = Time.realtimeSinceStartup;
				// Negative input steps 1→2→3→1. Positive input steps the other way, 1→3→2→1.
				if (StartGame.yInput < -0.2f) {
					moveTime = 0;
					switch (selected) {
					case 1:
						selected = 2;
						SetRed (sound);
						SetWhite (resume);
						break;
					case 2:
						selected = 3;
						SetRed (exit);
						SetWhite (sound);
						break;
					case 3:
						selected = 1;
						SetRed (resume);
						SetWhite (exit);
						break;
					}

				} else if (StartGame.yInput > 0.2f) {
					moveTime = 0;
					switch (selected) {
					case 1:
						selected = 3;
						SetRed (exit);
						SetWhite (resume);
						break;
					case 2:
						selected = 1;
						SetRed (resume);
						SetWhite (sound);
						break;
					case 3:
						selected = 2;
						SetRed (sound);
						SetWhite (exit);
						break;
					}
				}
			}}
	}
	public void OuyaMenuButtonUp ()
	{
		if (StartGame.going) {
			menuObject.SetActive (true);
			score.SetActive (false);
			health.SetActive (false);
			// Resetting timerStart here keeps the first real-time delta from spanning all the time
			// since the menu was last used.
			timerStart = Time.realtimeSinceStartup;
			paused = true;
			Time.timeScale = 0;
		}
	}
	
}
