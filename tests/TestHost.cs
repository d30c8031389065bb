using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WellaZo;
using Xunit;

/// <summary>A GameHost on its own temp data dir and fixed seed, with the game's static state reset first.</summary>
public sealed class TestHost : IDisposable
{
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid().ToString("N"));
	public GameHost Host { get; private set; }

	public TestHost(int seed = 1) { Reload(seed); }

	/// <summary>A new host on the same data dir: the game started again.</summary>
	public void Reload(int seed = 1)
	{
		// Static state that EngineHost.Reset does not touch and that would leak from one test to the next.
		Field(typeof(GameManager), "isRestart").SetValue(null, false);
		Field(typeof(GameManager), "_gameCount").SetValue(null, 0);
		Field(typeof(GameServiceManager), "isInitialized").SetValue(null, false);
		UICast.IsGlobalTouch = false;
		EasyMobile.AndroidUtil.Calls.Clear();
		Host = new GameHost(seed, Dir);
	}

	public string Do(params string[] commands) => string.Join("\n", commands.Select(c => Host.Execute(c)));
	public static string Shown => GameHost.ScreenText();
	public static GameManager GM => GameManager.Instance;
	public static PlayerController Player => GameManager.Instance.playerController;
	public static SkillTreeController Tree => UnityEngine.Object.FindObjectsOfType<SkillTreeController>().First(t => t.transform.parent.GetComponent<Character>().characterSequenceNumber == CharacterManager.Instance.CurrentCharacterIndex);
	public static GameState State => GameManager.Instance.GameState;
	public static IEnumerable<T> Live<T>() where T : Component => EngineHost.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null);

	/// <summary>Starts a run that only the test hurts: no bleeding.</summary>
	public void Play()
	{
		Do("click playBtn");
		GM.bleedSpeed = 0;
		Player.CurrentHP = Player.MaxHP;
	}

	/// <summary>Makes walking safe: shields absorb every hit and no sandy pit (that kills whatever the shields) is laid.</summary>
	public static void Shield()
	{
		Player.ShieldNumber = 100000;
		foreach (MapController map in GM.MapController) map.trapList.Remove(GroundName.SandyPit);
	}

	/// <summary>Taps forward until the player stands on the row (a surviving enemy takes a second tap).</summary>
	public void WalkTo(int row)
	{
		for (int i = 0; Player.LocalPos[1] < row && i < 4 * row; i++) Do("tap");
		Assert.Equal(row, Player.LocalPos[1]);
	}

	/// <summary>HP to 0: the player dies, the game-over board shows a second later.</summary>
	public void Die()
	{
		Player.CurrentHP = 0;
		Do("wait 1.1");
		Assert.Equal(GameState.GameOver, State);
	}

	/// <summary>Unlocks and selects skills (branch, position) in the current character's save, then starts the game again.</summary>
	public void SelectSkills(params (int branch, int pos)[] skills)
	{
		SkillTreeController tree = Tree;
		SkillData[][] branches = { tree.SkillBrach0, tree.SkillBrach1, tree.SkillBrach2, tree.SkillBrach3, tree.SkillBrach4 };
		foreach (var (b, p) in skills) {
			foreach (SkillData s in branches[b]) s.isSelected = false;
			branches[b][p].isUnlock = branches[b][p].isSelected = true;
		}
		SaveLoadManager.SavePlayer(Player, tree, tree.transform.parent.GetComponent<Character>());
		Reload();
	}

	/// <summary>Takes an object from the pool and stands it on the cell (lane 0..2, row); an enemy is counted as GameManager counts it.</summary>
	public static GameObject Place(string name, int lane, int row, float y = 0)
	{
		GameObject go = ObjectPool.Instance.GetObjectForType(name);
		go.transform.position = new Vector3(3 * (lane - 1), y, 3 * row);
		if (go.GetComponent<EnemyController>() != null) {
			go.transform.rotation = Quaternion.Euler(0, 180, 0);
			GM.EnemyList.Add(go);
			GM.CountEnemy++;
		}
		return go;
	}

	/// <summary>What the game code threw inside engine callbacks (the engine logs it and carries on).</summary>
	public static void NoErrors() => Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));

	public static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

	static FieldInfo Field(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new MissingFieldException(type.Name, name);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
	}
}
