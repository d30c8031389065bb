using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WellaZo;

/// <summary>
/// The hopper: reads touches, hops across the 3-lane grid, attacks enemies it hops onto, takes
/// hits, bleeds HP, refills MP, collects coins and power-ups, and on death levels up and saves.
/// </summary>
public class PlayerController : MonoBehaviour {
	#region Events
	public static event Action<TypeEnemy, int, int> KillEnemy;
	public static event Action PlayerDied;
	public static event Action AttackEnemy;
	public static event Action FireObject;
	public static event Action BeAttack;
	public static event Action<PowerUp> CollectItem;
	public static event Action<float, int, float, int> UpdateLife;
	public static event Action<float, int> PlusHP;
	public static event Action<int, int, int, int> UpdateExpBar;
	#endregion

	#region Config
	[Header ("Config")]
	[SerializeField] private int maxHP = 100;
	[SerializeField] private int maxMP = 100;
	[SerializeField] private int hitDamage = 25;
	[SerializeField] private float timeJump = 0.2f;
	[SerializeField] private float heightJump = 1.0f;
	[SerializeField] private float sinkDepth = 1.0f;
	[SerializeField] private float trailWidth = 0.5f;
	#endregion

	#region State
	public int MaxHP { get { return maxHP; } }
	public int MaxMP { get { return maxMP; } }
	public float CurrentHP { get; set; }
	public float CurrentMP { get; set; }

	// Multipliers: HPRegen (HPAura) and BleedIndex (SlowBleed) slow the bleed, ManaRegen speeds MP.
	public float HPRegen { get; set; }
	public float ManaRegen { get; set; }
	public float BleedIndex { get; set; }
	public int HPBonus { get; set; }
	public int MultiCoin { get; set; }
	public int StepReset { get; set; }
	public int ShieldNumber { get; set; }
	public int BonusXP { get; set; }

	// Saved per character; SkillTreeController loads them.
	public int Level { get; set; }
	public int CurrentXP { get; set; }
	public int BestDistance { get; set; }
	public int BestStreak { get; set; }
	public int BestXP { get; set; }

	public bool IsImmortal { get; set; }
	public bool IsPull { get; set; }
	public bool IsJump { get; set; }
	public bool IsBack { get; set; }
	public bool IsPushBack { get; set; }
	public bool IsSmash { get; set; }
	public bool ISReflect { get; set; }

	// Lane 0..2 (x = -3, 0, 3) and row (z = 3 * row).
	public int[] LocalPos { get; private set; }
	public Vector3 OriginalPos { get; private set; }

	// Moves asked for during a hop: lane steps (0 is forward) and back hops.
	public List<int> JumpList { get; private set; }
	public List<int> JumpBackList { get; private set; }

	public Animator Ani { get; private set; }
	public TrailRenderer TrailRender { get; private set; }

	private const int AniIdle = 0;
	private const int AniJump = 1;
	private const int AniDie = 2;

	private Character character;
	private SkillTreeController skillTree;
	private EnemyController attackTarget;
	private Vector2 touchStart;
	private bool isTouchOnUI;
	private float lastHP;
	private int furthestRow;
	private bool isDead;
	#endregion

	#region MonoBehaviour Methods
	void OnEnable () {
		UIManager.ActiveSkillLeft += UIManager_ActiveSkillLeft;
	}

	void OnDisable () {
		UIManager.ActiveSkillLeft -= UIManager_ActiveSkillLeft;
	}

	void Awake () {
		Ani = GetComponent<Animator> ();
		TrailRender = GetComponentInChildren<TrailRenderer> ();

		HPRegen = ManaRegen = BleedIndex = 1f;
		MultiCoin = 1;
		Level = 1;
		CurrentHP = lastHP = MaxHP;
		JumpList = new List<int> ();
		JumpBackList = new List<int> ();

		OriginalPos = transform.position;
		LocalPos = new int[]{ 1, 0 };
		transform.position = CellPosition (1, 0);
	}

