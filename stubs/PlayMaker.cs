// Stand-in for PlayMaker: the host says what each event does, in place of the FSM graph a scene holds; variables are kept by name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour {
	public Dictionary<string, Action> events = new();
	public FsmVariables FsmVariables = new();
	public void SendEvent(string name) {
		if (events.TryGetValue(name, out var action)) action();
	}
}

public class FsmVariables {
	Dictionary<string, FsmInt> ints = new();
	public FsmInt GetFsmInt(string name) => ints.TryGetValue(name, out var value) ? value : ints[name] = new FsmInt();
}

public class FsmInt {
	public int Value;
}
