/*
 * Plays the runner game feature by feature through a test host. Each test opens a TestHost and
 * drives it with text commands such as clicks, taps, swipes and waits. It then checks both the
 * text rendering of the screen (Shown) and the live objects, which it reaches through TestHost
 * members such as Place, Live, Player and GM. Reload is used to check that progress survives a
 * restart from saved data. Each test ends with NoErrors. Tests that change static state put it
 * back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using WellaZo;
using Xunit;
using static TestHost;

/// <summary>One test per job the game offers, played through the host's commands.</summary>
public class JobTests
{
	/// <summary>
	/// Reads a material's main color, used to compare the theme colors after the map changes.
	/// </summary>
	static Color ColorOf(Material m) => m.GetColor("_Color");

	/// <summary>Whether the screen shows the text at some point in the next half second.</summary>
	public static bool Flashes(string text) => Enumerable.Range(0, 15).Any(_ => { EngineHost.RunFrame(); return Shown.Contains(text); });

	[Fact]
	public void Job01_StartScreenThenPlayShowsTheGameScreen()
	{
		using var t = new TestHost();
		string s = Shown;
		Assert.Equal(GameState.Prepare, State);
		Assert.Contains("title: titleText=\"THREE-LANE RUNNER\"", s);
		Assert.Contains("buttons: [playBtn] [upgradeBtn] [questBtn]", s);
		Assert.Contains("| music off", s);
		// The in-run top group must not exist before play starts.
		Assert.DoesNotContain("topGroup", s);

		// Do runs its commands in order and returns their output; the trailing "screen" command
		// adds the rendered screen text, which the asserts below read.
		s = t.Do("click playBtn", "screen");
		Assert.Equal(GameState.Playing, State);
		Assert.Contains("| music background", s);
		// The HP bar is a run of # then - marks and a percentage, followed by the MP bar.
		Assert.Matches(@"HP \[#+-*\] \d+%   MP \[", s);
		Assert.Contains("topGroup: distanceText=\"0\" streakText=\"0\" xpText=\"0\"", s);
		Assert.Contains("botGroup: [skillLeftBtn]", s);
		Assert.DoesNotContain("[playBtn]", s);
		Assert.DoesNotContain("title:", s);
		NoErrors();
	}

	/// <summary>
	/// Seed 1 makes the random spawns repeatable, which the checks for a SpikeTrap and a MeleeEnemy
	/// in the scene rely on.
	/// </summary>
	[Fact]
	public void Job02_RowsAreLaidAheadRecycledBehindAndTheThemeChanges()
	{
		using var t = new TestHost(1);
		t.Play();
		Shield();
		Assert.Equal(MapName.Forest, GM.CurrentMap);
		Assert.Equal(36, Live<SquareGroundController>().Count()); // start rows -3..8, three lanes
		Place("MeleeEnemy", 0, 2); // left behind in a side lane
		t.WalkTo(24);
		float z = Player.transform.position.z;
		// Rows are recovered from z by dividing by 3, the row spacing (row 1 sits at z = 3 in
		// Job03).
		var rows = Live<SquareGroundController>().Select(g => (int)Math.Round(g.transform.position.z / 3)).ToList();
		Assert.Equal(32, rows.Max()); // eight rows ahead
		// 12 units is 4 rows, so from row 24 the oldest row still live is 20.
		Assert.True(rows.Min() >= 20, "tiles 12 units behind go back to the pool");
		// Enemies, ground pieces and coins more than 15 units behind the player must all be gone
		// from the live set.
		Assert.DoesNotContain(Live<EnemyController>().Concat<Component>(Live<GroundController>()).Concat(Live<CoinController>()), c => c.transform.position.z < z - 15);
		Assert.Contains(EngineHost.SceneObjects, g => g.name == "SpikeTrap");
		Assert.Contains(EngineHost.SceneObjects, g => g.name == "MeleeEnemy");
		Assert.Equal(0.48f, GM.bleedSpeed, 3); // difficulty: +0.02 for each of the 24 new rows
		Assert.Equal(31, GM.bgController.LocalPos); // the three ground segments moved on three times
		Assert.Equal(MapName.Forest, GM.CurrentMap);

		t.Do("tap"); // row 25 passes the theme boundary (3 x 8 rows)
		Assert.Contains("| map Desert", Shown);
		Color desert = GM.MapController[1].ColorGround;
		Assert.True(GM.IsChangeColor);
		// After the change the sub materials take the desert ground color, and the horizontal
		// ground material a darker shade, 40% of the way to black.
		Assert.Equal(desert, ColorOf(GM.squareGroundMaterialSub[0]));
		Assert.Equal(Color.Lerp(desert, Color.black, 0.4f), ColorOf(GM.groundHorMaterialSub));
		Assert.Contains(Live<MeshRenderer>(), r => r.name == "Desert" && r.transform.parent.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial == GM.groundHorMaterialSub);
		NoErrors();
	}

	[Fact]
	public void Job03_TouchesMoveThePlayerAndHpBleeds()
	{
		using var t = new TestHost();
		t.Do("click playBtn");
		// One tap hops one row ahead; LocalPos is lane then row, and lane 1, row 1 lies at x 0, z
		// 3.
		t.Do("tap");
		Assert.Equal(new[] { 1, 1 }, Player.LocalPos);
		Assert.Equal(new Vector3(0, 0.5f, 3), Player.transform.position);
		// Two swipes left from lane 1 stop at lane 0, at x -3, so the second swipe at the edge
		// does nothing.
		t.Do("swipe left", "swipe left");
		Assert.Equal(new[] { 0, 1 }, Player.LocalPos);
		Assert.Equal(-3, Player.transform.position.x);
		// From lane 0 two swipes right reach lane 2 and a swipe down steps back to row 0, yet
		// Distance stays 1.
		t.Do("swipe right", "swipe right", "swipe down");
		Assert.Equal(new[] { 2, 0 }, Player.LocalPos);
		Assert.Equal(1, ScoreManager.Instance.Distance); // the furthest row reached
		Assert.Contains("distanceText=\"1\"", Shown);

		// While skillLeftBtn is held down a tap leaves the player in place; after release the next
		// tap hops again.
		UICast ui = GameObject.Find("skillLeftBtn").GetComponent<UICast>();
		ui.OnPointerDown(null);
		t.Do("tap");
		Assert.Equal(0, Player.LocalPos[1]);
		ui.OnPointerUp(null);
		t.Do("tap");
		Assert.Equal(1, Player.LocalPos[1]);

		// Over one second HP drops by bleedSpeed and MP rises by manaRegen, compared to one
		// decimal.
		float hp = Player.CurrentHP, mp = Player.CurrentMP, bleed = GM.bleedSpeed;
		t.Do("wait 1");
		Assert.Equal(hp - bleed, Player.CurrentHP, 1);
		Assert.Equal(mp + GM.manaRegen, Player.CurrentMP, 1);
		// With HPRegen and BleedIndex both 0.5 the test expects a quarter of the bleed (0.5 ×
		// 0.5), so the two factors multiply it; ManaRegen 2 doubles the mana gain.
		Player.HPRegen = Player.BleedIndex = 0.5f;
		Player.ManaRegen = 2;
		hp = Player.CurrentHP; mp = Player.CurrentMP;
		t.Do("wait 1");
		Assert.Equal(hp - bleed / 4, Player.CurrentHP, 1);
		Assert.Equal(mp + 2 * GM.manaRegen, Player.CurrentMP, 1);
		// The HP bar draws one # per 10 HP, and the HPImg bar scales its x by HP / 100.
		Assert.Contains($"HP [{new string('#', (int)Player.CurrentHP / 10)}", Shown);
		Assert.Equal(Player.CurrentHP / 100, GameObject.Find("HPImg").transform.localScale.x, 2);
		NoErrors();
	}

	[Fact]
	public void Job04_HoppingIntoEnemiesAndTraps()
	{
		using var t = new TestHost();
		t.Play();
		EnemyController enemy = Place("MeleeEnemy", 1, 1).GetComponent<EnemyController>(); // 2 HP
		t.Do("tap", "wait 0.2");
		Assert.Equal(1, enemy.HealthPoint);
		Assert.Equal(0, Player.LocalPos[1]); // pushed back
		// HP is set to 50 so the heal from the kill shows as an exact rise to 70.
		Player.CurrentHP = 50;
		t.Do("tap");
		Assert.True(enemy.IsDie);
		Assert.Equal(1, Player.LocalPos[1]);
		Assert.Equal(70, Player.CurrentHP, 1); // + the enemy's 20
		Assert.Equal((1, 1, 1), (ScoreManager.Instance.Exp, ScoreManager.Instance.Streak, Player.CurrentXP));
		// After 0.6 seconds the dead enemy is back in the pool, and placing a MeleeEnemy again
		// reuses that very object with full HP.
		t.Do("wait 0.6");
		Assert.False(enemy.gameObject.activeSelf); // back in the pool
		Assert.DoesNotContain(enemy.gameObject, GM.EnemyList);
		Assert.Same(enemy.gameObject, Place("MeleeEnemy", 0, 9));
		Assert.Equal(2, enemy.HealthPoint); // back from the pool whole

		// A spike takes HP from 70 to 45 here; with one shield the next spike only uses up the
		// shield, and at 20 HP a third spike ends the run.
		Place("SpikeTrap", 1, 2);
		t.Do("tap");
		Assert.Equal(45, Player.CurrentHP, 1);
		Player.ShieldNumber = 1;
		Place("SpikeTrap", 1, 3);
		t.Do("tap");
		Assert.Equal((45f, 0), ((float)Math.Round(Player.CurrentHP), Player.ShieldNumber));
		Player.CurrentHP = 20;
		Place("SpikeTrap", 1, 4);
		t.Do("tap");
		Assert.Equal(0, Player.CurrentHP);
		Assert.Equal(GameState.GameOver, State);
		NoErrors();
	}

	[Fact]
	public void Job05_PickUpsAndTheirBadges()
	{
		using var t = new TestHost();
		t.Play();
		// CollectItem is a static event, so the handler is removed in finally; otherwise it would
		// outlive this test and keep filling the list.
		var collected = new System.Collections.Generic.List<PowerUp>();
		Action<PowerUp> onCollect = collected.Add;
		PlayerController.CollectItem += onCollect;
		try {
			// Each pickup sits one row ahead of the player, so each tap collects one.
			Place("Coin", 1, 1, 0.4f);
			t.Do("tap");
			Assert.Equal(1, CoinManager.Instance.Coins);
			Place("CoinPower", 1, 2, 0.4f);
			t.Do("tap");
			Assert.Equal(2, Player.MultiCoin);
			// The coin buff badge counts seconds down from 10; 9 is allowed for a frame that has
			// already ticked.
			Assert.Matches("<CoinBuff (10|9)>", Shown);
			// With MultiCoin 2 this coin counts twice, so 1 + 2 gives 3.
			Place("Coin", 1, 3, 0.4f);
			t.Do("tap");
			Assert.Equal(3, CoinManager.Instance.Coins);
			Assert.Contains("coinText=\"3\"", Shown);

			Player.CurrentHP = 40;
			Player.CurrentMP = 10;
			Place("HealthPower", 1, 4, 0.4f);
			Place("ManaPower", 0, 4, 0.4f);
			// The tap picks up the health pickup in lane 1, then the swipe left picks up the mana
			// pickup beside it in row 4, filling both to 100.
			t.Do("tap", "swipe left");
			Assert.Equal((100.0, 100f), (Math.Round(Player.CurrentHP), Player.CurrentMP));
			Place("ShieldPower", 0, 5, 0.4f);
			Place("SlowBleedPower", 0, 6, 0.4f);
			t.Do("tap", "tap");
			Assert.Equal(1, Player.ShieldNumber);
			Assert.Equal(0.5f, Player.BleedIndex);
			Assert.Contains("<Shield 1>", Shown);
			Assert.Contains("<SlowBleed", Shown);
			Place("SpikeTrap", 0, 7);
			t.Do("tap"); // the shield absorbs the spike, and its badge follows the count
			Assert.Equal((0, 100.0), (Player.ShieldNumber, Math.Round(Player.CurrentHP)));
			Assert.DoesNotContain("<Shield", Shown);
			// The event fires for power-ups only, in pickup order; the plain coins do not appear.
			Assert.Equal(new[] { PowerUp.CoinPower, PowerUp.HealthPower, PowerUp.ManaPower, PowerUp.ShieldPower, PowerUp.SlowBleedPower }, collected);
		}
		finally { PlayerController.CollectItem -= onCollect; }

		// 11 seconds outlast the 10-second buffs, so MultiCoin and BleedIndex go back to 1 and
		// their badges disappear.
		t.Do("wait 11");
		Assert.Equal((1, 1f), (Player.MultiCoin, Player.BleedIndex));
		Assert.DoesNotContain("<CoinBuff", Shown);
		Assert.DoesNotContain("<SlowBleed", Shown);
		NoErrors();
	}

	[Fact]
	public void Job06_SelectedSkillsAreCreatedAndFired()
	{
		using var t = new TestHost();
		t.SelectSkills((2, 0), (3, 0), (4, 0)); // MidasGreed (bounty), ArcaneBlood (HP aura 30), LightShield (1)
		t.Play();
		t.Do("wait 0.3");
		string s = Shown;
		Assert.Contains("(playerIconImg=ninjaIcon)", s);
		Assert.Contains("(skillLImg=WhizzBang) [skillRightBtn] (skillRImg=BodyDash)", s);
		Assert.Contains("<Bounty>", s);
		Assert.Contains("<HPAura>", s);
		Assert.Contains("<Shield 1>", s);
		// ArcaneBlood's aura of 30 shows as HPRegen 0.7, 0.3 below 1; LightShield gives one
		// shield.
		Assert.Equal((0.7f, 1), (Player.HPRegen, Player.ShieldNumber));

		EnemyController target = Place("RangeEnemy", 1, 1).GetComponent<EnemyController>();
		Assert.Contains("Shuriken", t.Do("click skillLeftBtn", "screen"));
		t.Do("wait 0.6");
		// Either flag is accepted, since by 0.6 s the enemy may be dead or already back in the
		// pool.
		Assert.True(target.IsDie || !target.gameObject.activeSelf);

		Place("MeleeEnemy", 1, 1);
		t.Do("tap"); // attacks (2 HP: pushed back), the bounty pays a coin
		Assert.Equal(1, CoinManager.Instance.Coins);

		Player.CurrentMP = 50;
		// At 50 MP the ultimate does nothing and the player stays at row 0, where the melee enemy
		// pushed them back.
		t.Do("click skillRightBtn", "wait 0.5");
		Assert.Equal(0, Player.LocalPos[1]); // the ultimate needs full mana
		Player.CurrentMP = 100;
		t.Do("click skillRightBtn", "wait 1");
		Assert.Equal(4, Player.LocalPos[1]); // BodyDash: 4 rows, through the enemy
		Assert.False(Player.IsImmortal);
		Assert.True(Player.CurrentMP < 10);
		// A second dash is started while the first still runs from row 4, and the player must
		// still face straight ahead along z.
		Player.CurrentMP = 100;
		t.Do("click skillRightBtn"); // mid-dash from row 4
		Assert.True(Player.transform.forward.z > 0.99f, "the dash faces ahead: " + Player.transform.forward);

		// The same host can select skills again and start a new run; ArcaneMana's 25 then shows as
		// ManaRegen 1.25.
		t.SelectSkills((3, 1)); // ArcaneMana (mana aura 25)
		t.Play();
		t.Do("wait 0.3");
		Assert.Contains("<ManaAura>", Shown);
		Assert.Equal(1.25f, Player.ManaRegen);
		NoErrors();
	}

	[Fact]
	public void Job07_DeathShowsTheBoardLevelsUpAndSaves()
	{
		using var t = new TestHost();
		t.Play();
		Place("RangeEnemy", 1, 1); // 1 HP, 2 XP
		t.Do("tap");
		Assert.Equal(2, ScoreManager.Instance.Exp);

		// While paused, neither taps nor the bleed, even at bleedSpeed 5, change the row or HP.
		t.Do("click pauseBtn");
		Assert.Equal(GameState.Paused, State);
		float hp = Player.CurrentHP;
		GM.bleedSpeed = 5;
		t.Do("tap", "wait 1");
		Assert.Equal((1, hp), (Player.LocalPos[1], Player.CurrentHP));
		t.Do("click resumeBtn");
		Assert.Equal(GameState.Playing, State);

		// 25 XP at level 1: 10 go to reach level 2, leaving 15, short of the 20 level 2 needs, so
		// the board shows level 2, 15 / 20 and one skill point.
		Player.CurrentXP = 25; // level 1 needs 10, level 2 needs 20
		Player.CurrentHP = 0;
		t.Do("wait 0.5");
		Assert.Equal(GameState.GameOver, State);
		Assert.DoesNotContain("playerBoard", Shown); // a second later
		string s = t.Do("wait 3", "screen");
		Assert.Contains("playerBoard: bestDistanceText=\"1\" bestStreakText=\"1\" bestXPText=\"2\" (recordDistanceImg) (recordStreakImg) (recordXPImg) levelText=\"等级 2\" currentXPText=\"15 / 20\"", s);
		// 15 / 20 is 75%, drawn as 7 of 10 # marks.
		Assert.Contains("XP [#######---] 75%", s);
		Assert.Contains("[restartBtn] [goMainHomeBtn]", s);
		Assert.Equal((2, 15, 1), (Player.Level, Player.CurrentXP, Tree.SkillPoint));
		// Progress is written to NINJA.sav in the host's data folder, and Reload below reads it
		// back.
		Assert.True(File.Exists(Path.Combine(t.Dir, "NINJA.sav")));

		t.Reload();
		Assert.Equal((2, 15, 1, 1), (Player.Level, Player.CurrentXP, Player.BestDistance, Tree.SkillPoint));
		Assert.Equal((1, 1, 2), (ScoreManager.Instance.HighDistance, ScoreManager.Instance.HighStreak, ScoreManager.Instance.HighExp));
		NoErrors();
	}

	[Fact]
	public void Job08_RestartPlaysAtOnceAndHomeShowsTheStartScreen()
	{
		using var t = new TestHost();
		t.Play();
		t.Do("tap");
		// These four managers must survive both the restart and the trip home as the same
		// instances, while GameManager is created anew.
		var kept = new object[] { ScoreManager.Instance, CoinManager.Instance, CharacterManager.Instance, SoundManager.Instance };
		GameManager first = GM;
		t.Die();
		t.Do("click restartBtn", "wait 0.3");
		Assert.NotSame(first, GM);
		Assert.Equal(GameState.Playing, State);
		Assert.Contains("topGroup: distanceText=\"0\"", Shown);
		// The run's distance resets to 0, but the high distance of 1 from the earlier tap is kept.
		Assert.Equal((0, 1), (ScoreManager.Instance.Distance, ScoreManager.Instance.HighDistance));
		Assert.Equal(kept, new object[] { ScoreManager.Instance, CoinManager.Instance, CharacterManager.Instance, SoundManager.Instance });

		t.Die();
		t.Do("click goMainHomeBtn", "wait 0.3");
		Assert.Equal(GameState.Prepare, State);
		Assert.Contains("[playBtn]", Shown);
		Assert.Equal(kept, new object[] { ScoreManager.Instance, CoinManager.Instance, CharacterManager.Instance, SoundManager.Instance });
		NoErrors();
	}

	[Fact]
	public void Job09_QuestIsAcceptedCountedPaidAndKept()
	{
		using var t = new TestHost(1);
		QuestManager q = QuestManager.Instance;
		Assert.Equal("KillQuest", q.currentQuestName); // seed 1 rolls the kill quest (All: 10 kills)
		Assert.Contains("questBtn] (newQuestIcon)", Shown);
		string s = t.Do("click questBtn", "screen");
		Assert.Contains("questBoard: headQuestBoard=\"新的任务!\" questText=\"Kill 10 enemies (0)\" [acceptQuestBtn] [declineQuestBtn]", s);
		t.Do("click acceptQuestBtn");
		Assert.True(q.IsQuestEnable);
		Assert.DoesNotContain("questBoard", Shown);

		q.currentQuestIndex = 9; // nine kills from earlier runs
		t.Play();
		Place("RangeEnemy", 1, 1);
		// The tap kills the ranged enemy, the tenth kill, which completes the quest and turns it
		// off.
		t.Do("wait 0.2", "tap");
		Assert.True(q.IsQuestComplete);
		Assert.Equal((1, false), (q.CountKillQuest, q.IsQuestEnable));
		t.Die();
		Assert.Contains("(completeQuestIcon)", Shown);
		s = t.Do("click questBtn", "screen");
		// The reward is random, so it is read back from the screen and must lie from 5 to 29 and
		// match the coins.
		int reward = int.Parse(Regex.Match(s, "rewardText=\"(\\d+)\"").Groups[1].Value);
		Assert.InRange(reward, 5, 29);
		Assert.Equal(reward, CoinManager.Instance.Coins);
		Assert.True(q.IsNewQuest);
		Assert.False(q.IsQuestComplete);

		string quest = q.currentQuestName;
		// After Reload the new quest, its kill count and its flags come back from the saved data.
		t.Reload();
		q = QuestManager.Instance;
		Assert.Equal((quest, 1, true, false), (q.currentQuestName, q.CountKillQuest, q.IsNewQuest, q.IsQuestComplete));
		NoErrors();
	}

	[Fact]
	public void Job10_DailyRewardPaysThenCountsDown()
	{
		using var t = new TestHost();
		Assert.Contains("dailyRewardBtnText=\"领取您的奖励!\"", Shown);
		string s = t.Do("click dailyRewardBtn", "screen");
		int reward = int.Parse(Regex.Match(s, "rewardUI: rewardText=\"(\\d+)\"").Groups[1].Value);
		// The daily reward is a multiple of 5 from 20 to 50.
		Assert.True(reward >= 20 && reward <= 50 && reward % 5 == 0, "reward " + reward);
		Assert.Equal(reward, CoinManager.Instance.Coins);
		// The countdown starts at six hours, so a moment later it reads 05:59 and some seconds.
		Assert.Matches("dailyRewardBtnText=\"下一个奖励 05:59:\\d\\d\"", s);
		// A second click during the countdown opens nothing and pays nothing.
		t.Do("click closeRewardBtn", "click dailyRewardBtn");
		Assert.DoesNotContain("rewardUI", Shown);
		Assert.Equal(reward, CoinManager.Instance.Coins);

		t.Reload();
		Assert.Matches("dailyRewardBtnText=\"下一个奖励 05:59:\\d\\d\"", Shown);
		Assert.Equal(reward, CoinManager.Instance.Coins);
		NoErrors();
	}

	[Fact]
	public void Job11_SoundAndMusicTogglesAreKept()
	{
		using var t = new TestHost();
		Assert.Contains("settingsUI: [soundOnBtn] [musicOnBtn] [closeSettingsBtn]", t.Do("click settingsBtn", "screen"));
		string s = t.Do("click soundOnBtn", "click musicOnBtn", "screen");
		Assert.Contains("settingsUI: [soundOffBtn] [musicOffBtn] [closeSettingsBtn]", s);
		Assert.Contains("| sound muted", s);

		t.Reload();
		// History is cleared after the reload so the empty check below sees only the new run,
		// where muted sound plays nothing.
		AudioSource.History.Clear();
		t.Do("click playBtn");
		s = Shown;
		Assert.Contains("| music off | sound muted", s);
		Assert.Empty(AudioSource.History);
		// Clicking the off buttons turns music and sound back on, and the panel shows the on
		// buttons again.
		s = t.Do("click settingsBtn", "click musicOffBtn", "click soundOffBtn", "screen");
		Assert.Contains("| music background", s);
		Assert.DoesNotContain("sound muted", s);
		Assert.Contains("settingsUI: [soundOnBtn] [musicOnBtn]", s);
		NoErrors();
	}

	[Fact]
	public void Job12_StoreReliveAndCharacterPanels()
	{
		using var t = new TestHost();
		Assert.Contains("storeUI: storeText=\"Remove ads\"", t.Do("click storeBtn", "screen"));
		Assert.DoesNotContain("storeUI", t.Do("click closeStoreBtn", "screen"));

		string s = t.Do("click characterBtn", "screen");
		Assert.Contains("| background blurred", s);
		Assert.Contains("characterSelectionUI: character0=\"NINJA (free)\" [selectCharacter0] character1=\"SAMURAI (100 coins)\"", s);
		Assert.DoesNotContain("[playBtn]", s);
		t.Do("click selectCharacter1");
		Assert.Equal(0, CharacterManager.Instance.CurrentCharacterIndex); // no coins
		// With 150 coins the 100-coin character is bought, leaving 50.
		CoinManager.Instance.AddCoins(150);
		t.Do("click selectCharacter1");
		Assert.Equal((1, 50), (CharacterManager.Instance.CurrentCharacterIndex, CoinManager.Instance.Coins));
		s = t.Do("click closeCharacterBtn", "screen");
		Assert.DoesNotContain("blurred", s);
		Assert.Contains("| character SAMURAI (1)", s);
		Assert.Contains("[playBtn]", s);
		t.Play();
		Assert.Contains("(skillLImg=ThunderStick)", t.Do("wait 0.2", "screen"));

		t.Die();
		Assert.Contains("ReliveUI: reliveText=\"Continue?\"", t.Do("click reliveBtn", "screen"));
		Assert.Contains("Ads: interstitial shown", t.Do("click closeReliveBtn"));
		Assert.Contains("ReliveUI", Shown); // the first close only shows an ad
		Assert.DoesNotContain("ReliveUI", t.Do("click closeReliveBtn", "screen"));
		NoErrors();
	}

	[Fact]
	public void Job13_WatchingAnAdPaysCoins()
	{
		using var t = new TestHost();
		Assert.Contains("[watchRewardedAdBtn]", Shown);
		string said = t.Do("click watchRewardedAdBtn");
		Assert.Contains("Ads: event TD_OtherEvent", said);
		Assert.Contains("Ads: interstitial shown", said);
		Assert.Contains("rewardUI: rewardText=\"50\"", Shown);
		// The paid coins equal AdDisplayer's rewardedCoins, shown as 50.
		Assert.Equal(AdDisplayer.Instance.rewardedCoins, CoinManager.Instance.Coins);
		Assert.DoesNotContain("rewardUI", t.Do("click closeRewardBtn", "screen"));
		// Closing the settings panel also shows an interstitial.
		Assert.Contains("Ads: interstitial shown", t.Do("click settingsBtn", "click closeSettingsBtn"));

		t.Play();
		t.Do("wait 3.5"); // the periodic check does not show the button in play
		Assert.DoesNotContain("watchRewardedAdBtn", Shown);
		NoErrors();
	}

	[Fact]
	public void Job14_ServicesBillingAndLinks()
	{
		using var t = new TestHost();
		// The first leaderboard click only signs in; the second shows the board.
		Assert.Contains("Game services: signed in locally", t.Do("click leaderboardBtn"));
		Assert.Contains("Game services: leaderboard shown", t.Do("click leaderboardBtn"));
		Assert.Contains("Game services: achievements shown", t.Do("click achievementBtn"));
		t.Do("click storeBtn");
		// Purchase and restore both fail in this run and report it in the output.
		Assert.Contains("Billing: purchase of remove_ads failed: not paid", t.Do("click buyRemoveAdsBtn"));
		Assert.Contains("Billing: restore found no purchases", t.Do("click restoreBtn"));
		Assert.Contains("Open URL: https://play.example.com/store/apps/details", t.Do("click rateBtn"));
		Assert.Contains("Open URL: https://twitter.example.com/home", t.Do("click twitterBtn"));
		Assert.Contains("Open URL: https://facebook.example.com/home", t.Do("click facebookBtn"));
		Assert.DoesNotContain("removeAdsBtn", Shown); // hidden in the menu
		NoErrors();
	}

	[Fact]
	public void Job15_ShareTheScreenshotAtGameOver()
	{
		using var t = new TestHost();
		t.Play();
		t.Die();
		string s = Shown;
		Assert.Contains("shareUI: [container] [shareBtn] [closeShareBtn]", s);
		Texture image = GameObject.Find("sharedImage").GetComponent<RawImage>().texture;
		// The shared image has the screen size, which the engine's Screen gives as 1080 by 1920.
		Assert.Equal((1080, 1920), (image.width, image.height));

		// Clicking the container zooms it to 3x, and a second click brings it back.
		Assert.Contains("[container x3.0]", t.Do("click container", "wait 0.6", "screen"));
		Assert.Contains("[container]", t.Do("click container", "wait 0.6", "screen"));
		t.Do("click shareBtn");
		string png = Path.Combine(t.Dir, "screenshot.png");
		Assert.True(File.Exists(png));
		// Exactly one native share call is recorded, with the written PNG's path and the share
		// text.
		Assert.Equal("com.wellazo.easymobile.androidnative.EMUtility.ShareImage(" + png + ", Look at my run!, )", Assert.Single(EasyMobile.AndroidUtil.Calls));
		Assert.DoesNotContain("shareUI", t.Do("click closeShareBtn", "screen"));
		NoErrors();
	}

	[Fact]
	public void Job16_ScreenInfoLogsTheViewHeightEachFrame()
	{
		using var t = new TestHost();
		BoardScreenInfo info = Camera.main.GetComponent<BoardScreenInfo>();
		var log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured to count the log lines, and Debug is switched on only for
		// this wait; finally puts both back and leaves Debug off for the other tests.
		Console.SetOut(log);
		Debug.Enabled = true;
		try { t.Do("wait 0.1"); }
		finally { Console.SetOut(console); Debug.Enabled = false; }
		float height = Get<float>(info, "height");
		// A wait of 0.1 s runs 3 frames, each logging the height once; at the same rate the 15
		// frames in Flashes make half a second.
		Assert.Equal(3, Regex.Matches(log.ToString(), "当前屏幕的高" + Regex.Escape(height.ToString())).Count); // 3 frames
		// The values fit 20 × tan(half the field of view) for height and that × 1080/1920 for
		// width; at 90 degrees the tangent is 1, so width becomes 11.25.
		Assert.Equal(20 * Mathf.Tan(30 * Mathf.Deg2Rad), height, 3);
		Assert.Equal(20 * Mathf.Tan(30 * Mathf.Deg2Rad) * 1080 / 1920, Get<float>(info, "width"), 3);
		Camera.main.fieldOfView = 90; // a wider view is picked up in the next frame
		t.Do("wait 0.1");
		Assert.Equal(20f * 1080 / 1920, Get<float>(info, "width"), 3);
		NoErrors();
	}

	[Fact]
	public void Job17_SkillTreeBuysASkillThatIsThenUsedInPlay()
	{
		using var t = new TestHost();
		string s = t.Do("click upgradeBtn", "wait 0.3", "screen");
		Assert.Contains("== SkillUpgrade", s);
		Assert.Contains("character NINJA shown, turned to", s);
		Assert.Contains("branch 0:  0 WhizzBang *selected*  1 DarkShuriken locked (2pt 40c) link:open  2 BlazeRocket locked (3pt 60c) link:locked", s);
		Assert.Contains("branch 4:  0 LightShield locked (1pt 60c)  1 Reflect locked (2pt 80c) link:locked", s);
		// The last screen line differs after half a second, which shows that the character model
		// is turning.
		Assert.NotEqual(s.Split('\n').Last(), t.Do("wait 0.5", "screen").Split('\n').Last()); // turning

		// The first click on a locked skill shows its details.
		s = t.Do("click skill 0 1", "wait 1.5", "screen");
		Assert.Contains("detailSkillBoard: SkillHeader=\"黑暗之神\" detailSkillText=\"Throws 2 shuriken at the enemies ahead.\"", s);
		t.Do("click skill 0 1");
		// Flashes runs up to 15 frames and passes if the red coin count shows in any of them.
		Assert.True(Flashes("coinText=\"0\"(red)"), "no coins: the coin count flashes");
		// A click on another skill during the flash must not leave the count red.
		t.Do("click skill 0 0", "wait 2"); // another skill clicked mid-flash
		Assert.Contains("SkillTreeBoard: coinText=\"0\" ", Shown);
		Assert.DoesNotContain("choiceBoard", s);

		Assert.Contains("watchAdAddCoin", s);
		t.Do("click watchAdAddCoin", "click closeRewardBtn");
		Assert.Equal(50, CoinManager.Instance.Coins);
		// The 50 coins from the ad and 2 points cover DarkShuriken's 2 points and 40 coins,
		// leaving 10 coins and 0 points.
		Tree.SkillPoint = 2;
		s = t.Do("click skill 0 1", "wait 3", "screen");
		Assert.Contains("choiceBoard: choiceText=\"Buy this skill?\" [yesBtn] [noBtn]", s);
		s = t.Do("click yesBtn", "wait 3", "screen");
		Assert.DoesNotContain("choiceBoard", s);
		Assert.Contains("coinText=\"10\" skillPointText=\"技能点:0\"", s);
		Assert.Contains("0 WhizzBang  1 DarkShuriken *selected* link:open  2 BlazeRocket locked (3pt 60c) link:open", s);
		// The purchase is already saved: loading the character's data shows branch 0 changed and
		// no skill points left.
		PlayerData saved = SaveLoadManager.LoadPlayer(Tree.transform.parent.GetComponent<Character>());
		Assert.Equal(new[] { 1, 2, 0 }, saved.Branch0);
		Assert.Equal(0, saved.skillPoint);

		t.Do("click backBtn", "wait 0.2");
		Assert.Equal(GameState.Prepare, State);
		t.Play();
		s = t.Do("wait 0.3", "screen");
		Assert.Contains("(skillLImg=DarkShuriken)", s);
		// In the next run the left skill is DarkShuriken, live with a value of 2, matching the two
		// shuriken in its text.
		Assert.Contains(Live<LaunchObjectSkillController>(), c => c.skillName == SkillName.DarkShuriken && c.SkillValue == 2);
		NoErrors();
	}
}
