using UnityEngine;

public class TopDaily : MonoBehaviour {
	
	public UILabel label;

	public LeaderBoard board;

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		// Index 3 is the first slot filled from the weekly list in LeaderBoard.parseToArray.
		label.text = board.names [3].text;
	}
}
