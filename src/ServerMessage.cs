/*
 * Downloads a message once at start and shows it in this object's UILabel.
 */
using UnityEngine;
using System.Collections;
public class ServerMessage : MonoBehaviour {
	
	void Start(){
		StartCoroutine ("GetMessage");

	}
	
	IEnumerator GetMessage() {
		WWW www = new WWW("http://www.midarix.example/plexusmessage.php");
		yield return www;
		GetComponent<UILabel> ().text = www.text;
	}
	void Update () {

	}
		
}
