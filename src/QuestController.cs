/*
 * Base component for all quest types, holding the counting mode, the target formula settings, and
 * the progress and target values that each subclass computes.
 */
using UnityEngine;

public class QuestController : MonoBehaviour {

	public TypeQuest typeQuest;

	[Header ("Config")]
	public Require require;
	public int startValue = 10;
	public int upIndex = 5; 
	
	public int CurrentProcess {
		get;
		set;
	}
	
	public int QuestValue {
		get;set;
	}
	
	// Use this for initialization
	void Awake () {
		QuestValue = 100;
		CurrentProcess = 0;
	
	}
}

public enum Require {
	All,
	Turn,
	Streak
}