	/// <summary>
	/// Puts the current character under the player; its SkillTreeController (first child) then
	/// loads the save into this player and creates the selected skills.
	/// </summary>
	void Start () {
		CharacterManager manager = CharacterManager.Instance;
		if (manager != null && manager.characters.Length > manager.CurrentCharacterIndex) {
			GameObject body = Instantiate (manager.characters [manager.CurrentCharacterIndex], transform);
			character = body.GetComponent<Character> ();
			skillTree = body.transform.GetChild (0).GetComponent<SkillTreeController> ();
		}
	}

	void Update () {
		if (isDead || GameManager.Instance == null || GameManager.Instance.GameState != GameState.Playing) {
			return;
		}

		ReadTouch ();

		// Any HP gained since the last frame (kills, power-ups, skills) is capped and shown.
		if (CurrentHP > lastHP) {
			if (CurrentHP > MaxHP) {
				CurrentHP = MaxHP;
			}
			if (PlusHP != null) {
				PlusHP (CurrentHP, MaxHP);
			}
		}
		CurrentHP -= GameManager.Instance.bleedSpeed * BleedIndex * HPRegen * Time.deltaTime;
		CurrentMP += GameManager.Instance.manaRegen * ManaRegen * Time.deltaTime;
		if (CurrentMP > MaxMP) {
			CurrentMP = MaxMP;
		}
		lastHP = CurrentHP;
		if (UpdateLife != null) {
			UpdateLife (CurrentHP, MaxHP, CurrentMP, MaxMP);
		}

		// Dash and Hunt move LocalPos themselves, so the distance is read here.
		if (LocalPos [1] > furthestRow) {
			furthestRow = LocalPos [1];
			ScoreManager.Instance.UpdateDistance (furthestRow);
		}

		// The trail shows while Dash or Hunt make the player immortal.
		if (TrailRender != null) {
			TrailRender.startWidth = IsImmortal ? trailWidth : 0f;
			TrailRender.endWidth = 0f;
		}

		if (CurrentHP <= 0) {
			CurrentHP = 0;
			Die ();
		}
	}

	void OnTriggerEnter (Collider other) {
		if (isDead) {
			return;
		}
		CoinController coin = other.GetComponent<CoinController> ();
		CollectObjectController item = other.GetComponent<CollectObjectController> ();
		FiredObjectController shot = other.GetComponent<FiredObjectController> ();
		if (coin != null) {
			other.enabled = false;
			CoinManager.Instance.AddCoins (MultiCoin);
			SoundManager.Instance.PlaySound (SoundManager.Instance.pickup);
			coin.GoUp ();
		} else if (item != null) {
			// The power-up applies itself in its own OnTriggerEnter.
			if (CollectItem != null) {
				CollectItem (item.typePower);
			}
		} else if (shot != null) {
			if (shot.TargetTag == "Player") {
				TakeHit ();
			}
		} else if (other.tag == "Enemy") {
			// The enemy being hopped onto is attacked on landing; Dash and Hunt attack what they
			// touch; any other enemy touching the player is an enemy's attack.
			EnemyController enemy = other.GetComponent<EnemyController> ();
			if (enemy != null && IsImmortal && !enemy.IsDie) {
				Attack (enemy);
			} else if (enemy == null || (!enemy.IsDie && enemy != attackTarget)) {
				TakeHit ();
			}
		} else if (other.tag == "Hazard") {
			TakeHit ();
		}
	}
	#endregion

	#region Movement
	/// <summary>
	/// Arc from start to end over timeMove seconds, lifted by bending at the middle.
	/// </summary>
	public static Vector3 CalculateCurvyMovement (Vector3 start, Vector3 end, Vector3 bending, float timeMove, float time, float timeStamp) {
		float progress = Mathf.Clamp01 ((time - timeStamp) / timeMove);
		return Vector3.Lerp (start, end, progress) + bending * Mathf.Sin (progress * Mathf.PI);
	}

	/// <summary>
	/// A touch beginning on the UI is ignored; a move under a tenth of the screen width is a tap.
	/// </summary>
	private void ReadTouch () {
		if (Input.touchCount == 0) {
			return;
		}
		Touch touch = Input.GetTouch (0);
		if (touch.phase == TouchPhase.Began) {
			touchStart = touch.position;
			isTouchOnUI = UICast.IsGlobalTouch;
		} else if (touch.phase == TouchPhase.Ended && !isTouchOnUI) {
			Vector2 delta = touch.position - touchStart;
			if (delta.magnitude < Screen.width / 10f) {
				RequestMove (0, 1);
			} else if (Mathf.Abs (delta.x) > Mathf.Abs (delta.y)) {
				RequestMove (delta.x > 0 ? 1 : -1, 0);
			} else {
				RequestMove (0, delta.y < 0 ? -1 : 1);
			}
		}
	}

