/*
 * Fetches the daily and weekly top-score lists from a web service, parses each reply into the
 * shared static name and score arrays, and copies those arrays into six pairs of UI labels. Daily
 * results fill slots from 0 and weekly results fill slots from 3. Update repeats both requests
 * about every 30 seconds. GameOver stores the final score and posts it unless the player name is
 * still "Guest".
 */
using UnityEngine;
using System.Collections;

public class LeaderBoard : MonoBehaviour {

	private int scoreTosend;
	public static string[] dNames = new string[6];
	public static int[] dScores = new int[6];
	private float timer;
	public UILabel[] names = new UILabel[6];
	public UILabel[] scores = new UILabel[6];

	void Start(){
		init ();
		StartCoroutine ("getDaily");
		StartCoroutine ("getWeekly");
	}

	/// <summary>
	/// Puts "Loading..." and empty scores into every slot, so the labels show placeholders until a
	/// reply is parsed.
	/// </summary>
	void init(){
		for(int i =0; i < dNames.Length; i++){
			names[i].text = "Loading...";
			dNames[i] = "Loading...";
			scores[i].text = string.Empty;
			dScores[i] = 0;
		}
	}
	
	IEnumerator getDaily() {
		WWW www = new WWW("http://midarix.example/getTopDaily.php");
		yield return www;
		parseToArray(www.text, true);
		UpdateLabels ();
		
	}
	/// <summary>
	/// Each entry in the reply is a name ended by '@' and a score ended by '|'. For example,
	/// "ann@120|bob@90|" with daily true gives dNames[0]="ann", dScores[0]=120, dNames[1]="bob" and
	/// dScores[1]=90. Text after the last delimiter is dropped, and int.Parse throws if a score is
	/// not numeric.
	/// </summary>
	void parseToArray(string text, bool daily){
		string word = string.Empty;
		int j = 0;
		if (!daily) {
			j =3;
		}
		
		for (int i=0; i<text.Length; i++) {
			if (text[i] != '|' && text[i] != '@') {
				word += text[i];
			} else {
				if(text[i] == '@'){
					dNames[j] = word;
					// Certain usernames get a "(dev)" suffix appended to their displayed name.
					if(dNames[j] == "calberio" || dNames[j] == "imaekgames"){
						dNames[j] += "(dev)";
					}
				}
				else{
					dScores[j] = int.Parse(word);
					j++;
				}
				word = string.Empty;
			}
		}
	}

	void UpdateLabels(){
		for(int i = 0; i < names.Length; i++){
			names[i].text = dNames[i];
			scores[i].text = dScores[i] + string.Empty;
		}
	}
	IEnumerator getWeekly() {
		WWW www = new WWW("http://midarix.example/getTopWeekly.php");
		yield return www;
		parseToArray(www.text, false);
		UpdateLabels ();
		
	}

	/// <summary>
	/// Time.deltaTime is zero while timeScale is 0, so the 30-second refresh stops while the game
	/// is paused.
	/// </summary>
	void Update () {
		if (timer < 30f) {
			timer += Time.deltaTime;
		}else {
			timer = 0;
			StartCoroutine ("getDaily");
			StartCoroutine ("getWeekly");
		}
	}

	public void GameOver(int score){
		// The score is kept in a field because the coroutine started next reads it when it builds
		// the form.
		scoreTosend = score;
		if (PurchaseManager.playerName != "Guest") {
			StartCoroutine ("sendScore");
		}
	}

	IEnumerator sendScore(){

		WWWForm form = new WWWForm ();
		form.AddField ("username", PurchaseManager.playerName);
		form.AddField ("score", scoreTosend);

		WWW www = new WWW ("http://midarix.example/sendScore.php", form);
		yield return www;

	}

}
