using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WellaZo;
using Xunit;
using static TestHost;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
	static int Row(Component c) => (int)Math.Round(c.transform.position.z / 3);

	[Fact]
	public void Rows_StayEightAheadTenInTheMapAndNeverHoldThreeTraps()
	{
		using var t = new TestHost(3);
		t.Play();
		Shield();
		Scenes.Set(GM, "objectProb", 1f); // every row a hazard row
		Scenes.Set(GM, "maxTrap", 1000);
		Scenes.Set(GM, "stoneMiles", 1000); // no theme change holding rows back
		int twoTrapRows = 0, lastFull = -10;
		for (int row = 1; row <= 40; row++) {
			t.WalkTo(row);
			t.Do("wait 0.3");
			Assert.Equal(row + 8, Get<int>(GM, "rowIndex"));
			Assert.Equal(10, GM.RowMap.Count);
			Assert.All(GM.RowMap, r => Assert.True(r.Squares.Count(s => s == SquareState.Death) <= 2));
			Assert.Equal(row + 8, Live<SquareGroundController>().Max(Row));
			int traps = Live<GroundController>().Count(g => Row(g) == row + 8);
			Assert.InRange(traps, 0, 2);
			if (traps == 2) {
				twoTrapRows++;
				Assert.NotEqual(lastFull, row - 1); // two full rows in a row could close every path
				lastFull = row;
			}
		}
		Assert.True(twoTrapRows > 0, "the rule was never put to the test");

		Scenes.Set(GM, "objectProb", 0f); // safe rows until more than four in a row force a hazard row
		var safe = new System.Collections.Generic.List<int>();
		for (int row = 41; row <= 52; row++) {
			t.WalkTo(row);
			safe.Add(Get<int>(GM, "continuousSafe"));
		}
		Assert.All(safe.Zip(safe.Skip(1)), p => Assert.True(p.Second == 0 || p.Second == p.First + 1, string.Join(",", safe)));
		Assert.Equal(5, safe.Max());
		NoErrors();
	}

	[Fact]
	public void Themes_WrapToTheFirstMapAndAlternateTheMaterialSets()
	{
		using var t = new TestHost(2); // starts on the last map, Cemetery
		t.Play();
		Shield();
		Assert.Equal((3, MapName.Cemetery), (GM.MapIndex, GM.CurrentMap));
		t.WalkTo(25);
		Assert.Equal((0, MapName.Forest, 48), (GM.MapIndex, GM.CurrentMap, Get<int>(GM, "stoneMiles")));
		t.WalkTo(48);
		Assert.Equal(MapName.Forest, GM.CurrentMap);
		t.WalkTo(49);
		Assert.Equal((MapName.Desert, false), (GM.CurrentMap, GM.IsChangeColor));
		Color desert = GM.MapController[1].ColorGround;
		Assert.Equal(desert, GM.squareGroundMaterial[0].GetColor("_Color")); // the second change recolours the main set
		Assert.Equal(Color.Lerp(desert, Color.black, 0.4f), GM.groundVerMaterial.GetColor("_Color"));
		Assert.Equal(GM.MapController[0].ColorGround, GM.squareGroundMaterialSub[0].GetColor("_Color"));
		Assert.Contains(Live<MeshRenderer>(), r => r.name == "Desert" && r.transform.parent.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial == GM.groundHorMaterial);
		NoErrors();
	}

	[Fact]
	public void SaveLoad_PlayerAndQuestFilesRoundTrip()
	{
		using var t = new TestHost();
		Character samurai = CharacterManager.Instance.characters[1].GetComponent<Character>();
		Assert.Null(SaveLoadManager.LoadPlayer(samurai)); // no file yet
		File.Delete(Path.Combine(t.Dir, "quest.sav"));
		Assert.True(SaveLoadManager.LoadQuest());

		(Player.CurrentXP, Player.Level, Player.BestDistance, Player.BestXP, Player.BestStreak, Tree.SkillPoint) = (7, 3, 40, 12, 5, 2);
		Tree.SkillBrach2[1].isUnlock = Tree.SkillBrach2[1].isSelected = true;
		Tree.SkillBrach3[0].isUnlock = true;
		Character ninja = Tree.transform.parent.GetComponent<Character>();
		SaveLoadManager.SavePlayer(Player, Tree, ninja);
		PlayerData d = SaveLoadManager.LoadPlayer(ninja);
		Assert.Equal((7, 3, 40, 12, 5, 2, 0), (d.currentXP, d.level, d.bestDistance, d.bestXP, d.bestStreak, d.skillPoint, d.bestCoin));
		Assert.Equal(new[] { new[] { 2, 0, 0 }, new[] { 2, 0, 0, 0 }, new[] { 0, 2 }, new[] { 1, 0, 0 }, new[] { 0, 0 } }, new[] { d.Branch0, d.Branch1, d.Branch2, d.Branch3, d.Branch4 });

		// A null branch is written as length -1 and read back as null, an empty one stays empty.
		var stream = new MemoryStream();
		Invoke("WritePlayerData", new BinaryWriter(stream), new PlayerData { Branch0 = null, Branch1 = new int[0], Branch2 = new[] { 4 } });
		stream.Position = 0;
		d = (PlayerData)Invoke("ReadPlayerData", new BinaryReader(stream));
		Assert.Null(d.Branch0);
		Assert.Null(d.Branch4);
		Assert.Equal((0, 4), (d.Branch1.Length, d.Branch2[0]));

		QuestManager q = QuestManager.Instance;
		DateTime start = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
		q.currentQuestName = null;
		(q.currentTypeQuest, q.timeStart, q.IsQuestComplete, q.IsNewQuest, q.IsQuestEnable) = (TypeQuest.Over, start, true, false, true);
		(q.currentQuestIndex, q.CountKillQuest, q.CountNoneKillQuest, q.CountCollectQuest, q.CountOverQuest) = (11, 1, 2, 3, 4);
		SaveLoadManager.SaveQuest();
		(q.currentQuestName, q.timeStart, q.IsQuestComplete, q.currentQuestIndex, q.CountOverQuest) = ("X", DateTime.Now, false, 0, 0);
		Assert.False(SaveLoadManager.LoadQuest());
		Assert.Null(q.currentQuestName);
		Assert.Equal((TypeQuest.Over, start, DateTimeKind.Utc, true, false, true), (q.currentTypeQuest, q.timeStart, q.timeStart.Kind, q.IsQuestComplete, q.IsNewQuest, q.IsQuestEnable));
		Assert.Equal((11, 1, 2, 3, 4), (q.currentQuestIndex, q.CountKillQuest, q.CountNoneKillQuest, q.CountCollectQuest, q.CountOverQuest));
	}

	static object Invoke(string method, params object[] args) =>
		typeof(SaveLoadManager).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

	// The skill tree saves with no PlayerController: the level, XP and best scores saved before must be kept.
	[Fact]
	public void SaveLoad_TheSkillTreeKeepsTheLevelAndRecords()
	{
		using var t = new TestHost();
		t.Play();
		t.Do("tap");
		Player.CurrentXP = 25;
		t.Die();
		Assert.Equal(2, Player.Level);
		t.Do("click upgradeBtn", "wait 0.3", "click skill 0 0", "click backBtn", "wait 0.2");
		Assert.Equal((2, 15, 1, 1), (Player.Level, Player.CurrentXP, Player.BestDistance, ScoreManager.Instance.HighDistance));

		File.Delete(Path.Combine(t.Dir, "NINJA.sav")); // no save: the tree outside Main writes the defaults
		t.Do("click upgradeBtn", "wait 0.3");
		Assert.Equal(new[] { 2, 0, 0 }, SaveLoadManager.LoadPlayer(CharacterManager.Instance.characters[0].GetComponent<Character>()).Branch0);
		NoErrors();
	}

	/// <summary>Makes the named quest the accepted one, with its own mode and start value, then starts a run.</summary>
	static QuestController Quest(TestHost t, string name, Require require, int start)
	{
		QuestController quest = EngineHost.SceneObjects.Where(g => g.name == name).Select(g => g.GetComponent<QuestController>()).First(c => c != null);
		(quest.require, quest.startValue) = (require, start);
		QuestManager q = QuestManager.Instance;
		(q.currentQuestName, q.currentTypeQuest, q.IsQuestEnable, q.IsNewQuest, q.IsQuestComplete) = (name, quest.typeQuest, true, false, false);
		t.Play();
		Shield();
		t.Do("wait 0.2");
		Assert.True(quest.gameObject.activeSelf);
		return quest;
	}

	/// <summary>A 1-HP enemy on the cell ahead, hopped onto.</summary>
	static void Kill(TestHost t)
	{
		Place("RangeEnemy", Player.LocalPos[0], Player.LocalPos[1] + 1);
		t.Do("tap");
	}

	[Fact]
	public void Quests_EachModeCountsItsOwnEvents()
	{
		using var t = new TestHost();
		QuestController kill = Quest(t, "KillQuest", Require.All, 3); // All: kills add up over runs
		Kill(t);
		t.Die();
		t.Reload();
		kill = Quest(t, "KillQuest", Require.All, 3);
		Assert.Equal(1, kill.CurrentProcess);
		Kill(t);
		Assert.Equal(2, QuestManager.Instance.currentQuestIndex);
		Kill(t);
		Assert.True(QuestManager.Instance.IsQuestComplete);
		Assert.False(kill.gameObject.activeSelf);
		Assert.Equal(0, QuestManager.Instance.currentQuestIndex);

		t.Reload();
		kill = Quest(t, "KillQuest", Require.Streak, 2); // Streak: a kill after more than 5 steps starts again
		Kill(t);
		t.WalkTo(7);
		Kill(t); // six steps since the last kill
		Assert.Equal(0, kill.CurrentProcess);
		t.Do("swipe down");
		Kill(t);
		Assert.Equal(1, kill.CurrentProcess);

		t.Reload();
		QuestController over = Quest(t, "OverQuest", Require.Turn, 4); // Turn, distance: reached in one run
		t.WalkTo(3);
		Assert.False(QuestManager.Instance.IsQuestComplete);
		t.WalkTo(4);
		Assert.True(QuestManager.Instance.IsQuestComplete);
		Assert.Equal(1, QuestManager.Instance.CountOverQuest);

		t.Reload();
		QuestController collect = Quest(t, "CollectQuest", Require.Turn, 2);
		Place("ShieldPower", 1, 1, 0.4f);
		t.Do("tap");
		Assert.Equal(1, collect.CurrentProcess);
		Place("HealthPower", 1, 2, 0.4f);
		t.Do("tap");
		Assert.Equal((true, 1), (QuestManager.Instance.IsQuestComplete, QuestManager.Instance.CountCollectQuest));

		t.Reload();
		QuestController noKill = Quest(t, "NoneKillQuest", Require.Turn, 5); // a kill ends the count
		t.WalkTo(2);
		Kill(t);
		t.WalkTo(6);
		Assert.Equal(2, noKill.CurrentProcess);
		Assert.False(QuestManager.Instance.IsQuestComplete);
		NoErrors();
	}

	[Fact]
	public void Quests_RenewAfterTwelveHours()
	{
		using var t = new TestHost();
		t.Do("click questBtn", "click acceptQuestBtn", "wait 1");
		Assert.Matches("headQuestBoard=\"剩余时间: 11:59:5\\d\"", t.Do("click questBtn", "screen"));
		t.Do("click declineQuestBtn");
		QuestManager q = QuestManager.Instance;
		q.timeStart = DateTime.Now.AddHours(-12.01);
		t.Do("wait 0.2");
		Assert.True(q.IsNewQuest);
		Assert.False(q.IsQuestEnable);
		Assert.True((DateTime.Now - q.timeStart).TotalMinutes < 1);
		Assert.Contains("(newQuestIcon)", Shown);
		t.Reload();
		Assert.True(QuestManager.Instance.IsNewQuest);
		NoErrors();
	}

	// On death QuestManager stores the quest's CurrentProcess, so an All-mode collect quest must start from the stored count.
	[Fact]
	public void Quests_CollectInAllModeKeepsEarlierRuns()
	{
		using var t = new TestHost();
		for (int run = 1; run <= 2; run++) {
			if (run == 2) t.Reload();
			Quest(t, "CollectQuest", Require.All, 5);
			Place("HealthPower", 1, 1, 0.4f);
			t.Do("tap");
			Assert.Equal(run, QuestManager.Instance.currentQuestIndex);
			t.Die();
		}
		Assert.Equal(2, QuestManager.Instance.currentQuestIndex);
	}

	// Only All mode adds the run's distance on death; in Turn mode 15 steps must not finish "30 steps in one run".
	[Fact]
	public void Quests_NoKillInTurnModeNeedsTheWholeDistanceInOneRun()
	{
		using var t = new TestHost();
		Quest(t, "NoneKillQuest", Require.Turn, 30);
		foreach (MapController map in GM.MapController) { map.normalEnemyList.Clear(); map.dangerEnemyList.Clear(); }
		t.WalkTo(15);
		t.Die();
		Assert.False(QuestManager.Instance.IsQuestComplete);
	}

	[Fact]
	public void Score_RecordsAreFlaggedOnlyWhenBeaten()
	{
		using var t = new TestHost();
		ScoreManager score = ScoreManager.Instance;
		t.Play();
		t.WalkTo(2);
		Kill(t);
		t.Die();
		Assert.Equal((3, 1, 2), (score.HighDistance, score.HighStreak, score.HighExp));
		Assert.True(score.IsNewHighDis && score.IsNewHighStr && score.IsNewHighExp);

		t.Do("click restartBtn", "wait 0.3");
		GM.bleedSpeed = 0;
		Assert.False(score.IsNewHighDis || score.IsNewHighStr || score.IsNewHighExp);
		Kill(t);
		Kill(t); // distance 2 < 3, streak 2 > 1, exp 2 + 3 (a bonus XP for the streak) > 2
		for (int i = 0; i < 11; i++) t.Do("swipe right", "swipe left");
		Assert.Equal((0, 2), (score.Streak, score.HighStreak)); // more than 10 steps without a kill end the streak
		t.WalkTo(3); // equals the record
		t.Die();
		Assert.Equal((3, 2, 5), (score.HighDistance, score.HighStreak, score.HighExp));
		Assert.False(score.IsNewHighDis);
		Assert.Contains("bestDistanceText=\"3\" bestStreakText=\"2\" bestXPText=\"5\" (recordStreakImg) (recordXPImg) levelText", Shown);
		NoErrors();
	}

	[Fact]
	public void SkillPurchase_ChecksCoinsThenPointsThenThePreviousSkill()
	{
		using var t = new TestHost();
		t.Do("click upgradeBtn", "wait 0.3");
		t.Do("click skill 1 1"); // no coins and no points: the coins are the warning
		Assert.True(JobTests.Flashes("coinText=\"0\"(red)"));
		Assert.DoesNotContain("skillPointText=\"技能点:0\"(red)", Shown);
		CoinManager.Instance.AddCoins(200);
		t.Do("wait 2", "click skill 1 1");
		Assert.True(JobTests.Flashes("skillPointText=\"技能点:0\"(red)"));
		Tree.SkillPoint = 10;
		string s = t.Do("wait 2", "click skill 1 2", "wait 3", "screen"); // Assassinate, before it, is locked
		Assert.DoesNotContain("choiceBoard", s);
		Assert.DoesNotContain("(red)", s);

		s = t.Do("click skill 1 1", "wait 3", "click noBtn", "wait 3", "screen");
		Assert.DoesNotContain("choiceBoard", s);
		Assert.Contains("coinText=\"200\" skillPointText=\"技能点:10\"", s);
		Assert.Contains("1 Assassinate locked", s);

		s = t.Do("click skill 1 1", "wait 3", "click yesBtn", "wait 3", "click skill 1 0", "wait 0.5", "screen");
		Assert.Contains("coinText=\"150\" skillPointText=\"技能点:8\"", s);
		Assert.Contains("branch 1:  0 BodyDash *selected*  1 Assassinate link:open  2 BulletDance locked (3pt 70c) link:open", s);
		Assert.Equal(new[] { 2, 1, 0, 0 }, SaveLoadManager.LoadPlayer(Tree.transform.parent.GetComponent<Character>()).Branch1);
		NoErrors();
	}

	[Fact]
	public void DailyReward_IsReadyAgainOnceTheTimeHasPassed()
	{
		using var t = new TestHost();
		DailyRewardController daily = DailyRewardController.Instance;
		Assert.True(daily.CanRewardNow());
		Assert.Equal(TimeSpan.Zero, daily.TimeUntilReward);
		daily.ResetNextRewardTime();
		Assert.False(daily.CanRewardNow());
		Assert.InRange(daily.TimeUntilReward, TimeSpan.FromHours(6) - TimeSpan.FromMinutes(1), TimeSpan.FromHours(6));

		PlayerPrefs.SetString("WELLAZO_NEXT_REWARD_TIME", DateTime.UtcNow.AddMinutes(-1).Ticks.ToString());
		PlayerPrefs.Save();
		t.Reload(); // a minute after the next reward time
		daily = DailyRewardController.Instance;
		Assert.True(daily.CanRewardNow());
		Assert.Equal(TimeSpan.Zero, daily.TimeUntilReward);
		Assert.Contains("dailyRewardBtnText=\"领取您的奖励!\"", Shown);
		t.Do("click dailyRewardBtn");
		Assert.InRange(CoinManager.Instance.Coins, 20, 50);
		NoErrors();
	}

	[Fact]
	public void Hazards_PitGraveBladeAndArrow()
	{
		using var t = new TestHost();
		t.Play();
		Place("SandyPit", 1, 1);
		t.Do("tap", "wait 0.7");
		Assert.True(Player.IsPull);
		t.Do("swipe left");
		Assert.Equal(new[] { 1, 1 }, Player.LocalPos); // no moving out of a pit
		Assert.Equal(GameState.Playing, State);
		t.Do("wait 0.5"); // 1.5 s of sinking
		Assert.Equal(GameState.GameOver, State);

		t.Reload();
		t.Play();
		Place("Grave", 1, 1);
		t.Do("tap", "wait 0.3");
		Assert.Contains("PLAYER+Zombie", Shown);
		Assert.Equal(75, Player.CurrentHP, 0);
		Shield();
		foreach (MapController map in GM.MapController) { map.normalEnemyList.Clear(); map.dangerEnemyList.Clear(); }
		int count = GM.CountEnemy;
		GameObject chaser = Place("ChaseEnemy", 0, 5); // counted, unlike the grave's zombie
		t.Do("wait 7"); // both burst: only the counted one frees its place
		Assert.Equal((count, false), (GM.CountEnemy, GM.EnemyList.Contains(chaser)));

		t.Reload();
		t.Play();
		GameObject blade = Place("MovingHazard", 1, 1).transform.GetChild(0).gameObject;
		float up = blade.transform.position.y > 1 ? 0 : 2.5f; // it starts up or down at random
		t.Do("wait " + up, "tap");
		Assert.Equal(75, Player.CurrentHP, 0);
		t.Do("wait 2.5");
		Assert.True(blade.transform.position.y < 0);
		t.Do("swipe left", "swipe right"); // back onto the lowered blade
		Assert.Equal(75, Player.CurrentHP, 0);
		ObjectPool.Instance.PoolObject(blade.transform.parent.gameObject);
		Assert.Same(blade.transform.parent.gameObject, Place("MovingHazard", 2, 6));
		float y = blade.transform.position.y;
		t.Do("wait 2.6");
		Assert.True(Math.Abs(blade.transform.position.y - y) > 1, "the blade moves again after the pool");

		t.Reload();
		t.Play();
		Place("RangeEnemy", 1, 4);
		t.Do("tap", "wait 0.2");
		Transform aim = Live<SelfDestroy>().Single(e => e.name == "AimEffect").transform;
		int lane = (int)Math.Round(aim.position.x / 3) + 1, row = Row(aim);
		Assert.InRange(row, 1, 3);
		while (Player.LocalPos[0] != lane) t.Do(Player.LocalPos[0] < lane ? "swipe right" : "swipe left");
		while (Player.LocalPos[1] != row) t.Do(Player.LocalPos[1] < row ? "tap" : "swipe down");
		t.Do("wait 3.5");
		Assert.Equal(75, Player.CurrentHP, 0); // the arrow lands on the marked tile
		NoErrors();
	}

	[Fact]
	public void Skills_SmashStealHealthHuntAndSummonAct()
	{
		using var t = new TestHost();
		t.SelectSkills((1, 1), (2, 1), (3, 2)); // Assassinate (hunt), RageSmash, Thirst (+5 HP a kill)
		t.Play();
		t.Do("wait 0.3");
		Assert.Contains("(skillRImg=Assassinate)", Shown);
		Place("MeleeEnemy", 1, 1);
		Player.CurrentHP = 50;
		t.Do("tap"); // 2 HP, smashed at once
		Assert.Equal((1, 75f), (Player.LocalPos[1], (float)Math.Round(Player.CurrentHP)));

		EnemyController near = Place("MeleeEnemy", 2, 3).GetComponent<EnemyController>(), far = Place("MeleeEnemy", 0, 8).GetComponent<EnemyController>();
		Player.CurrentMP = 100;
		t.Do("click skillRightBtn", "wait 1");
		Assert.Equal(new[] { 2, 3 }, Player.LocalPos); // leapt onto the enemy in reach
		Assert.True(near.IsDie);
		Assert.False(far.IsDie); // out of reach: more than 3 rows ahead
		Assert.False(Player.IsImmortal);

		t.SelectSkills((1, 3)); // SummonDog
		t.Play();
		Player.CurrentMP = 100;
		t.Host.SettleFrames = 0;
		t.Do("tap", "click skillRightBtn", "click skillRightBtn"); // pressed twice during the hop
		t.Do("wait 0.5");
		Assert.Equal(3, EngineHost.SceneObjects.Count(g => g.GetComponent<SpiritController>() != null)); // one set of spirits for one mana bar
		NoErrors();
	}
}
