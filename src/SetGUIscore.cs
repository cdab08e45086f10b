/*
 * Copies the current score text into the label every frame.
 */
using UnityEngine;

public class SetGUIscore : MonoBehaviour {

	public UILabel scoreLabel;
	void Update(){
		scoreLabel.text = GetScoreFromPlayMaker.currentScoreBuild;
	}
	
}
