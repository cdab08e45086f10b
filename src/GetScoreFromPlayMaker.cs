/*
 * Each frame, copies the manager's score variable into a shared static string.
 */
using UnityEngine;

public class GetScoreFromPlayMaker : MonoBehaviour {

	public PlayMakerFSM manager;
	public static string currentScoreBuild = string.Empty;

	void Update () {
		currentScoreBuild = manager.FsmVariables.GetFsmInt ("score").Value.ToString ();
	}
}
