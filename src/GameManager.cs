/*
 * Runs the endless three-column track. It keeps the scene-wide singleton, lays ground rows ahead
 * of the player and fills them with traps, summons, enemies, coins and power-ups drawn from the
 * current MapController's lists. It also raises difficulty as the player reaches new rows. Update
 * watches the player's row (LocalPos[1]) to switch maps once it passes stoneMiles, and to call
 * CreateSquareRow when the queue counter runs out. CountGround, CountEnemy and CountPower are
 * raised here and lowered by spawned objects as they leave or are collected, so the caps in
 * CreateSquareRow depend on both sides. State changes reach listeners through the GameState
 * setter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WellaZo;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
	#region Object Instance
	public static GameManager Instance { get; private set; }
	#endregion

	#region Reference Objects
	[Header ("Reference Objects")]
	public PlayerController playerController;
	public BackGroundScrollerController bgController;
	#endregion

	#region Game State Event

	#region Game State Event Declaration
	public static event Action<GameState, GameState> GameStateChanged;
	public static event Action ChangeGround;
	#endregion

	#region Game State
	[Header ("Current game state")]
	[SerializeField] private GameState _gameState;

	public GameState GameState {
		get {
			return _gameState;
		}

		private set {
			if (value != _gameState) {
				var oldGameState = _gameState;
				_gameState = value;

				if (GameStateChanged != null) {
					// Listeners get the new state first and the previous one second; assigning the
					// current state again raises nothing.
					GameStateChanged (_gameState, oldGameState);
				}
			}
		}
	}
	#endregion

	#endregion

	#region Material
	/// <summary>
	/// Index 0 takes the map color and index 1 a darker shade; the Sub fields are a second set that
	/// is recolored on alternate map changes.
	/// </summary>
	public Material[] squareGroundMaterial;
	public Material[] squareGroundMaterialSub;
	public Material groundHorMaterial;
	public Material groundHorMaterialSub;
	public Material groundVerMaterial;
	public Material groundVerMaterialSub;
	#endregion

	#region Define
	//Map
	public List<MapController> MapController { get; private set; }

	public List<GameObject> MapList;

	public int MapIndex { get; private set; }

	//Time
	public static int GameCount {
		get {
			return _gameCount;
		}

		private set {
			_gameCount = value;
		}
	}

	//Detect
	private static int _gameCount;

	//Square
	public const int SizeSquare = 3;

	//Object Pool
	public const int SpacePool = 4;
	/// <summary>
	/// Distance in world units an object may fall behind the player before it returns to the pool;
	/// with rows SizeSquare (3) deep that is four rows.
	/// </summary>
	public const int DistancePool = 12;

	//Ground Config
	public const float PosYCollectItem = 0.4f;

	//Row Map
	public List<SquareRow> RowMap { get; private set; }

	public MapName CurrentMap { get; private set; }
	#endregion


	#region Realtime Config
	[Header ("Set the target frame rate for this game")]
	[Tooltip ("Use 60 for games requiring smooth quick motion, set -1 to use platform default frame rate")]
	public int targetFrameRate = 30;

	[Header ("Gameplay Config")]
	public int levelMax = 30;

	public int maxStepReset;

	public int maxBonusXP;
	public int experienceUp = 250;

	[Range (0, 1)]
	public float coinFrequency = 0.1f;
	[Range (0, 1)]
	public float powerUpFrequency = 0.1f;

	[SerializeField] public float manaRegen = 5.0f;

	[Header ("Bleed Config")]
	[SerializeField] public float bleedSpeed = 5.0f;
	[SerializeField] private float bleedUpIndex = 0.02f;
	[SerializeField] private float maxBleedSpeed = 10.0f;

	[Header ("CreateObject Config")]
	[SerializeField] [Range (0.1f, 1f)] private float objectProb = 0.3f;
	[SerializeField] [Range (0.001f, 0.1f)] private float objectUpIndex = 0.01f;
	[SerializeField] [Range (0.2f, 1f)] private float maxObjectProb = 0.7f;
	private int continuousEnemy;
	private const int LimitContEnemy = 6;
	private int continuousSafe;
	private const int LimitSafe = 4;
	private bool isContinuousEnemy;
	/// <summary>
	/// Next row to generate. InitializeGround lays rows -3 to 8, and the first CreateSquareRow
	/// records row 8 but places its objects at row 9.
	/// </summary>
	private int rowIndex = 8;
	private int highLocalY;
	private bool isCreateHazard;
	private bool isCreateEnemy;

	[Header ("")]
	[SerializeField] [Range (0.1f, 1f)] private float enemyProb = 0.3f;
	[SerializeField] [Range (0.001f, 0.1f)] private float enemyUpIndex = 0.003f;
	[SerializeField] [Range (0.2f, 1f)] private float maxEnemyProb = 0.7f;

	[Header ("")]
	[SerializeField] [Range (0.1f, 1f)] private float dangerEnemyProb = 0.3f;
	[SerializeField] [Range (0.01f, 0.1f)] private float dangerEnemyUpIndex = 0.005f;
	[SerializeField] [Range (0.2f, 1f)] private float maxDangerEnemyProb = 0.7f;

	/// <summary>
	/// Five probability thresholds between the starting and maximum chances; crossing each one
	/// advances a pointer and widens the trap or enemy limits.
	/// </summary>
	private float[] groundBoard;
	private float[] enemyBoard;
	private int pointerGround;
	private int pointerEnemy;

	private int LocalRange = 8;
	private int minTrap = 2;
	private int maxTrap = 4;
	private int minEnemy = 1;
	private int maxEnemy = 2;

	private bool isContinuousSafe = true;

	private int stoneMiles;

	public const int mapLengthUnit = 8;

	public int CountEnemy { get; set; }

	public int CountGround { get; set; }

	public int CountPower { get; set; }

	public List<GameObject> EnemyList { get; set; }

	/// <summary>
	/// Frames left before rows are generated; it counts down only while the player is within
	/// LocalRange rows of rowIndex.
	/// </summary>
	private int queueSquareNumber;
	private bool isDark;

	/// <summary>
	/// Static so it survives the scene reload in CRRestartGame, letting the new scene's PrepareGame
	/// start play at once.
	/// </summary>
	private static bool isRestart = false;

	public bool IsChangeColor { get; private set; }
	#endregion

	#region MonoBehaviour Methods
	void OnEnable () {
		PlayerController.PlayerDied += PlayerController_PlayerDied;
	}

	void OnDisable () {
		PlayerController.PlayerDied -= PlayerController_PlayerDied;
	}

	void Awake () {
		// A newer manager wins: the earlier instance's object is destroyed, so after a scene
		// reload the new scene's manager takes over.
		if (Instance == null) {
			Instance = this;
		} else {
			DestroyImmediate (Instance.gameObject);
			Instance = this;
		}

		MapIndex = UnityEngine.Random.Range (0, MapList.Count);

		highLocalY = 0;
		RowMap = new List<SquareRow> ();
		// RowMap is a sliding window of ten rows (-3 to 6); CreateSquareRow drops the oldest and
		// appends the newest, so its size stays ten.
		for (int index = -3; index <= 6; index++) {
			var squareRow = new SquareRow ();
			squareRow.rowIndex = index;
			RowMap.Add (squareRow);
		}
		EnemyList = new List<GameObject> ();
		queueSquareNumber = 7;

		playerController = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerController> ();
		if (playerController == null) {
			print ("null player");
		}

		MapController = new List<MapController> ();
		for (int i = 0; i < MapList.Count; i++) {
			MapController.Add (MapList [i].GetComponent<MapController> ());
		}

		if (MapController != null) {
			// Row at which the next map begins, e.g. mapLength 3 gives 3 * 8 = 24.
			stoneMiles = MapController [MapIndex].mapLength * GameManager.mapLengthUnit;
		}

		CurrentMap = MapController [MapIndex].mapName;
	}

	void OnDestroy () {
		if (Instance == this) {
			Instance = null;
		}
	}

	void Start () {
		Application.targetFrameRate = targetFrameRate;

		ScoreManager.Instance.ResetDistance (playerController);
		ScoreManager.Instance.ResetExperience (playerController);
		ScoreManager.Instance.ResetStreak (playerController);

		groundBoard = new float[5];
		enemyBoard = new float[5];

		float deltaProbLength = 1.0f / (groundBoard.Length);

		// With the defaults 0.3 and 0.7, both boards hold 0.38, 0.46, 0.54, 0.62 and 0.70.
		for (int i = 0; i < groundBoard.Length; i++) {
			groundBoard [i] = Mathf.Lerp (objectProb, maxObjectProb, deltaProbLength * (i + 1));
		}

		for (int i = 0; i < enemyBoard.Length; i++) {
			enemyBoard [i] = Mathf.Lerp (enemyProb, maxEnemyProb, deltaProbLength * (i + 1));
		}

		StartCoroutine (InitializeGround ());

		squareGroundMaterial [0].SetColor ("_Color", MapController [MapIndex].ColorGround);
		// The second tile shade and the edge materials take the map color lerped 40% toward black,
		// using PosYCollectItem (0.4) as the factor.
		squareGroundMaterial [1].SetColor ("_Color", Color.Lerp (MapController [MapIndex].ColorGround, Color.black, PosYCollectItem));
		groundHorMaterial.SetColor ("_Color", Color.Lerp (MapController [MapIndex].ColorGround, Color.black, PosYCollectItem));
		groundVerMaterial.SetColor ("_Color", Color.Lerp (MapController [MapIndex].ColorGround, Color.black, PosYCollectItem));

		PrepareGame ();
	}

	void Update () {
		// Once the player passes the end of the current map, move to the next map (wrapping to 0)
		// and push stoneMiles out by that map's length.
		if (playerController.LocalPos [1] > stoneMiles) {
			MapIndex++;
			if (MapIndex >= MapController.Count) {
				MapIndex = 0;
			}
			CurrentMap = MapController [MapIndex].mapName;
			stoneMiles += MapController [MapIndex].mapLength * GameManager.mapLengthUnit;

			// Restarts the row countdown from the gap between the background scroller's far end
			// and the player, so new rows wait out that gap.
			queueSquareNumber = bgController.LocalPos + bgController.Length - playerController.LocalPos [1];

			// Only one of two material sets is recolored per map change, alternating with
			// IsChangeColor, so the other set keeps the previous map's color.
			if (IsChangeColor) {
				squareGroundMaterial [0].SetColor ("_Color", MapController [MapIndex].ColorGround);
				squareGroundMaterial [1].SetColor ("_Color", Color.Lerp (MapController [MapIndex].ColorGround, Color.black, PosYCollectItem));
				groundHorMaterial.SetColor ("_Color", Color.Lerp (MapController [MapIndex].ColorGround, Color.black, PosYCollectItem));
				groundVerMaterial.SetColor ("_Color", Color.Lerp (MapController [MapIndex].ColorGround, Color.black, PosYCollectItem));
			
			} else {
				squareGroundMaterialSub [0].SetColor ("_Color", MapController [MapIndex].ColorGround);
				squareGroundMaterialSub [1].SetColor ("_Color", Color.Lerp (MapController [MapIndex].ColorGround, Color.black, PosYCollectItem));
				groundHorMaterialSub.SetColor ("_Color", Color.Lerp (MapController [MapIndex].ColorGround, Color.black, PosYCollectItem));
				groundVerMaterialSub.SetColor ("_Color", Color.Lerp (MapController [MapIndex].ColorGround, Color.black, PosYCollectItem));
			}

			IsChangeColor = !IsChangeColor;

			if (ChangeGround != null) {
				ChangeGround ();
			}
		}

		// On each frame that the player is within LocalRange (8) rows of the generation front, the
		// queue counts down. Once it reaches zero, a row is made on every such frame until
		// rowIndex is 8 rows ahead again.
		if (rowIndex - playerController.LocalPos [1] < LocalRange) {
			queueSquareNumber--;

			if (queueSquareNumber <= 0) {
				CreateSquareRow ();
			}
		}

		// Difficulty climbs at most once per newly reached row and only while rows are being
		// generated. For example, objectProb rises 0.01 per row, so from 0.3 it reaches the first
		// ground threshold 0.38 after about 8 rows, making minTrap 3 and maxTrap 6.
		if (queueSquareNumber <= 0 && playerController.LocalPos [1] > highLocalY) {
			if (bleedSpeed < maxBleedSpeed) {
				bleedSpeed += bleedUpIndex;
			}

			if (objectProb < maxObjectProb) {
				objectProb += objectUpIndex;
			}

			if (enemyProb < maxEnemyProb) {
				enemyProb += enemyUpIndex;
			}

			// The danger chance grows only on maps that have danger enemies.
			if (dangerEnemyProb < maxDangerEnemyProb && MapController [MapIndex].dangerEnemyList.Count > 0) {
				dangerEnemyProb += dangerEnemyUpIndex;
			}

			if (pointerGround < groundBoard.Length && objectProb >= groundBoard [pointerGround]) {
				minTrap++;
				maxTrap += 2;
				pointerGround++;
			}

			if (pointerEnemy < enemyBoard.Length && enemyProb >= enemyBoard [pointerEnemy]) {
				// Odd pointers (the 2nd and 4th thresholds) also raise minEnemy, so after all
				// five, maxEnemy has gone from 2 to 7 and minEnemy from 1 to 3.
				if (pointerEnemy % 2 != 0) {
					minEnemy++;
				}
				maxEnemy++;
				pointerEnemy++;
			}

			highLocalY = playerController.LocalPos [1];
		}
	}
	#endregion

	#region Game State Method

	#region Handle Events
	void PlayerController_PlayerDied () {
		GameOver ();
	}
	#endregion

	#region Controller
	public void PauseGame (bool pause) {
		if (pause) {
			GameState = GameState.Paused;
		} else {
			GameState = GameState.Playing;
		}
	}

	public void PrepareGame () {
		GameState = GameState.Prepare;
		// After RestartGame, the reloaded scene skips the Prepare state and goes straight to
		// Playing.
		if (isRestart) {
			isRestart = false;
			StartGame ();
		}
	}

	public void StartGame () {
		GameState = GameState.Playing;

		if (SoundManager.Instance.background != null) {
			SoundManager.Instance.PlayMusic (SoundManager.Instance.background, true);
		}
	}

	public void GameOver () {
		if (SoundManager.Instance.background != null) {
			SoundManager.Instance.StopMusic ();
		}
		SoundManager.Instance.PlaySound (SoundManager.Instance.gameOver, true, 1f);

		GameState = GameState.GameOver;
		// Static, so the count of finished games carries across scene reloads.
		GameCount++;
	}

	public void RestartGame (float delay = 0.0f) {
		isRestart = true;
		StartCoroutine (CRRestartGame (delay));
	}

	IEnumerator CRRestartGame (float delay = 0.0f) {
		yield return new WaitForSeconds (delay);
		// Reloads the active scene, which recreates this manager; only static fields such as
		// isRestart and GameCount keep their values.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}
	#endregion

	#region Handle Player
	public void HidePlayer () {
		if (playerController != null) {
			playerController.gameObject.SetActive (false);
		}
	}

	public void ShowPlayer () {
		if (playerController != null) {
			playerController.gameObject.SetActive (true);
		}
	}
	#endregion
	#endregion

	#region Create Object
	/// <summary>
	/// Builds the next row and records it in RowMap. The record takes rowIndex before the
	/// increment, while ground and objects use the incremented value, at x = -3, 0, 3 for columns
	/// 0, 1, 2 and z = rowIndex * 3.
	/// </summary>
	private void CreateSquareRow () {
		var squareRowNew = new SquareRow ();
		squareRowNew.rowIndex = rowIndex;

		float rand = UnityEngine.Random.Range (0, 1.01f);
		bool isCreateAction = false;
		rowIndex++;
		int haveEnemy = 0;

		// More than LimitSafe (4) consecutive safe rows forces the hazard branch.
		if (continuousSafe > LimitSafe) {
			rand = 0;
		}

		// Safe row: all three columns get ground. A coin, a power-up (fewer than two on the track)
		// and an enemy (only below minEnemy and when the previous row made none) may take free
		// columns.
		if (rand > objectProb) {
			isCreateHazard = false;
			isContinuousSafe = true;
			isContinuousEnemy = false;

			float random = UnityEngine.Random.Range (0, 0.99f);
			var posList = new List<int>{ 0, 1, 2 };
			int index = posList [UnityEngine.Random.Range (0, posList.Count)];

			if (random < coinFrequency) {
				CreateCoin (index, ref posList, ref squareRowNew);
			}

			random = UnityEngine.Random.Range (0, 0.99f);
			index = posList [UnityEngine.Random.Range (0, posList.Count)];

			if (random < powerUpFrequency && MapController [MapIndex].powerUpList.Count > 0 && CountPower < 2) {
				CreatePowerUp (index, ref posList, ref squareRowNew);
			}

			index = posList [UnityEngine.Random.Range (0, posList.Count)];
			if (CountEnemy < minEnemy && !isCreateEnemy) {
				CreateEnemyObject (index, ref posList, ref squareRowNew, ref continuousEnemy, ref isCreateAction);
			}

			var list = new List<int>{ 0, 1, 2 };
			CreateSquare (list, rowIndex);

			if (!isCreateAction) {
				isCreateEnemy = false;
			} else {
				isCreateEnemy = true;
			}

		} else {
			// Hazard row: amountJunk (1 to 3) is split into smartJunk traps or summons and
			// amountJunk - smartJunk enemy attempts.
			int amountJunk = UnityEngine.Random.Range (1, 4);
			var posList = new List<int>{ 0, 1, 2 };

			var scanList = posList;

			isContinuousSafe = true;
			int minJunk = 0;
			// smartJunk is drawn from [minJunk, maxJunk). For example, amountJunk 3 gives 0 to 3,
			// or 1 to 2 when traps are below minTrap and enemies below minEnemy. An empty range
			// yields 0, and 3 is cut to 2, so at most two columns lose ground.
			int maxJunk = amountJunk + 1;
			if (CountGround < minTrap && !isCreateHazard) {
				minJunk = 1;
			}

			if (CountEnemy < minEnemy) {
				maxJunk--;
			}
			int smartJunk = UnityEngine.Random.Range (minJunk, maxJunk);
			if (minJunk >= maxJunk) {
				smartJunk = 0;
			}

			if (smartJunk == 3) {
				smartJunk--;
			}

			isContinuousEnemy = false;
			int amountEnemy = amountJunk - smartJunk;

			// scanList still refers to the first list, while random is a new one. Traps remove
			// their column from both, summons only from random; scanList decides where ground is
			// laid and random where later items may go.
			posList = new List<int>{ 0, 1, 2 };
			var random = posList;

			for (int i = 0; i < smartJunk; i++) {
				// isCreateHazard is set as soon as a placement is attempted, even if a cap then
				// stops the loop.
				isCreateHazard = true;
				if (CountGround >= maxTrap) {
					break;
				}

				int index = random [UnityEngine.Random.Range (0, random.Count)];

				int choice = 0;
				// Without summons every placement is a trap; with them, each placement is a coin
				// flip between trap and summon.
				if (MapController [MapIndex].summonList.Count > 0) {
					choice = UnityEngine.Random.Range (0, 2);
				}

				if (choice < 1) {
					haveEnemy++;
					int havePath = 0;

					// On the second trap, placing stops if the previous row (the last RowMap
					// entry) already has two Death squares.
					if (haveEnemy == 2) {
						for (int ct = 0; ct < 3; ct++) {
							if (Instance.RowMap [RowMap.Count - 1].Squares [ct] == SquareState.Death) {
								havePath++;
							}
						}
					}

					if (havePath == 2) {
						break;
					} else {
						GameObject go = ObjectPool.Instance.GetObjectForType (MapController [MapIndex].trapList [UnityEngine.Random.Range (0, MapController [MapIndex].trapList.Count)].ToString ());
						go.transform.position = new Vector3 (-SizeSquare + index * SizeSquare, 0, rowIndex * SizeSquare);
						// A trap column gets no ground tile; a summon column below keeps its
						// ground and is marked Weaken.
						squareRowNew.Squares [index] = SquareState.Death;
						random.Remove (index);
						scanList.Remove (index);
						CountGround++;
						isContinuousSafe = false;
					}

				} else {
					GameObject go = ObjectPool.Instance.GetObjectForType (MapController [MapIndex].summonList [UnityEngine.Random.Range (0, MapController [MapIndex].summonList.Count)].ToString ());
					go.transform.position = new Vector3 (-SizeSquare + index * SizeSquare, 0, rowIndex * SizeSquare);
					squareRowNew.Squares [index] = SquareState.Weaken;
					CountGround++;
					continuousEnemy++;
					random.Remove (index);
					isContinuousSafe = false;
				}
			}

			CreateSquare (scanList, rowIndex);

			int countEnemy = 0;
			for (int i = 0; i < amountEnemy; i++) {
				// Enemy attempts stop after more than LimitContEnemy (6) consecutive enemies, when
				// CountEnemy exceeds maxEnemy, or at two enemies in this row while maxEnemy is
				// below 5.
				if (continuousEnemy > LimitContEnemy || CountEnemy > maxEnemy || (countEnemy == 2 && maxEnemy < 5)) {
					break;
				}

				float random1 = UnityEngine.Random.Range (0, 1.01f);
				// Below minEnemy and with no enemy in the previous row, an enemy is forced.
				if (CountEnemy < minEnemy && !isCreateEnemy) {
					random1 = 0;
				}

				if (random1 < enemyProb) {
					int index = random [UnityEngine.Random.Range (0, random.Count)];
					CreateEnemyObject (index, ref random, ref squareRowNew, ref countEnemy, ref isCreateAction);
				}
			}

			if (!isCreateAction) {
				isCreateEnemy = false;
			} else {
				isCreateEnemy = true;
			}

			if (random.Count > 0) {
				int index3 = random [UnityEngine.Random.Range (0, random.Count)];

				float rand2 = UnityEngine.Random.Range (0, 0.99f);
				if (rand2 < coinFrequency) {
					CreateCoin (index3, ref random, ref squareRowNew);
				}
			}

			if (random.Count > 0 && CountPower < 2) {
				int index4 = random [UnityEngine.Random.Range (0, random.Count)];

				float rand3 = UnityEngine.Random.Range (0, 0.99f);
				if (rand3 < powerUpFrequency) {
					CreatePowerUp (index4, ref random, ref squareRowNew);
				}
			}
		}

		// continuousSafe counts consecutive rows where no trap or summon was placed;
		// continuousEnemy resets on any row that did not call CreateEnemyObject.
		if (isContinuousSafe) {
			continuousSafe++;
		} else {
			continuousSafe = 0;
		}
		if (isContinuousEnemy) {
			continuousEnemy++;
		} else {
			continuousEnemy = 0;
		}

		RowMap.RemoveAt (0);
		RowMap.Add (squareRowNew);
	}

	private IEnumerator InitializeGround () {
		// Waits until the end of the frame, then lays full ground for rows -3 to 8.
		yield return new WaitForEndOfFrame ();
		for (int index = -3; index < 9; index++) {
			var list = new List<int>{ 0, 1, 2 };
			CreateSquare (list, index);
		}
	}

	private void CreateSquare (List<int> posList, int rowIndex) {
		for (int i = 0; i < posList.Count; i++) {
			int index;
			// Checkerboard: column parity picks material index 0 or 1, and isDark flips after
			// every row, so neighbors differ in both directions.
			if (isDark) {
				if (posList [i] % 2 == 0) {
					index = 0;
				} else {
					index = 1;
				}
			} else {
				if (posList [i] % 2 == 0) {
					index = 1;
				} else {
					index = 0;
				}
			}
			int position = posList [i];
			GameObject go = ObjectPool.Instance.GetObjectForType ("SquareGround");
			SquareGroundController sg = go.GetComponent<SquareGroundController> ();
			go.transform.position = new Vector3 (SizeSquare * (position - 1), -0.1f, rowIndex * SizeSquare);
			go.transform.rotation = Quaternion.Euler (90, 0, 0);
			sg.Index = index;
		}
		isDark = !isDark;
	}

	private void CreateCoin (int posX, ref List<int> posList, ref SquareRow squareRow) {
		GameObject go = ObjectPool.Instance.GetObjectForType ("Coin");
		go.transform.position = new Vector3 (-SizeSquare + posX * SizeSquare, PosYCollectItem, rowIndex * SizeSquare);
		squareRow.Squares [posX] = SquareState.Collected;
		// Removing the column makes later items in the same row skip it.
		posList.Remove (posX);
	}

	private void CreatePowerUp (int posX, ref List<int> posList, ref SquareRow squareRow) {
		PowerUp power = MapController [MapIndex].powerUpList [UnityEngine.Random.Range (0, MapController [MapIndex].powerUpList.Count)];
		// A None entry means no power-up this time; the column stays free and CountPower is
		// unchanged.
		if (power == PowerUp.None) {
			return;
		} else {
			GameObject go = ObjectPool.Instance.GetObjectForType (power.ToString ());
			go.transform.position = new Vector3 (-SizeSquare + posX * SizeSquare, PosYCollectItem, rowIndex * SizeSquare);
			squareRow.Squares [posX] = SquareState.Collected;
			posList.Remove (posX);
			CountPower++;
		}
	}

	private void CreateEnemyObject (int posX, ref List<int> posList, ref SquareRow squareRow, ref int enemyIndex, ref bool isCreate) {
		isContinuousEnemy = true;
		float rand = UnityEngine.Random.Range (0, 1.01f);
		GameObject go = null;

		// Maps without danger enemies force rand to 2, above any dangerEnemyProb (at most 1), so a
		// normal enemy is chosen.
		if (MapController [MapIndex].dangerEnemyList.Count == 0) {
			rand = 2;
		}

		if (rand < dangerEnemyProb) {
			if (MapController [MapIndex].dangerEnemyList.Count > 0) {
				go = ObjectPool.Instance.GetObjectForType (MapController [MapIndex].dangerEnemyList [UnityEngine.Random.Range (0, MapController [MapIndex].dangerEnemyList.Count)].ToString ());
				posList.Remove (posX);
			}
		} else {
			if (MapController [MapIndex].normalEnemyList.Count > 0) {
				go = ObjectPool.Instance.GetObjectForType (MapController [MapIndex].normalEnemyList [UnityEngine.Random.Range (0, MapController [MapIndex].normalEnemyList.Count)].ToString ());
				posList.Remove (posX);
			}
		}
		// Counts and marks the column only when an enemy was actually spawned; empty enemy lists
		// leave the row and counters unchanged.
		if (go != null) {
			go.transform.position = new Vector3 (-SizeSquare + posX * SizeSquare, -0.1f, rowIndex * SizeSquare);
			go.transform.rotation = Quaternion.Euler (0, 180f, 0);
			squareRow.Squares [posX] = SquareState.Alive;
			CountEnemy++;
			enemyIndex++;
			EnemyList.Add (go);
			isCreate = true;
		}
	}
	#endregion
}
