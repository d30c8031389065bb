/*
 * Counts enemy kills toward a kill quest, driven by the player's KillEnemy event, which also
 * carries XP and a stack value. On enable, progress resumes from the manager's shared index and
 * the target scales with the number of completed kill quests. In every mode, completion resets
 * progress and the index, raises KillQuestComplete and pools the object.
 */
using UnityEngine;
using System.Collections;

public class KillQuestController : QuestController {
	
	public TypeEnemy typeEnemy = TypeEnemy.Melee;
	public static event System.Action KillQuestComplete;
	
	IEnumerator ComputingQuestValue() {
		yield return new WaitForSeconds(0.07f);
		QuestValue = startValue + upIndex * QuestManager.Instance.CountNoneKillQuest;
	}
	void OnEnable() {
		CurrentProcess = QuestManager.Instance.currentQuestIndex;
		typeQuest = TypeQuest.Kill;
		// Example: startValue 10, upIndex 5 and one completed kill quest give a target of 15.
		QuestValue = startValue + upIndex * QuestManager.Instance.CountKillQuest;
		
		PlayerController.KillEnemy += UpdateMission;

	}
	
	private void OnDisable() {
		PlayerController.KillEnemy -= UpdateMission;
	}
	
	void UpdateMission (TypeEnemy type, int currentXP, int stack) {
		// An enemy type of None on the quest accepts kills of any enemy type.
		if(typeEnemy == type || typeEnemy == TypeEnemy.None) {
			switch (require) {
				case Require.All:
					CurrentProcess ++;
					// All mode accumulates in the shared index and tests completion against it.
					QuestManager.Instance.currentQuestIndex ++;
					if(QuestManager.Instance.currentQuestIndex >= QuestValue) {
						CurrentProcess = 0;
						QuestManager.Instance.currentQuestIndex = 0;
						if (KillQuestComplete != null) {
							KillQuestComplete();
						}
						QuestManager.Instance.PoolObject (this.gameObject);
					}
					break;
				case Require.Turn:
					// Turn mode tests only CurrentProcess, and the shared index is not advanced.
					CurrentProcess ++;
					if(CurrentProcess >= QuestValue) {
						CurrentProcess = 0;
						QuestManager.Instance.currentQuestIndex = 0;
						if (KillQuestComplete != null) {
							KillQuestComplete();
						}
						QuestManager.Instance.PoolObject (this.gameObject);
					}	
					break;
				case Require.Streak:
					// A kill reported with stack above 5 drops streak progress to zero instead of
					// counting it; a stack of 5 or less adds one.
					if(stack > 5) {
						CurrentProcess = 0;
					} else {
						CurrentProcess ++;
					}
					if(CurrentProcess >= QuestValue) {
						CurrentProcess = 0;
						QuestManager.Instance.currentQuestIndex = 0;
						if (KillQuestComplete != null) {
							KillQuestComplete();
						}
						QuestManager.Instance.PoolObject (this.gameObject);
					}	
					break;
			}
		}
	}
}
