/*
 * Tracks a no-kill quest whose progress is the run distance, polled from the score manager every
 * frame. Any enemy kill stops tracking until the next enable. In Turn and Streak modes, reaching
 * the target distance completes the quest during the run. In All mode, the run's distance is added
 * to the manager's index only when the player dies, so the total can build over several runs.
 * Completion resets the index, raises NonKillQuestComplete and pools the object.
 */
using UnityEngine;
using System.Collections;
using WellaZo;

public class NoneKillQuestController : QuestController {
	
	public static event System.Action NonKillQuestComplete;
	/// <summary>
	/// Set by any kill; once true, Update stops reading distance and a death adds nothing.
	/// </summary>
	bool stopQuest;
	
	void OnEnable() {
		// Cleared on every enable, so a pooled object that is reused starts tracking again.
		stopQuest = false;
		CurrentProcess = QuestManager.Instance.currentQuestIndex;
		typeQuest = TypeQuest.NoneKill;
		QuestValue = startValue + upIndex * QuestManager.Instance.CountNoneKillQuest;
		
		PlayerController.KillEnemy += ResetValue;
		PlayerController.PlayerDied += UpdateNoneKillQuestAll;
	}
	
	IEnumerator ComputingQuestValue() {
		yield return new WaitForSeconds(0.07f);
		QuestValue = startValue + upIndex * QuestManager.Instance.CountNoneKillQuest;
	}
	
	private void OnDisable() {
		PlayerController.KillEnemy -= ResetValue;
		PlayerController.PlayerDied -= UpdateNoneKillQuestAll;
	}
	void Update () {
		if(!stopQuest) {
			// This overwrites rather than adds, so the value restored in OnEnable is replaced on
			// the first frame by this run's distance.
			CurrentProcess = ScoreManager.Instance.Distance;
			if(require == Require.Turn || require == Require.Streak) {
				if(CurrentProcess >= QuestValue) {
					CurrentProcess = 0;
					QuestManager.Instance.currentQuestIndex = 0;
					if (NonKillQuestComplete != null) {
						NonKillQuestComplete();
					}
					QuestManager.Instance.PoolObject (this.gameObject);
				}	
			}
		}
	}
	
	void UpdateNoneKillQuestAll () {
		if(!stopQuest && require == Require.All) {
			// Example: an index of 120 from earlier runs plus a run of 90 gives 210, which meets a
			// target of 200.
			QuestManager.Instance.currentQuestIndex += CurrentProcess;
			if(QuestManager.Instance.currentQuestIndex >= QuestValue) {
				CurrentProcess = 0;
				QuestManager.Instance.currentQuestIndex = 0;
				if (NonKillQuestComplete != null) {
					NonKillQuestComplete();
				}
				QuestManager.Instance.PoolObject (this.gameObject);
			}			
		}
	}
	
	/// <summary>
	/// The kill's type, XP and stack are ignored; any kill ends this attempt.
	/// </summary>
	void ResetValue (TypeEnemy typeEnemy, int xp, int stack) {
		stopQuest = true;
	}
}