	private void RequestMove (int dx, int dz) {
		if (IsPull || IsImmortal) {
			return;
		}
		if (IsJump || IsBack || IsPushBack) {
			if (dz < 0) {
				JumpBackList.Add (dz);
			} else {
				JumpList.Add (dx);
			}
		} else {
			Move (dx, dz);
		}
	}

	private void Move (int dx, int dz) {
		int lane = LocalPos [0] + dx;
		int row = LocalPos [1] + dz;
		if (lane < 0 || lane > 2 || row < 0) {
			return;
		}
		IsJump = dz >= 0;
		IsBack = dz < 0;
		transform.rotation = Quaternion.Euler (0, 90 * dx, 0);
		StartCoroutine (Hop (lane, row));
	}

	/// <summary>
	/// Hops to the cell; an enemy there is attacked on landing, and one that survives pushes the
	/// player back to the cell it came from.
	/// </summary>
	private IEnumerator Hop (int lane, int row) {
		attackTarget = EnemyAt (lane, row);
		SetAnimation (AniJump);
		yield return MoveTo (CellPosition (lane, row));

		EnemyController enemy = EnemyAt (lane, row);
		bool kill = enemy != null && Attack (enemy);
		if (enemy != null && !kill) {
			IsPushBack = true;
			yield return MoveTo (CellPosition (LocalPos [0], LocalPos [1]));
			IsPushBack = false;
		} else {
			LocalPos [0] = lane;
			LocalPos [1] = row;
		}
		attackTarget = null;
		if (!kill) {
			StepReset++;
			if (StepReset > GameManager.Instance.maxStepReset) {
				BonusXP = 0;
				ScoreManager.Instance.Streak = 0;
			}
		}
		IsJump = IsBack = false;
		SetAnimation (AniIdle);

		// Queued moves wait for the hop; one off the grid is dropped.
		while (!IsJump && !IsBack && JumpList.Count + JumpBackList.Count > 0) {
			if (isDead || IsPull || IsImmortal || GameManager.Instance.GameState != GameState.Playing) {
				JumpList.Clear ();
				JumpBackList.Clear ();
			} else if (JumpList.Count > 0) {
				int dx = JumpList [0];
				JumpList.RemoveAt (0);
				Move (dx, dx == 0 ? 1 : 0);
			} else {
				JumpBackList.RemoveAt (0);
				Move (0, -1);
			}
		}
	}

	private IEnumerator MoveTo (Vector3 end) {
		Vector3 start = transform.position;
		float timeStamp = Time.time;
		while (Time.time < timeStamp + timeJump) {
			transform.position = CalculateCurvyMovement (start, end, Vector3.up * heightJump, timeJump, Time.time, timeStamp);
			yield return null;
		}
		transform.position = end;
	}

	private Vector3 CellPosition (int lane, int row) {
		return new Vector3 (GameManager.SizeSquare * (lane - 1), OriginalPos.y, GameManager.SizeSquare * row);
	}

	private EnemyController EnemyAt (int lane, int row) {
		Vector3 cell = CellPosition (lane, row);
		foreach (GameObject go in GameManager.Instance.EnemyList) {
			EnemyController enemy = go != null && go.activeInHierarchy ? go.GetComponent<EnemyController> () : null;
			if (enemy != null && !enemy.IsDie && Mathf.Abs (go.transform.position.x - cell.x) < 1.5f && Mathf.Abs (go.transform.position.z - cell.z) < 1.5f) {
				return enemy;
			}
		}
		return null;
	}

	private void SetAnimation (int index) {
		if (Ani != null) {
			Ani.SetInteger ("animationIndex", index);
		}
	}
	#endregion

