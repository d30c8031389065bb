/*
 * Builds the game's scenes in code. Register maps each scene name to a builder, which EngineHost
 * calls when that scene loads. The builders create the managers, the camera, the pooled prefabs
 * and the canvas. They fill component fields directly, or through Set when a field may be
 * non-public. Blank then fills any still-null art field with an empty asset named after the field.
 * The static clickSound is set only while a scene's buttons are built, so each of those buttons
 * plays it before its own handlers. The Skills table feeds the character skill trees, the skill
 * prefabs and the skill descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WellaZo;

/// <summary>
/// What the Unity scenes Main and SkillUpgrade and their prefabs hold, with their inspector values:
/// the builders create the objects, fill the inspector fields and wire the buttons. Art is blank.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Keys come from SceneName.ToString, the same form GameHost passes to LoadScene.
		EngineHost.RegisterScene(SceneName.Main.ToString(), BuildMain);
		EngineHost.RegisterScene(SceneName.SkillUpgrade.ToString(), BuildSkillUpgrade);
	}

	#region Helpers
	/// <summary>Sets a field (public, private or [SerializeField]) as the inspector would.</summary>
	public static void Set(object target, string name, object value)
	{
		// GetField with DeclaredOnly sees only fields declared on that exact type. Walking
		// BaseType therefore reaches private fields declared in base classes. The first class in
		// the chain that declares the name wins.
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = target.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, all);
			if (f != null) { f.SetValue(target, value); return; }
		}
		// A field name that no class in the chain declares fails loudly here, at build time.
		throw new MissingMemberException(target.GetType().Name, name);
	}

	/// <summary>Fills every empty Sprite, Material, Texture2D and AudioClip field with a blank asset.</summary>
	static T Blank<T>(T target)
	{
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// The walk stops at MonoBehaviour, so engine base-class fields are never touched. Only
		// null fields are replaced, so any value assigned before Blank is kept.
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(all))
				if (f.GetValue(target) == null && Art(f.FieldType, f.Name) is object a) f.SetValue(target, a);
		return target;
	}

	/// <summary>
	/// Each asset is named after the field it fills, so screen output shows field names where art
	/// names would be.
	/// </summary>
	static object Art(Type type, string name)
	{
		if (type == typeof(Sprite)) return Spr(name);
		if (type == typeof(Material)) return new Material(name);
		if (type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
		if (type == typeof(AudioClip)) return new AudioClip(name);
		return null;
	}

	static Sprite Spr(string name) => new Sprite(name);

	static GameObject Obj(string name, Transform parent = null, string tag = null)
	{
		var go = new GameObject(name);
		// SetParent with false keeps the child's local position, rotation and scale as they were.
		if (parent != null) go.transform.SetParent(parent, false);
		if (tag != null) go.tag = tag;
		return go;
	}

	static GameObject Prefab(string name, string tag = null)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		// The tag is applied after EngineHost.CreatePrefab returns the object.
		if (tag != null) go.tag = tag;
		return go;
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Img(string name, Transform parent) => Obj(name, parent).AddComponent<Image>();

	/// <summary>Action added in front of every button's handler (the game's click sound).</summary>
	static UnityAction clickSound;

	/// <summary>
	/// Listeners run in the order added: the click sound first, then each handler in argument
	/// order. For example, yesBtn runs UpgradeSkill and then CloseChoiceBoard.
	/// </summary>
	static GameObject Btn(string name, Transform parent, params UnityAction[] handlers)
	{
		GameObject go = Obj(name, parent);
		// The Image is added before the Button. GameHost's Describe checks for a Button first, so
		// these objects print as [name] rather than as images.
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		if (clickSound != null) b.onClick.AddListener(clickSound);
		foreach (UnityAction h in handlers) b.onClick.AddListener(h);
		return go;
	}

	/// <summary>
	/// ToArray runs the lazy prefab sequence once, so every prefab is built before the pool
	/// receives the array.
	/// </summary>
	static void Pool(IEnumerable<GameObject> prefabs) =>
		Obj("ObjectPool").AddComponent<ObjectPool>().objectPrefabs = prefabs.ToArray();

	static MeshRenderer Renderer(GameObject go, Material material)
	{
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = material;
		return r;
	}

	static T Box<T>(GameObject go, float size = 1f) where T : Collider
	{
		T c = go.AddComponent<T>();
		// Every box made here is a trigger. size sets an equal edge on all three axes, for example
		// 1.5 for enemies.
		c.isTrigger = true;
		c.size = Vector3.one * size;
		return c;
	}
	#endregion

	#region Both scenes
	/// <summary>Managers that each scene holds; the ones kept across loads drop their later copies.</summary>
	static GameObject[] Managers()
	{
		// Both builders call this. Only the character array is returned, and only Main uses it,
		// for its selection panel.
		Obj("ScoreManager").AddComponent<ScoreManager>();
		Obj("CoinManager").AddComponent<CoinManager>();
		Blank(Obj("SoundManager").AddComponent<SoundManager>());
		// Three characters at prices 0, 100 and 300; Character marks the price-0 one as free.
		GameObject[] characters = Obj("CharacterManager").AddComponent<CharacterManager>().characters = new[] {
			Character(0, "NINJA", 0, "ninjaIcon"), Character(1, "SAMURAI", 100, "samuraiIcon"), Character(2, "MONK", 300, "monkIcon") };
		Obj("DailyRewardController").AddComponent<DailyRewardController>();
		Obj("PremiumFeaturesManager").AddComponent<PremiumFeaturesManager>().enablePremiumFeatures = true;
		Obj("AdDisplayer").AddComponent<AdDisplayer>();
		Obj("InAppPurchaser").AddComponent<InAppPurchaser>();
		Obj("ScreenshotSharer").AddComponent<ScreenshotSharer>();
		return characters;
	}

	static void MainCamera(bool screenInfo)
	{
		// The MainCamera tag lets Camera.main find this camera; GameHost reads the
		// CameraController's blur flag through Camera.main.
		GameObject cam = Obj("Main Camera", null, "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraController>();
		// BoardScreenInfo is added only for Main, which passes true.
		if (screenInfo) cam.AddComponent<BoardScreenInfo>();
		cam.transform.position = new Vector3(0, 14, -10);
	}

	/// <summary>A character prefab: the tagged body with its Character, and a first child with the skill tree.</summary>
	static GameObject Character(int index, string name, int price, string icon)
	{
		GameObject body = Prefab(name, "Body");
		Character c = body.AddComponent<Character>();
		// The sequence number equals the character's index in the manager's array.
		c.characterSequenceNumber = index;
		c.characterName = name;
		c.price = price;
		c.isFree = price == 0;
		body.AddComponent<Animator>();
		body.AddComponent<RotateCharacter>();
		// The SkillTree is created immediately after the body, as the body's first child.
		SkillTreeController tree = Obj("SkillTree", body.transform).AddComponent<SkillTreeController>();
		tree.playerIcon = Spr(icon);
		// Branch 0: launch skills, 1: ultimates, 2-4: passives. Each later skill needs the one before it.
		SkillName[][] branches = index == 1
			? new[] { new[] { SkillName.ThunderStick, SkillName.Strafe, SkillName.BlazeRocket }, new[] { SkillName.SummonDog, SkillName.MadSlay, SkillName.ZenithPunch },
				new[] { SkillName.RageSmash, SkillName.MidasGreed }, new[] { SkillName.ArcaneMana, SkillName.ArcaneBlood, SkillName.BloodClaw }, new[] { SkillName.Reflect, SkillName.LightShield } }
			: new[] { new[] { SkillName.WhizzBang, SkillName.DarkShuriken, SkillName.BlazeRocket }, new[] { SkillName.BodyDash, SkillName.Assassinate, SkillName.BulletDance, SkillName.SummonDog },
				new[] { SkillName.MidasGreed, SkillName.RageSmash }, new[] { SkillName.ArcaneBlood, SkillName.ArcaneMana, SkillName.Thirst }, new[] { SkillName.LightShield, SkillName.Reflect } };
		// Each branch array is stored in a field named by appending the branch number. Every skill
		// after the first in a branch has preSkill set. Costs grow with position i and branch b:
		// skillPoint = 1 + i and Coin = 20(i + 1) + 10b. For example, branch 2, position 1 costs 2
		// points and 60 coins.
		for (int b = 0; b < 5; b++)
			Set(tree, "SkillBrach" + b, branches[b].Select((s, i) => new SkillData {
				skill = s, skillSprite = Spr(s.ToString()), skillValue = Skills[s].value, preSkill = i > 0,
				skillPoint = 1 + i, Coin = 20 * (i + 1) + 10 * b }).ToArray());
		return body;
	}

	/// <summary>Each skill prefab: its controller, its type and its value.</summary>
	static readonly Dictionary<SkillName, (Type type, SkillType kind, int value)> Skills = new Dictionary<SkillName, (Type, SkillType, int)> {
		{ SkillName.WhizzBang, (typeof(LaunchObjectSkillController), SkillType.Launch, 1) },
		{ SkillName.DarkShuriken, (typeof(LaunchObjectSkillController), SkillType.Launch, 2) },
		{ SkillName.ThunderStick, (typeof(LaunchObjectSkillController), SkillType.Launch, 2) },
		{ SkillName.Strafe, (typeof(LaunchObjectSkillController), SkillType.Launch, 3) },
		{ SkillName.SonicWave, (typeof(LaunchObjectSkillController), SkillType.Launch, 3) },
		{ SkillName.FireOffering, (typeof(LaunchObjectSkillController), SkillType.Launch, 2) },
		{ SkillName.Tempest, (typeof(LaunchObjectSkillController), SkillType.Launch, 3) },
		{ SkillName.BlazeRocket, (typeof(LaunchObjectSkillController), SkillType.Launch, 3) },
		{ SkillName.BodyDash, (typeof(DashController), SkillType.Ultimate, 4) },
		{ SkillName.ZenithPunch, (typeof(DashController), SkillType.Ultimate, 6) },
		{ SkillName.Assassinate, (typeof(HuntSkillController), SkillType.Ultimate, 4) },
		{ SkillName.MadSlay, (typeof(HuntSkillController), SkillType.Ultimate, 4) },
		{ SkillName.BloodClaw, (typeof(StealHealthController), SkillType.Passive, 10) },
		{ SkillName.SummonDog, (typeof(SummonSpiritController), SkillType.Ultimate, 3) },
		{ SkillName.BulletDance, (typeof(AimSkillController), SkillType.Ultimate, 3) },
		{ SkillName.DeathScythe, (typeof(AimSkillController), SkillType.Ultimate, 5) },
		{ SkillName.MidasGreed, (typeof(BountyPassiveController), SkillType.Passive, 100) },
		{ SkillName.RageSmash, (typeof(SmashController), SkillType.Passive, 100) },
		{ SkillName.ArcaneBlood, (typeof(HPAuraController), SkillType.Passive, 30) },
		{ SkillName.ArcaneMana, (typeof(ManaAuraController), SkillType.Passive, 25) },
		{ SkillName.Thirst, (typeof(StealHealthController), SkillType.Passive, 5) },
		{ SkillName.LightShield, (typeof(ShieldBuffController), SkillType.Passive, 1) },
		{ SkillName.Reflect, (typeof(ReflectSkillController), SkillType.Passive, 20) },
	};

	/// <summary>
	/// The prefab is named after the skill, and its controller type comes from the Skills table.
	/// The table's value goes into SkillData in Character, not here.
	/// </summary>
	static GameObject SkillPrefab(SkillName name)
	{
		GameObject go = Prefab(name.ToString());
		var (type, kind, _) = Skills[name];
		var skill = (SkillController)go.AddComponent(type);
		skill.skillType = kind;
		skill.skillName = name;
		if (skill is LaunchObjectSkillController launch) {
			launch.firedObject = FiredObject.Shuriken;
			Set(launch, "rotateSpeedObject", 360);
			Set(launch, "posObject", new Vector3(0, 1, 0));
			// BlazeRocket and Strafe fly straight, DarkShuriken and Tempest go back, and every
			// other launch skill goes forward.
			Set(launch, "launchMode", name == SkillName.BlazeRocket || name == SkillName.Strafe ? LaunchMode.Straight
				: name == SkillName.DarkShuriken || name == SkillName.Tempest ? LaunchMode.Back : LaunchMode.Forward);
		}
		// The field holding the projectile is named differently on these controller classes
		// (fireObject versus firedObject), so each case sets its own name.
		if (skill is AimSkillController) Set(skill, "fireObject", FiredObject.Shuriken);
		if (skill is ReflectSkillController) Set(skill, "firedObject", FiredObject.Shuriken);
		if (skill is SummonSpiritController) Set(skill, "spiritUnit", Spirit.SpiritDog);
		return go;
	}
	#endregion

	#region Main
	static void BuildMain()
	{
		// Managers come first, so their objects exist before the player, pool and canvas are
		// built.
		GameObject[] characters = Managers();
		MainCamera(true);
		// The player is tagged Player and placed half a unit up at the origin, with a trigger box.
		GameObject player = Obj("Player", null, "Player");
		player.transform.position = new Vector3(0, 0.5f, 0);
		Box<BoxCollider>(player);
		player.AddComponent<Animator>();
		Obj("Trail", player.transform).AddComponent<TrailRenderer>();
		player.AddComponent<PlayerController>();

		// The pool and background are built before GameManager, which receives the background and
		// the ground materials below.
		Pool(MainPrefabs());
		Material hor = new Material("groundHor"), ver = new Material("groundVer");
		BackGroundScrollerController bg = Background(hor, ver);
		// The canvas comes before GameManager: UIManager.Start shows the start screen, then a
		// restart's GameManager.Start goes straight to the game screen.
		MainUI(characters);

		// The GameManager object exists first so the maps can be created as its children before
		// the component is added.
		GameObject gmObject = Obj("GameManager");
		var maps = new List<GameObject> {
			Map(gmObject, MapName.Forest, new Color(0.35f, 0.6f, 0.3f), new[] { NormalEnemyName.MeleeEnemy }, new DangerEnemyName[0],
				new[] { GroundName.SpikeTrap }, new summonName[0], new[] { PowerUp.HealthPower, PowerUp.ManaPower, PowerUp.CoinPower }),
			Map(gmObject, MapName.Desert, new Color(0.85f, 0.75f, 0.45f), new[] { NormalEnemyName.MeleeEnemy, NormalEnemyName.RangeEnemy }, new[] { DangerEnemyName.ChaseEnemy },
				new[] { GroundName.SandyPit, GroundName.SpikeTrap }, new summonName[0], new[] { PowerUp.HealthPower, PowerUp.ShieldPower, PowerUp.CoinPower }),
			Map(gmObject, MapName.Wood, new Color(0.5f, 0.35f, 0.2f), new[] { NormalEnemyName.MeleeEnemy, NormalEnemyName.RangeEnemy }, new[] { DangerEnemyName.ChaseEnemy },
				new[] { GroundName.MovingHazard, GroundName.SpikeTrap }, new summonName[0], new[] { PowerUp.ManaPower, PowerUp.SlowBleedPower, PowerUp.ShieldPower }),
			Map(gmObject, MapName.Cemetery, new Color(0.4f, 0.4f, 0.45f), new[] { NormalEnemyName.RangeEnemy, NormalEnemyName.MeleeEnemy }, new[] { DangerEnemyName.ChaseEnemy },
				new[] { GroundName.SpikeTrap, GroundName.SandyPit }, new[] { summonName.Grave },
				new[] { PowerUp.HealthPower, PowerUp.ManaPower, PowerUp.CoinPower, PowerUp.ShieldPower, PowerUp.SlowBleedPower }),
		};
		GameManager gm = gmObject.AddComponent<GameManager>();
		gm.MapList = maps;
		gm.bgController = bg;
		gm.maxStepReset = 10;
		gm.maxBonusXP = 5;
		gm.experienceUp = 10;
		gm.squareGroundMaterial = new[] { new Material("squareGround0"), new Material("squareGround1") };
		gm.squareGroundMaterialSub = new[] { new Material("squareGroundSub0"), new Material("squareGroundSub1") };
		gm.groundHorMaterial = hor;
		gm.groundVerMaterial = ver;
		// Blank runs after the explicit assignments, so it fills only the art fields still left
		// null.
		Blank(gm);

		QuestManager quests = Obj("QuestManager").AddComponent<QuestManager>();
		// The numbers are each quest's start value and up index. For example, KillQuest starts at
		// 10 and steps by 5. CollectQuest and OverQuest adjust their own fields through the config
		// callback.
		quests.objectPrefabs = new[] {
			Quest<KillQuestController>("KillQuest", Require.All, 10, 5),
			Quest<NoneKillQuestController>("NoneKillQuest", Require.Turn, 30, 10),
			Quest<CollectQuestController>("CollectQuest", Require.All, 5, 5, q => { q.powerUpType = PowerUp.None; q.place = MapName.None; }),
			Quest<OverQuestController>("OverQuest", Require.Turn, 50, 25, q => q.typeOver = TypeOver.Distance),
		};
		// Each describe object holds the text fragments for one quest kind, assigned through tuple
		// deconstruction.
		var over = ScriptableObject.CreateInstance<OverQuestDescribe>();
		(over.actionText, over.xpText, over.distanceText, over.turnModeText) = ("Reach", "XP", "steps", "in one run");
		var kill = ScriptableObject.CreateInstance<KillQuestDescribe>();
		(kill.actionText, kill.streakText, kill.bodyText, kill.turnModeText) = ("Kill", "in a streak", "enemies", "in one run");
		var collect = ScriptableObject.CreateInstance<CollectQuestDescribe>();
		(collect.actionText, collect.itemText, collect.bodyText, collect.turnModeText) = ("Collect", "power-ups", "on any map", "in one run");
		var nonKill = ScriptableObject.CreateInstance<NonKillQuestDescribe>();
		(nonKill.actionText, nonKill.bodyText, nonKill.turnModeText) = ("Run", " steps without killing", "in one run");
		// The describe objects are assigned through Set, which reaches non-public fields as well
		// as public ones.
		Set(quests, "overQuestDescribe", over);
		Set(quests, "killQuestDescribe", kill);
		Set(quests, "collectQuestDescribe", collect);
		Set(quests, "nonKillQuestDescribe", nonKill);
	}

	static GameObject Map(GameObject parent, MapName name, Color ground, NormalEnemyName[] normal, DangerEnemyName[] danger,
		GroundName[] traps, summonName[] summons, PowerUp[] powers)
	{
		// Each map object is a child of the GameManager object and is named after its MapName.
		GameObject go = Obj(name.ToString(), parent.transform);
		MapController map = go.AddComponent<MapController>();
		map.mapName = name;
		map.ColorGround = ground;
		map.normalEnemyList = normal.ToList();
		map.dangerEnemyList = danger.ToList();
		map.trapList = traps.ToList();
		map.summonList = summons.ToList();
		map.powerUpList = powers.ToList();
		return go;
	}

	/// <summary>
	/// config runs last, so it can override the defaults set here, such as KillQuest's typeEnemy of
	/// None.
	/// </summary>
	static GameObject Quest<T>(string name, Require require, int start, int up, Action<T> config = null) where T : QuestController
	{
		GameObject go = Prefab(name);
		T q = go.AddComponent<T>();
		q.require = require;
		q.startValue = start;
		q.upIndex = up;
		if (q is KillQuestController k) k.typeEnemy = TypeEnemy.None;
		config?.Invoke(q);
		return go;
	}

	/// <summary>Three ground segments, 24 units apart: each a container with its four edge meshes, then its tile.</summary>
	static BackGroundScrollerController Background(Material hor, Material ver)
	{
		GameObject go = Obj("BackGroundScroller");
		var grounds = new TheGround[3];
		// The three containers sit at z = -24, 0 and 24, at y -0.5, each with four edge renderers
		// that share the two ground materials.
		for (int i = 0; i < 3; i++) {
			GameObject container = Obj("Ground" + i, go.transform);
			container.transform.position = new Vector3(0, -0.5f, (i - 1) * 24);
			grounds[i] = new TheGround {
				GroundConainer = container,
				meshGroundHor1 = Renderer(Obj("GroundHor1", container.transform), hor),
				meshGroundHor2 = Renderer(Obj("GroundHor2", container.transform), hor),
				meshGroundVer1 = Renderer(Obj("GroundVer1", container.transform), ver),
				meshGroundVer2 = Renderer(Obj("GroundVer2", container.transform), ver),
			};
		}
		BackGroundScrollerController bg = go.AddComponent<BackGroundScrollerController>();
		Set(bg, "theGround", grounds);
		return bg;
	}

	/// <summary>Every prefab the Main scene's code asks the pool for.</summary>
	static IEnumerable<GameObject> MainPrefabs()
	{
		// Everything below is a lazy sequence; Pool's ToArray is what actually builds the prefabs.
		GameObject square = Prefab("SquareGround");
		Renderer(square, new Material("squareGround"));
		square.AddComponent<SquareGroundController>();
		yield return square;

		GameObject coin = Prefab("Coin", "Coin");
		Renderer(coin, new Material("coin"));
		Box<MeshCollider>(coin);
		coin.AddComponent<CoinController>();
		yield return coin;

		GameObject buff = Prefab("BuffPack");
		BuffPackController pack = buff.AddComponent<BuffPackController>();
		pack.icon = Img("Icon", buff.transform);
		pack.indexText = Label("Text", buff.transform, "0");
		yield return buff;

		// Effect prefabs carry only SelfDestroy. Some are named by literal strings and some by
		// enum names, and the pool is asked for them by those names.
		foreach (string effect in new[] { "HealthEffect", "ManaEffect", "ShieldEffect", "CoinEffect", "SlowBleedEffect", "SummonEffect",
			BreakEffect.BloodEffect.ToString(), "AimEffect", SpiritDeathEffect.HellEffect.ToString(), Collapse.GraveCollapse.ToString() }) {
			GameObject fx = Prefab(effect);
			fx.AddComponent<SelfDestroy>();
			yield return fx;
		}

		// Every FiredObject value gets a prefab with a 0.8 trigger box. Only EnemyArrow breaks
		// with the blood effect.
		foreach (FiredObject name in Enum.GetValues(typeof(FiredObject))) {
			GameObject shot = Prefab(name.ToString());
			Box<BoxCollider>(shot, 0.8f);
			shot.AddComponent<FiredObjectController>().breakEffect = name == FiredObject.EnemyArrow ? BreakEffect.BloodEffect : BreakEffect.None;
			yield return shot;
		}

		GameObject dog = Prefab(Spirit.SpiritDog.ToString());
		Box<BoxCollider>(dog);
		SpiritController spirit = dog.AddComponent<SpiritController>();
		Set(spirit, "heightJump", 1f);
		Set(spirit, "deathEffect", SpiritDeathEffect.HellEffect);
		yield return dog;

		// Enemy's last two arguments are health and XP, so the melee enemy has 2 health and gives
		// 1 XP.
		yield return Enemy<EnemyController>(NormalEnemyName.MeleeEnemy.ToString(), TypeEnemy.Melee, 2, 1);
		RangeEnemyController ranged = Enemy<RangeEnemyController>(NormalEnemyName.RangeEnemy.ToString(), TypeEnemy.Ranger, 1, 2).GetComponent<RangeEnemyController>();
		Set(ranged, "fireObject", FiredObject.EnemyArrow);
		Set(ranged, "LocalPosHazard", new Vector3(0, 1, 0));
		yield return ranged.gameObject;
		ChaseEnemyController chase = Enemy<ChaseEnemyController>(DangerEnemyName.ChaseEnemy.ToString(), TypeEnemy.Melee, 1, 2).GetComponent<ChaseEnemyController>();
		Set(chase, "isChase", true);
		Set(chase, "timeLife", 6f);
		yield return chase.gameObject;
		// The grave's monster: a chasing enemy that starts facing the player.
		ChaseEnemyController zombie = Enemy<ChaseEnemyController>(Monster.Zombie.ToString(), TypeEnemy.Melee, 1, 1).GetComponent<ChaseEnemyController>();
		Set(zombie, "isChase", true);
		Set(zombie, "timeLife", 4f);
		Set(zombie, "speedChase", 2f);
		// A 180° turn about y makes the zombie face toward -z.
		zombie.transform.rotation = Quaternion.Euler(0, 180, 0);
		yield return zombie.gameObject;

		GameObject spike = Prefab(GroundName.SpikeTrap.ToString(), "Hazard");
		Box<BoxCollider>(spike, 2f);
		Set(spike.AddComponent<GroundController>(), "body", Obj("Spikes", spike.transform));
		yield return spike;
		GameObject pit = Prefab(GroundName.SandyPit.ToString(), "Poision");
		Box<BoxCollider>(pit, 2f);
		pit.AddComponent<SandyPitController>();
		yield return pit;
		// The blade hurts only when raised: its box is below the floor while it is down.
		GameObject moving = Prefab(GroundName.MovingHazard.ToString());
		GameObject blade = Obj("Blade", moving.transform, "Hazard");
		// With size 2 and a centre 1.2 down, the box spans y -2.2 to -0.2 relative to the blade.
		Box<BoxCollider>(blade, 2f).center = new Vector3(0, -1.2f, 0);
		Set(moving.AddComponent<MoveVerGroundController>(), "HazardObject", blade);
		yield return moving;
		GameObject grave = Prefab(summonName.Grave.ToString(), "Summon");
		Box<BoxCollider>(grave, 2f);
		GraveObjectController graveController = grave.AddComponent<GraveObjectController>();
		Set(graveController, "body", Obj("Tomb", grave.transform));
		Set(graveController, "monsterName", Monster.Zombie);
		Set(graveController, "typeCollapse", Collapse.GraveCollapse);
		yield return grave;

		yield return Power<HealthPowerController>(PowerUp.HealthPower);
		yield return Power<ManaPowerController>(PowerUp.ManaPower);
		yield return Power<CoinPowerController>(PowerUp.CoinPower);
		yield return Power<ShieldPowerController>(PowerUp.ShieldPower);
		yield return Power<SlowBleedPower>(PowerUp.SlowBleedPower);

		// Each map gets a tile prefab named after the map, with its own material named mapTile.
		foreach (MapName map in new[] { MapName.Forest, MapName.Desert, MapName.Wood, MapName.Cemetery }) {
			GameObject tile = Prefab(map.ToString());
			Renderer(tile, new Material(map + "Tile"));
			yield return tile;
		}
		// One skill prefab is built for each entry in the Skills table.
		foreach (SkillName skill in Skills.Keys)
			yield return SkillPrefab(skill);
	}

	static GameObject Enemy<T>(string name, TypeEnemy type, int hp, int xp) where T : EnemyController
	{
		// Every enemy is tagged Enemy, with a 1.5 trigger box and an Animator.
		GameObject go = Prefab(name, "Enemy");
		Box<BoxCollider>(go, 1.5f);
		go.AddComponent<Animator>();
		T enemy = go.AddComponent<T>();
		enemy.typeEnemy = type;
		enemy.HealthPoint = hp;
		// _xp is assigned through Set, which reaches it whatever its access level.
		Set(enemy, "_xp", xp);
		return go;
	}

	static GameObject Power<T>(PowerUp type) where T : CollectObjectController
	{
		// Each power-up prefab is named after its PowerUp value and gets an icon sprite named
		// after it, plus a Body child.
		GameObject go = Prefab(type.ToString());
		Box<BoxCollider>(go);
		T power = go.AddComponent<T>();
		power.typePower = type;
		Set(power, "powerIcon", Spr(type + "Icon"));
		Set(power, "body", Obj("Body", go.transform));
		return go;
	}

	/// <summary>The canvas: every object, text and image UIManager refers to, and the buttons wired to its handlers.</summary>
	static void MainUI(GameObject[] characters)
	{
		GameObject canvas = Obj("Canvas");
		UIManager ui = canvas.AddComponent<UIManager>();
		// clickSound must be set before the first Btn call here. It is cleared at the end, so
		// buttons built later do not pick up this UIManager's sound.
		clickSound = ui.ButtonClickSound;
		// Each assignment expression returns the created object, so the field is filled and its
		// transform becomes the parent for the children that follow.
		Transform main = (ui.mainCanvas = Obj("mainCanvas", canvas.transform)).transform;

		Transform header = (ui.header = Obj("header", main)).transform;
		ui.coinText = Label("coinText", header);
		Btn("settingsBtn", header, ui.ShowSettingsUI);
		ui.title = Obj("title", main);
		Label("titleText", ui.title.transform, "THREE-LANE RUNNER");
		ui.playBtn = Btn("playBtn", main, ui.StartGame);
		ui.restartBtn = Btn("restartBtn", main, ui.RestartGame);
		ui.goMainHomeBtn = Btn("goMainHomeBtn", main, ui.GoMainHome);
		ui.upgradeBtn = Btn("upgradeBtn", main, ui.LoadSceneUpgrade);
		ui.questBtn = Btn("questBtn", main, ui.ShowQuestBoard);
		ui.newQuestIcon = Img("newQuestIcon", ui.questBtn.transform);
		ui.completeQuestIcon = Img("completeQuestIcon", ui.questBtn.transform);
		ui.dailyRewardBtn = Btn("dailyRewardBtn", main, ui.GrabDailyReward);
		ui.dailyRewardBtn.AddComponent<Animator>();
		ui.dailyRewardBtnText = Label("dailyRewardBtnText", ui.dailyRewardBtn.transform);
		ui.watchRewardedAdBtn = Btn("watchRewardedAdBtn", main, ui.WatchRewardedAd);
		ui.watchRewardedAdBtn.AddComponent<Animator>();

		Transform menu = (ui.menuButtons = Obj("menuButtons", main)).transform;
		Btn("storeBtn", menu, ui.ShowStoreUI);
		Btn("characterBtn", menu, ui.ShowCharacterSelectionScene);
		ui.leaderboardBtn = Btn("leaderboardBtn", menu, ui.ShowLeaderboardUI);
		ui.achievementBtn = Btn("achievementBtn", menu, ui.ShowAchievementsUI);
		ui.iapPurchaseBtn = Btn("iapPurchaseBtn", menu, ui.ShowStoreUI);
		ui.removeAdsBtn = Btn("removeAdsBtn", menu, ui.PurchaseRemoveAds);
		ui.restorePurchaseBtn = Btn("restorePurchaseBtn", menu, ui.RestorePurchase);
		Btn("rateBtn", menu, ui.RateApp);
		Btn("twitterBtn", menu, ui.OpenTwitterPage);
		Btn("facebookBtn", menu, ui.OpenFacebookPage);

		Transform top = (ui.topGroup = Obj("topGroup", main)).transform;
		ui.distanceText = Label("distanceText", top);
		ui.streakText = Label("streakText", top);
		ui.xpText = Label("xpText", top);
		ui.playerIconImg = Img("playerIconImg", top);
		ui.HPImg = Img("HPImg", top);
		ui.MPImg = Img("MPImg", top);
		// These lambdas look up GameManager.Instance at click time, because GameManager is created
		// after the canvas.
		Btn("pauseBtn", top, () => GameManager.Instance.PauseGame(true));
		Btn("resumeBtn", top, () => GameManager.Instance.PauseGame(false));
		Transform bot = (ui.botGroup = Obj("botGroup", main)).transform;
		GameObject left = Btn("skillLeftBtn", bot, ui.DoSkillLeft);
		GameObject right = Btn("skillRightBtn", bot, ui.DoSkillRight);
		// Only the two skill buttons carry UICast.
		left.AddComponent<UICast>();
		right.AddComponent<UICast>();
		ui.skillLImg = Img("skillLImg", left.transform);
		ui.skillRImg = Img("skillRImg", right.transform);
		// BuffPanel is tagged with its own name and sits in the top group.
		Obj("BuffPanel", top, "BuffPanel");

		Transform board = (ui.questBoard = Obj("questBoard", main)).transform;
		ui.headQuestBoard = Label("headQuestBoard", board);
		ui.questText = Label("questText", board);
		ui.acceptQuestBtn = Btn("acceptQuestBtn", board, ui.AcceptQuest);
		ui.declineQuestBtn = Btn("declineQuestBtn", board, ui.HideQuestBoard);

		Transform over = (ui.playerBoard = Obj("playerBoard", main)).transform;
		ui.bestDistanceText = Label("bestDistanceText", over);
		ui.bestStreakText = Label("bestStreakText", over);
		ui.bestXPText = Label("bestXPText", over);
		ui.recordDistanceImg = Img("recordDistanceImg", over);
		ui.recordStreakImg = Img("recordStreakImg", over);
		ui.recordXPImg = Img("recordXPImg", over);
		ui.levelText = Label("levelText", over);
		ui.currentXPText = Label("currentXPText", over);
		ui.expBar = Img("expBar", over);
		Btn("reliveBtn", over, ui.ShowReliveUI);

		Transform settings = (ui.settingsUI = Obj("settingsUI", main)).transform;
		ui.soundOnBtn = Btn("soundOnBtn", settings, ui.ToggleSound);
		ui.soundOffBtn = Btn("soundOffBtn", settings, ui.ToggleSound);
		ui.musicOnBtn = Btn("musicOnBtn", settings, ui.ToggleMusic);
		ui.musicOffBtn = Btn("musicOffBtn", settings, ui.ToggleMusic);
		Btn("closeSettingsBtn", settings, ui.HideSettingsUI);

		Transform store = (ui.storeUI = Obj("storeUI", main)).transform;
		Label("storeText", store, "Remove ads");
		Btn("buyRemoveAdsBtn", store, ui.PurchaseRemoveAds);
		Btn("restoreBtn", store, ui.RestorePurchase);
		Btn("closeStoreBtn", store, ui.HideStoreUI);

		Transform relive = (ui.ReliveUI = Obj("ReliveUI", main)).transform;
		Label("reliveText", relive, "Continue?");
		Btn("closeReliveBtn", relive, () => ui.HideReliveUI());
		Btn("skipReliveBtn", relive, ui.HideReliveWhitoutAd);
		// The relive panel starts inactive.
		ui.ReliveUI.SetActive(false);

		// Passing HideRewardUI makes this panel's close button call UIManager rather than the
		// panel's own Close.
		ui.rewardUI = RewardPanel(main, ui.HideRewardUI);
		ShareUI(ui, main);

		// Character selection is a direct child of the canvas, not of mainCanvas. GameHost still
		// lists it as a panel of its own when it is active and on screen.
		Transform select = (ui.characterSelectionUI = Obj("characterSelectionUI", canvas.transform)).transform;
		for (int i = 0; i < characters.Length; i++) {
			// Copying i gives each lambda its own index. Capturing the loop variable would make
			// every button select index 3.
			int index = i;
			Character c = characters[i].GetComponent<Character>();
			Label("character" + i, select, c.characterName + (c.isFree ? " (free)" : " (" + c.price + " coins)"));
			Btn("selectCharacter" + i, select, () => ui.SelectCharacter(index));
		}
		// Closing reloads Main, so the player is built with the character now selected.
		Btn("closeCharacterBtn", select, () => { ui.CloseCharacterSelectionScene(); ui.GoMainHome(); });
		clickSound = null;
	}

	static GameObject RewardPanel(Transform parent, UnityAction close)
	{
		GameObject panel = Obj("rewardUI", parent);
		RewardUIController reward = panel.AddComponent<RewardUIController>();
		reward.message = Label("rewardText", panel.transform);
		// A null close falls back to the reward panel's own Close, which is what the SkillUpgrade
		// scene uses.
		Btn("closeRewardBtn", panel.transform, close ?? reward.Close);
		// The reward panel starts inactive.
		panel.SetActive(false);
		return panel;
	}

	static void ShareUI(UIManager ui, Transform parent)
	{
		GameObject panel = ui.shareUI = Obj("shareUI", parent);
		ShareUIController share = ui.shareUIController = panel.AddComponent<ShareUIController>();
		// The share container is itself a button with no handler. Its GameObject is also handed to
		// UIManager as container.
		share.container = Btn("container", panel.transform).GetComponent<Button>();
		ui.container = share.container.gameObject;
		share.sharedImage = Obj("sharedImage", ui.container.transform).AddComponent<RawImage>();
		Btn("shareBtn", panel.transform, share.ShareScreenshot);
		Btn("closeShareBtn", panel.transform, ui.HideShareUI);
	}
	#endregion

	#region SkillUpgrade
	static void BuildSkillUpgrade()
	{
		// The managers are rebuilt here as in Main; the returned character array is not needed in
		// this scene.
		Managers();
		MainCamera(false);
		// The skill button prefab is the only prefab in this scene's pool.
		GameObject button = Prefab("SkillButton");
		button.AddComponent<Image>();
		SkillButtonController skillButton = button.AddComponent<SkillButtonController>();
		Set(skillButton, "buttonComponent", button.AddComponent<Button>());
		Set(skillButton, "buttonImg", button.GetComponent<Image>());
		// The root image is the child named "link", which GameHost's skill listing looks up by
		// that name.
		Set(skillButton, "rootImg", Img("link", button.transform));
		skillButton.skillImg = Img("skillImg", button.transform);
		skillButton.highlightImg = Img("highlightImg", button.transform);
		skillButton.skillPointText = Label("skillPointText", button.transform);
		skillButton.coinText = Label("coinText", button.transform);
		Pool(new[] { button });

		SkillUpgradeManager manager = Obj("SkillUpgradeManager").AddComponent<SkillUpgradeManager>();
		// This scene's buttons get SkillUpgradeManager's click sound, and it is cleared again once
		// the canvas is built.
		clickSound = manager.ButtonClickSound;
		GameObject canvas = Obj("Canvas");
		Transform tree = (manager.SkillTreeBoard = Obj("SkillTreeBoard", canvas.transform)).transform;
		manager.coinText = Label("coinText", tree);
		manager.skillPointText = Label("skillPointText", tree);
		manager.contentScollView = Obj("contentScollView", tree);
		Btn("backBtn", tree, manager.ChangeScene);
		manager.watchAdAddCoin = Btn("watchAdAddCoin", tree, manager.WatchRewardAd);
		Transform detail = (manager.detailSkillBoard = Obj("detailSkillBoard", canvas.transform)).transform;
		manager.SkillHeader = Label("SkillHeader", detail);
		manager.detailSkillText = Label("detailSkillText", detail);
		GameObject choice = manager.choiceBoard = Obj("choiceBoard", canvas.transform);
		// Hidden just off the right edge; showing slides it left by its width onto the screen.
		choice.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 200);
		// On a 1080-wide screen the board sits at x = 700, past the half width of 540, so the
		// screen report skips it. Sliding 300 left brings it to 400, where it is listed.
		choice.transform.localPosition = new Vector3(Screen.width / 2f + 160, 0, 0);
		Label("choiceText", choice.transform, "Buy this skill?");
		// Yes upgrades, then closes the board; the yes button starts hidden.
		manager.yesButton = Btn("yesBtn", choice.transform, manager.UpgradeSkill, manager.CloseChoiceBoard);
		manager.yesButton.SetActive(false);
		Btn("noBtn", choice.transform, manager.CloseChoiceBoard);
		manager.rewardUI = RewardPanel(canvas.transform, null);
		clickSound = null;

		// Each entry in the Skills table gets one description, chosen by its controller type.
		Set(manager, "skillDescribe", Skills.Select(s => new SkillDescribe { skillName = s.Key, skillContent = Describe(s.Key, s.Value.type) }).ToArray());
	}

	/// <summary>The description typed on the skill board; '*' stands for the skill's value.</summary>
	static string Describe(SkillName name, Type type)
	{
		// The final fallback covers ReflectSkillController, the one controller type in Skills not
		// tested above.
		if (type == typeof(LaunchObjectSkillController)) return "Throws * shuriken at the enemies ahead.";
		if (type == typeof(DashController)) return "With full mana, dashes * tiles forward, untouchable.";
		if (type == typeof(HuntSkillController)) return "With full mana, leaps onto up to * enemies in reach.";
		if (type == typeof(SummonSpiritController)) return "With full mana, summons spirit dogs that run * tiles.";
		if (type == typeof(AimSkillController)) return "With full mana, fires * aimed shots at the nearest enemies.";
		if (type == typeof(BountyPassiveController)) return "Each attack has a *% chance to give a coin.";
		if (type == typeof(SmashController)) return "Each attack has a *% chance to smash the enemy at once.";
		if (type == typeof(HPAuraController)) return "Health bleeds *% slower.";
		if (type == typeof(ManaAuraController)) return "Mana refills *% faster.";
		if (type == typeof(StealHealthController)) return "Each kill heals * more health.";
		if (type == typeof(ShieldBuffController)) return "Starts each run with * shield.";
		return "Has a *% chance to throw back a hit at an enemy.";
	}
	#endregion
}
