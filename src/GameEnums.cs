/// <summary>
/// Enums shared by the game's controllers. Values of the pool enums (FiredObject, Spirit,
/// Monster, Collapse, NormalEnemyName, DangerEnemyName, GroundName, summonName, BreakEffect,
/// SpiritDeathEffect, PowerUp, MapName) are the names of ObjectPool prefabs.
/// </summary>
public enum GameState { Prepare, Playing, Paused, PreGameOver, GameOver }

public enum SceneName { Main, SkillUpgrade }

public enum SquareState { Non, Death, Weaken, Collected, Alive }

public enum MapName { None, Forest, Desert, Wood, Cemetery }

public enum PowerUp { None, HealthPower, ManaPower, CoinPower, ShieldPower, SlowBleedPower }

public enum TypeBuff { Time, Shield, Stack }

public enum TypeQuest { Kill, NoneKill, Collect, Over }

public enum TypeEnemy { None, Melee, Ranger }

public enum TypeOver { XP, Distance }

public enum SkillType { Launch, Ultimate, Passive }

public enum LaunchMode { Forward, Back, Straight }

public enum BreakEffect { None, BloodEffect }

public enum SpiritDeathEffect { HellEffect }

public enum SkillName {
	WhizzBang, FireOffering, SummonDog, Assassinate, MadSlay, ZenithPunch, Strafe, BodyDash, SonicWave,
	DarkShuriken, ThunderStick, BlazeRocket, DeathScythe, BulletDance, Tempest, BloodClaw, ArcaneMana,
	ArcaneBlood, Thirst, MidasGreed, LightShield, Reflect, RageSmash
}

public enum FiredObject { Shuriken, EnemyArrow }

public enum Spirit { SpiritDog }

public enum Monster { Zombie }

public enum Collapse { GraveCollapse }

public enum NormalEnemyName { MeleeEnemy, RangeEnemy }

public enum DangerEnemyName { ChaseEnemy }

public enum GroundName { SpikeTrap, SandyPit, MovingHazard }

public enum summonName { Grave }