	#region Combat
	/// <summary>
	/// Raises AttackEnemy first (Smash may set IsSmash). Kills at 1 HP or with IsSmash, else takes
	/// one HP. Returns whether the enemy died.
	/// </summary>
	private bool Attack (EnemyController enemy) {
		if (AttackEnemy != null) {
			AttackEnemy ();
		}
		bool kill = enemy.HealthPoint <= 1 || IsSmash;
		IsSmash = false;
		if (!kill) {
			enemy.HealthPoint--;
			return false;
		}

		// The enemy's own coroutine runs the death and returns it to the pool.
		enemy.IsDie = true;
		SoundManager.Instance.PlaySound (SoundManager.Instance.kill);
		GameObject blood = ObjectPool.Instance.GetObjectForType (BreakEffect.BloodEffect.ToString ());
		blood.transform.position = enemy.transform.position + Vector3.up * 0.5f;

		int xp = enemy.XP + BonusXP;
		if (KillEnemy != null) {
			KillEnemy (enemy.typeEnemy, xp, StepReset);
		}
		CurrentXP += xp;
		ScoreManager.Instance.AddExp (xp);
		ScoreManager.Instance.AddStreak (1);
		if (BonusXP < GameManager.Instance.maxBonusXP) {
			BonusXP++;
		}
		CurrentHP += enemy.HPRegen + HPBonus;
		StepReset = 0;
		return true;
	}

	/// <summary>
	/// Raises BeAttack first (Reflect may set ISReflect); immortality or a reflect lets the hit
	/// pass, a shield absorbs it, else HP drops.
	/// </summary>
	private void TakeHit () {
		if (BeAttack != null) {
			BeAttack ();
		}
		if (IsImmortal || ISReflect) {
			ISReflect = false;
		} else if (ShieldNumber > 0) {
			ShieldNumber--;
		} else {
			CurrentHP -= hitDamage;
		}
	}

	/// <summary>
	/// Sandy pit: the player sinks for timeKill seconds of play and dies unless IsPull is cleared
	/// first (Hunt clears it).
	/// </summary>
	public void DoPullDown (float timeKill) {
		StartCoroutine (PullDown (timeKill));
	}

	private IEnumerator PullDown (float timeKill) {
		IsPull = true;
		JumpList.Clear ();
		JumpBackList.Clear ();
		float t = 0;
		while (IsPull && t < timeKill) {
			if (GameManager.Instance.GameState == GameState.Playing) {
				t += Time.deltaTime;
			}
			if (!IsJump && !IsBack) {
				Vector3 pos = transform.position;
				pos.y = OriginalPos.y - sinkDepth * t / timeKill;
				transform.position = pos;
			}
			yield return null;
		}
		if (IsPull) {
			Die ();
		}
	}
	#endregion

	#region Skill and Death
	void UIManager_ActiveSkillLeft () {
		if (FireObject != null && !isDead && GameManager.Instance.GameState == GameState.Playing) {
			FireObject ();
		}
	}

	/// <summary>
	/// Once: raises PlayerDied, keeps the records, turns the XP gathered this run into levels (one
	/// skill point each), shows them on the XP bar and saves the character.
	/// </summary>
	private void Die () {
		if (isDead) {
			return;
		}
		isDead = true;
		SetAnimation (AniDie);
		if (PlayerDied != null) {
			PlayerDied ();
		}

		ScoreManager score = ScoreManager.Instance;
		BestDistance = score.HighDistance;
		BestStreak = score.HighStreak;
		BestXP = score.HighExp;

		// Kills already added this run's exp to CurrentXP; the bar starts from before them.
		int oldLevel = Level;
		int oldXP = Math.Max (0, CurrentXP - score.Exp);
		int experienceUp = GameManager.Instance.experienceUp;
		while (Level < GameManager.Instance.levelMax && CurrentXP >= Level * experienceUp) {
			CurrentXP -= Level * experienceUp;
			Level++;
			if (skillTree != null) {
				skillTree.SkillPoint++;
			}
		}
		CurrentXP = Math.Min (CurrentXP, Level * experienceUp);
		if (UpdateExpBar != null) {
			UpdateExpBar (oldLevel, Level, oldXP, CurrentXP);
		}

		if (skillTree != null && character != null) {
			SaveLoadManager.SavePlayer (this, skillTree, character);
		}
	}
	#endregion
}
