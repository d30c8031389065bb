/*
 * Singleton that owns the quest object pool, picks and times the active quest, rewards
 * completions, saves state and builds the quest description text. Start builds one pool list per
 * prefab, then either picks a random new quest or looks up the saved one by name. It then starts
 * coroutines that activate the quest when play begins and renew it after timeResetQuest hours.
 * Quest controllers report progress into currentQuestIndex and raise completion events. The
 * handlers here raise the per-type count that sizes the next target, flag the quest complete and
 * save. Objects are matched to pools by name, so each instance must keep its prefab's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WellaZo;

public class QuestManager : MonoBehaviour {

	public static QuestManager Instance {
		get;
		private set;
	}

	[SerializeField]
	private List<GameObject>[] pooledObjects;
	public GameObject[] objectPrefabs;
	/// <summary>
	/// Parent of every pooled quest object, created in Start.
	/// </summary>
	protected GameObject containerObject;
	public static event System.Action RenewQuestEvent;
	public static event System.Action<string> LoadQuestText;
	public static event System.Action<bool> UpdateCompleteIcon;
	public static event System.Action<bool> UpdateNewIcon;
	
	
	/// <summary>
	/// Per-type completion counts; each controller multiplies its upIndex by its own count to set
	/// its target.
	/// </summary>
	public int CountKillQuest {
		get;
		set;
	}
	
	public int CountNoneKillQuest {
		get;
		set;
	}
	
	public int CountCollectQuest {
		get;
		set;
	}
	
	public int CountOverQuest {
		get;
		set;
	}
	
	/// <summary>
	/// When true, LoadQuest activates the quest once play starts and CheckQuestTime runs the expiry
	/// timer; every reward handler sets it false.
	/// </summary>
	public bool IsQuestEnable {
		get;
		set;
	}
	public bool IsQuestComplete {
		get;
		set;
	}
	public bool IsNewQuest {
		get;
		set;
	}
	public string currentQuestName;
	public TypeQuest currentTypeQuest;
	public System.DateTime timeStart;

	[SerializeField]
	public int currentQuestIndex;

	[SerializeField]
	private OverQuestDescribe overQuestDescribe;
	[SerializeField]
	private KillQuestDescribe killQuestDescribe;
	[SerializeField]
	private CollectQuestDescribe collectQuestDescribe;
	[SerializeField]
	private NonKillQuestDescribe nonKillQuestDescribe;
	
	/// <summary>
	/// Built from timeResetQuest at the end of Start; TimeRemain is measured against it.
	/// </summary>
	System.TimeSpan timeSpanEnd;
	
	/// <summary>
	/// Hours a quest lasts before CheckQuestTime replaces it.
	/// </summary>
	[Header ("Config")]
	[SerializeField]
	[Tooltip ("Hours")]
	[Range (1,24)]
	int timeResetQuest = 12;
	
	[SerializeField]
	int minCoinReward = 5;
	[SerializeField]
	int maxCoinReward = 30;

	public System.TimeSpan TimeRemain {
		get;set;
	}
	GameObject questObject;

	void OnEnable()
	{
		PlayerController.PlayerDied += SaveQuestData;
		UIManager.LoadNewQuestText += UpdateQuestInfo;
		
		KillQuestController.KillQuestComplete += RewardKillQuest;
		NoneKillQuestController.NonKillQuestComplete += RewardNoneKillQuest;
		CollectQuestController.CollectQuestComplete += RewardCollectQuest;
		OverQuestController.OverQuestComplete += RewardOverQuest;
	}
	
	void OnDisable()
	{
		PlayerController.PlayerDied -= SaveQuestData;
		UIManager.LoadNewQuestText -= UpdateQuestInfo;	

		KillQuestController.KillQuestComplete -= RewardKillQuest;
		NoneKillQuestController.NonKillQuestComplete -= RewardNoneKillQuest;
		CollectQuestController.CollectQuestComplete -= RewardCollectQuest;
		OverQuestController.OverQuestComplete -= RewardOverQuest;

	}

	// Use this for initialization
	void Start () {
		containerObject = new GameObject("QuestPool");
		// Loop through the object prefabs and make a new list for each one.
		// We do this because the pool can only support prefabs of the
		// same type.
		pooledObjects = new List<GameObject>[objectPrefabs.Length];

		int inspectorIndex = 0;
		foreach (GameObject objectPrefab in objectPrefabs) {
			pooledObjects[inspectorIndex] = new List<GameObject>();
			
			// Create an object to start the pool off with.
			GameObject newObj = Instantiate (objectPrefab);
			// Renaming removes Unity's "(Clone)" suffix so that PoolObject's name match finds the
			// right list.
			newObj.name = objectPrefab.name;
			PoolObject(newObj);
			inspectorIndex++;
		}	
		bool isFirstLoad = SaveLoadManager.LoadQuest ();
		if(isFirstLoad) {
			RenewQuest ();
		} else {
			// Taking the saved quest out of the pool and returning it at once leaves questObject
			// pointing at an inactive instance, which LoadTextQuest reads below.
			questObject = GetQuestForType(currentQuestName, true);	
			PoolObject (questObject);
		}
		if (UpdateNewIcon != null) {
			UpdateNewIcon.Invoke (IsNewQuest);
		}
		if (UpdateCompleteIcon != null) {
			UpdateCompleteIcon.Invoke (IsQuestComplete);
		}
		
		StartCoroutine (LoadQuest());
		StartCoroutine(CheckQuestTime());
		
		LoadTextQuest (currentTypeQuest);
		// Set after the coroutines start; CheckQuestTime waits 0.5 seconds before its first use of
		// it.
		timeSpanEnd = new System.TimeSpan (timeResetQuest, 0, 0);
	}
	
	/// <summary>
	/// Waits each frame until the game enters Playing, activates the quest only if IsQuestEnable is
	/// true, then ends.
	/// </summary>
	IEnumerator LoadQuest() {
		yield return new WaitForSeconds(0.1f);
		while(true) {
			if(GameManager.Instance.GameState == GameState.Playing) {
				if(IsQuestEnable) {
					questObject = GetQuestForType(currentQuestName, true);	
				}
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Finds the prefab by name and takes the first pooled instance, activating it, which runs the
	/// quest's OnEnable. With onlyPooled false, an empty pool instantiates a new copy; otherwise an
	/// empty pool, or an unknown name, returns null.
	/// </summary>
	public GameObject GetQuestForType (string objectType, bool onlyPooled) {
		for (int i = 0; i < objectPrefabs.Length; i ++) {
			GameObject prefab = objectPrefabs[i];
			if (prefab.name == objectType) {
				if (pooledObjects[i].Count > 0) {
					GameObject pooledObject = pooledObjects[i][0];
					pooledObjects[i].RemoveAt (0);
					pooledObject.SetActive (true);
					return pooledObject;
				} else if (!onlyPooled) {
					return Instantiate (objectPrefabs[i]);
				}
				// A name match ends the search even when nothing was returned.
				break;
			}
		}

		return null;
	}

	/// <summary>
	/// Deactivates the object and parks it at the container's position in the list whose prefab
	/// shares its name; an object whose name matches no prefab is left as it is.
	/// </summary>
	public void PoolObject (GameObject obj) {
		for (int i = 0; i < objectPrefabs.Length; i ++) {
			if (objectPrefabs[i].name == obj.name) {
				obj.SetActive (false);
				obj.transform.parent = containerObject.transform;
				obj.transform.position = containerObject.transform.position;
				pooledObjects[i].Add (obj);
				return;
			}
		}
	}

	void Awake () {
		// A later instance replaces the earlier one and destroys the old GameObject immediately.
		if (Instance == null) {
			Instance = this;
		}
		else {
			DestroyImmediate(Instance.gameObject);
			Instance = this;
		}
		
	}
	
	/// <summary>
	/// The higher count enlarges the next kill quest's target; the flags are set before saving so
	/// they are stored.
	/// </summary>
	void RewardKillQuest () {
		CountKillQuest ++;
		IsQuestComplete = true;
		IsQuestEnable = false;
		UpdateCompleteIcon(IsQuestComplete);
		SaveLoadManager.SaveQuest();
		
	}
	
	void RewardNoneKillQuest () {
		CountNoneKillQuest ++;
		IsQuestComplete = true;
		IsQuestEnable = false;
		UpdateCompleteIcon(IsQuestComplete);
		SaveLoadManager.SaveQuest();
	}
	
	void RewardCollectQuest () {
		CountCollectQuest ++;
		IsQuestComplete = true;
		IsQuestEnable = false;
		UpdateCompleteIcon(IsQuestComplete);
		SaveLoadManager.SaveQuest();
	}
	
	void RewardOverQuest () {
		CountOverQuest ++;
		IsQuestComplete = true;
		IsQuestEnable = false;
		UpdateCompleteIcon(IsQuestComplete);
		SaveLoadManager.SaveQuest();
	}

	public void RenewQuest () {
		// Restarts the expiry timer from now.
		timeStart = System.DateTime.Now;
		//reset index to 0
		currentQuestIndex = 0;
		System.Collections.Generic.List<string> nameList = new System.Collections.Generic.List<string> ();
		for (int i = 0; i < objectPrefabs.Length; i ++) {
			nameList.Add (objectPrefabs[i].name);	
		}
		//random quest
		string questName = nameList[Random.Range(0, objectPrefabs.Length)];
		// The instance is borrowed only to read its type and is returned to the pool at once;
		// questObject keeps pointing at it for LoadTextQuest and SaveQuestData.
		questObject = GetQuestForType(questName, true);
		currentTypeQuest = questObject.GetComponent<QuestController>().typeQuest;
		currentQuestName = questName;
		// A new quest starts disabled and marked new, so CheckQuestTime does not time it yet.
		IsQuestEnable = false;
		IsNewQuest = true;
		IsQuestComplete = false;
		PoolObject (questObject);
		//update icon status
		UpdateNewIcon.Invoke (IsNewQuest);
		UpdateCompleteIcon.Invoke (IsQuestComplete);
		
		LoadTextQuest (currentTypeQuest);
		SaveLoadManager.SaveQuest();
	}
	

	
	/// <summary>
	/// While a quest is enabled, updates TimeRemain every frame and renews the quest once
	/// timeResetQuest hours have passed. Example: with 12 hours and a start 13 hours ago, endTime
	/// is 13 hours, TimeRemain is -1 hour and renewal runs.
	/// </summary>
	IEnumerator CheckQuestTime () {
		yield return new WaitForSeconds(0.5f);
		while(true)
		{
			if(IsQuestEnable) {
				System.TimeSpan endTime = System.DateTime.Now - timeStart;

				TimeRemain = timeSpanEnd - endTime;

				if(endTime.TotalHours >= timeResetQuest) {
					if(questObject != null) {
						PoolObject (questObject);
					}
					//update icon status
					UpdateNewIcon.Invoke (IsNewQuest);
					UpdateCompleteIcon.Invoke (IsQuestComplete);

					// RenewQuest sets IsQuestEnable false, so this check stops firing after one
					// renewal.
					RenewQuest ();
					if(RenewQuestEvent != null)	{
						RenewQuestEvent();
					}
				}	
			}
			yield return null;
		}
	}
	
	public int Reward () {
		// Integer Random.Range excludes the maximum: with 5 and 30 the reward is 5 to 29 coins.
		// The reward panel that shows it adds the coins.
		int rewardCoin = Random.Range (minCoinReward, maxCoinReward);
		return rewardCoin;
	}
	

	
	/// <summary>
	/// On player death, copies the active quest's progress into currentQuestIndex before saving, so
	/// the next OnEnable resumes from it.
	/// </summary>
	void SaveQuestData ()
	{
		currentQuestIndex = questObject.GetComponent<QuestController> ().CurrentProcess;
		SaveLoadManager.SaveQuest();
	}
	
	/// <summary>
	/// Rebuilds the text on request from the UI, using the stored quest type.
	/// </summary>
	void UpdateQuestInfo () {
		LoadTextQuest (currentTypeQuest);
	}
	
	#region Load Text from Scriptable Object
	
	/// <summary>
	/// Maps a power-up to its display name; None and unlisted values keep the generic default.
	/// </summary>
	string getPowerName (PowerUp power) {
		string powerName = "能量道具";
		switch (power) {
		case PowerUp.None:
			break;
		case PowerUp.HealthPower:
			powerName = "加血道具";			
			break;
		case PowerUp.ManaPower:
			powerName = "魔法道具";			
			break;
		case PowerUp.CoinPower:
			powerName = "金币";
			break;
		case PowerUp.ShieldPower:
			powerName = "护盾";
			break;
		case PowerUp.SlowBleedPower:
			powerName = "血量流失减速道具";
			break;
		default:
			break;
			
		}
		
		return powerName;
	}
	
	/// <summary>
	/// None and unlisted maps give an empty string.
	/// </summary>
	string getMapName (MapName map) {
		string mapName = string.Empty;
		switch (map) {
		
		case MapName.None:
			break;
		case MapName.Forest:
			mapName = "森林地图";			
			break;
		case MapName.Desert:
			mapName = "沙漠地图";			
			break;
		case MapName.Wood:
			mapName = "树林地图";
			break;
		case MapName.Cemetery:
			mapName = "墓地地图";
			break;
		default:
			break;
			
		}
		
		return mapName;
	}
	
	/// <summary>
	/// None and unlisted enemy types give an empty string.
	/// </summary>
	string getEnemyName (TypeEnemy enemy) {
		string enemyName = string.Empty;
		switch (enemy) {
		case TypeEnemy.None:
			break;
		case TypeEnemy.Melee:
			enemyName = "小混混";			
			break;
		case TypeEnemy.Ranger:
			enemyName = "护林员";			
			break;
		default:
			break;
			
		}
		
		return enemyName;
	}
	
	/// <summary>
	/// Builds the description from the matching describe asset and the active quest's settings,
	/// then raises LoadQuestText. questObject must carry the controller for currentType. All-mode
	/// quests append currentQuestIndex in brackets as progress.
	/// </summary>
	public void LoadTextQuest (TypeQuest currentType) {
		string completeText = string.Empty;
		switch (currentType) {
		case TypeQuest.Collect:
			CollectQuestController collectQuestController = questObject.GetComponent<CollectQuestController>();
			// Example: with a target of 20, All mode and index 3, the text runs action, "20", the
			// power or item word, the map or body phrase, then " (3)".
			completeText = collectQuestDescribe.actionText + " " + collectQuestController.QuestValue;
			
			if(collectQuestController.powerUpType != PowerUp.None) {
				completeText += " "+ getPowerName (collectQuestController.powerUpType);
			} else {
				completeText += " "+ collectQuestDescribe.itemText;
			}
			
			if(collectQuestController.place != MapName.None) {
				completeText += " 在"+ getMapName (collectQuestController.place) + "中";
			} else {
				completeText += " "+ collectQuestDescribe.bodyText;
			}
			
			if(collectQuestController.require != Require.All) {
				completeText += " " + collectQuestDescribe.turnModeText;
			} else {
				completeText += " (" + currentQuestIndex + ")";
			}
			
			break;
		case TypeQuest.Kill:
			
			KillQuestController killQuestController = questObject.GetComponent<KillQuestController>();
			completeText = killQuestDescribe.actionText + " ";
			
			// Streak text comes before the number and Turn text after the body; only All mode
			// shows progress.
			if(killQuestController.require == Require.Streak) {	
				completeText += killQuestDescribe.streakText + " ";
			}
			completeText += killQuestController.QuestValue;
			if(killQuestController.typeEnemy != TypeEnemy.None) {
				completeText += " " + getEnemyName (killQuestController.typeEnemy);
			}
			completeText += " " + killQuestDescribe.bodyText;
			
			if(killQuestController.require == Require.Turn) {
				completeText += " " + killQuestDescribe.turnModeText;
			}
			if(killQuestController.require == Require.All) {
				completeText += " (" + currentQuestIndex + ")";
			}
			
			break;
		case TypeQuest.Over:
			
			OverQuestController overQuestController = questObject.GetComponent<OverQuestController>();
			if(overQuestController.typeOver == TypeOver.XP) {
				completeText += overQuestDescribe.actionText + " " + overQuestController.QuestValue + 
					" " + overQuestDescribe.xpText;
				if(overQuestController.require != Require.All) {
					completeText += " " + overQuestDescribe.turnModeText;
				} else {
					completeText += " (" + currentQuestIndex + ")";
				}
			} else {
				completeText += overQuestDescribe.actionText + " " + overQuestController.QuestValue + 
					" " + overQuestDescribe.distanceText;
				if(overQuestController.require != Require.All) {
					completeText += " " + overQuestDescribe.turnModeText;
				} else {
					completeText += " (" + currentQuestIndex + ")";
				}
			}
			
			break;
		case TypeQuest.NoneKill:
			
			NoneKillQuestController noneKillQuestController = questObject.GetComponent<NoneKillQuestController>();
			
			completeText += nonKillQuestDescribe.actionText + " " + noneKillQuestController.QuestValue + nonKillQuestDescribe.bodyText;
			if(noneKillQuestController.require != Require.All) {
				completeText += " " + nonKillQuestDescribe.turnModeText;
			} else {
				completeText += " (" + currentQuestIndex + ")";
			}
			
			break;
		}

		
		// The text is delivered only through this event and is not stored here.
		if(LoadQuestText != null)
			LoadQuestText(completeText);
	}
	
	#endregion
}
