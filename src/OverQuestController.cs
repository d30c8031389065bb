/*
 * Tracks an "over" quest whose target is either run distance or XP earned, chosen by typeOver. For
 * XP, the controller subscribes to KillEnemy and adds each kill's XP. For distance, a coroutine
 * started on enable reads the score manager's distance every frame. In All mode, progress is
 * combined with the manager's index so it spans runs, while Turn and Streak compare only the
 * current value. Reaching the target resets progress and the index, raises OverQuestComplete and
 * pools the object.
 */
using UnityEngine;
using System.Collections;

public class OverQuestController : QuestController {

	public TypeOver typeOver;
	public static event System.Action OverQuestComplete;
	
	/// <summary>
	/// The distance loop starts on every enable, so a pooled quest polls again when reused. It keeps
	/// going only while typeOver is Distance; for XP it exits at once.
	/// </summary>
	void OnEnable() {
		CurrentProcess = QuestManager.Instance.currentQuestIndex;
		QuestValue = startValue + upIndex * QuestManager.Instance.CountOverQuest;
		typeQuest = TypeQuest.Over;
		// OnDisable unsubscribes under the same test, so typeOver must not change while the object
		// is enabled.
		if(typeOver == TypeOver.XP) {
			PlayerController.KillEnemy += UpdateXPQuest;
		}
		StartCoroutine (ActiveDistanceQuest ());
	}
	
	IEnumerator ComputingQuestValue() {
		yield return new WaitForSeconds(0.07f);
		QuestValue = startValue + upIndex * QuestManager.Instance.CountOverQuest;
	}
	void OnDisable() {
		if(typeOver == TypeOver.XP) {
			PlayerController.KillEnemy -= UpdateXPQuest;
		}
	}
	IEnumerator ActiveDistanceQuest()
	{
		yield return new WaitForSeconds(0.05f);

		// The loop ends only if typeOver stops being Distance; deactivating the object when it is
		// pooled also stops the coroutine, as Unity does for inactive objects.
		while (typeOver == TypeOver.Distance)
		{
			switch (require)
			{
			case Require.All:
				CurrentProcess = WellaZo.ScoreManager.Instance.Distance;
				// The distance is added to the stored index without writing it back. Example: an
				// index of 300 and a distance of 250 meet a target of 500.
				if (QuestManager.Instance.currentQuestIndex + CurrentProcess >= QuestValue)
				{
					CurrentProcess = 0;
					QuestManager.Instance.currentQuestIndex = 0;
					if (OverQuestComplete != null)
					{
						OverQuestComplete();
					}
					QuestManager.Instance.PoolObject(this.gameObject);
				}
				break;
			case Require.Turn: 
			case Require.Streak:
				// Here only this run's distance counts, ignoring the stored index.
				CurrentProcess = WellaZo.ScoreManager.Instance.Distance;
				if (CurrentProcess >= QuestValue)
				{
					CurrentProcess = 0;
					QuestManager.Instance.currentQuestIndex = 0;
					if (OverQuestComplete != null)
					{
						OverQuestComplete();
					}
					QuestManager.Instance.PoolObject(this.gameObject);
				}
				break;
			}

			yield return null;
		}
	}

	void UpdateXPQuest (TypeEnemy typeEnemy, int xp, int stack) {
		switch (require) {
		case Require.All:
			// All mode adds XP both locally and to the shared index, and tests completion on the
			// index.
			CurrentProcess += xp;
			QuestManager.Instance.currentQuestIndex += xp;
			if(QuestManager.Instance.currentQuestIndex >= QuestValue) {
				CurrentProcess = 0;
				QuestManager.Instance.currentQuestIndex = 0;
				if (OverQuestComplete != null) {
					OverQuestComplete();
				}
				QuestManager.Instance.PoolObject (this.gameObject);
			}
			break;
		case Require.Turn:
		case Require.Streak:
			// Turn and Streak add XP to CurrentProcess only, and the shared index is touched only
			// when the quest completes.
			CurrentProcess += xp;
			if(CurrentProcess >= QuestValue) {
				CurrentProcess = 0;
				QuestManager.Instance.currentQuestIndex = 0;
				if (OverQuestComplete != null) {
					OverQuestComplete();
				}
				QuestManager.Instance.PoolObject (this.gameObject);
			}	
			break;
		}
	}
}
