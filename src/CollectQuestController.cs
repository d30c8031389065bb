/*
 * Counts power-up pickups toward a collect quest, driven by the player's CollectItem event. On
 * enable, progress resumes from the manager's shared index and the target grows with the number of
 * collect quests already completed. A pickup counts only if it matches the quest's power-up type
 * and current map. Reaching the target resets progress and the shared index, raises
 * CollectQuestComplete and returns the object to the manager's pool.
 */
using UnityEngine;
using System.Collections;

public class CollectQuestController : QuestController {

	public PowerUp powerUpType;
	public MapName place = MapName.Forest;
	public static event System.Action CollectQuestComplete;
	
	private void OnEnable() {
		CurrentProcess = QuestManager.Instance.currentQuestIndex;
		typeQuest = TypeQuest.Collect;
		// The target grows by upIndex per completed collect quest: startValue 10, upIndex 5 and
		// two completions give 10 + 5*2 = 20 pickups.
		QuestValue = startValue + upIndex * QuestManager.Instance.CountCollectQuest; 
		PlayerController.CollectItem += UpdateMission;		
	}
	
	IEnumerator ComputingQuestValue() {
		yield return new WaitForSeconds(0.07f);
		QuestValue = startValue + upIndex * QuestManager.Instance.currentQuestIndex;
	}
	
	private void OnDisable() {
		PlayerController.CollectItem -= UpdateMission;
	}	
	
	void UpdateMission (PowerUp type) {
		// A quest type of None matches any power-up.
		if(powerUpType == type || powerUpType == PowerUp.None) {
			// A place of None matches any map; otherwise the current map's name must equal place.
			if(place == GameManager.Instance.MapController[GameManager.Instance.MapIndex].mapName || place == MapName.None) {
				switch (require) {
					case Require.All:
						CurrentProcess ++;
						// In All mode the shared index holds the running total, and completion is
						// tested on it rather than on CurrentProcess.
						QuestManager.Instance.currentQuestIndex ++;
						if(QuestManager.Instance.currentQuestIndex >= QuestValue) {
							CurrentProcess = 0;
							QuestManager.Instance.currentQuestIndex = 0;
							if (CollectQuestComplete != null) {
								CollectQuestComplete();
							}
							QuestManager.Instance.PoolObject (this.gameObject);
						}		
						break;
					case Require.Turn:
					case Require.Streak:
						// Turn and Streak test only CurrentProcess and leave the shared index
						// alone until completion.
						CurrentProcess ++;
						if(CurrentProcess >= QuestValue) {
							CurrentProcess = 0;
							QuestManager.Instance.currentQuestIndex = 0;
							if (CollectQuestComplete != null) {
								CollectQuestComplete();
							}
							QuestManager.Instance.PoolObject (this.gameObject);
						}		
						break;
				}
			}
		}

	}
}
