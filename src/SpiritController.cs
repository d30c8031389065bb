/*
 * Pooled projectile that hops forward one square per step for Step hops, striking whatever it
 * touches on the way, then spawns its death effect and returns to the pool.
 */
using System.Collections;
using WellaZo;
using UnityEngine;

public class SpiritController : MonoBehaviour
{
	public int Step
	{
		get;
		set;
	}

	private void OnEnable()
	{
		base.transform.LookAt(base.transform.forward);
		base.StartCoroutine(this.MoveForward());
	}

	private void Start()
	{
		this.playerController = GameManager.Instance.playerController;
	}

	private IEnumerator MoveForward()
	{
		// Step is read only after this wait; if it is zero or less, the spirit ends at once.
		yield return new WaitForSeconds(0.05f);
		while (this.Step > 0)
		{
			float timeStamp = Time.time;
			Vector3 bending = Vector3.up * this.heightJump;
			Vector3 startPos = base.transform.position;
			// Each hop lands at height 0 one SizeSquare further along z, arcing heightJump high
			// over timeJump seconds; Step 3 with timeJump 0.5 takes about 1.5 seconds.
			Vector3 endPos = new Vector3(base.transform.position.x, 0f, base.transform.position.z + GameManager.SizeSquare);
			while (Time.time < timeStamp + this.timeJump)
			{
				base.transform.position = PlayerController.CalculateCurvyMovement(startPos, endPos, bending, this.timeJump, Time.time, timeStamp);
				yield return null;
			}
			base.transform.position = endPos;
			this.Step--;
		}
		// The pool key is the name of the deathEffect enum value.
		GameObject effect = ObjectPool.Instance.GetObjectForType(this.deathEffect.ToString());
		effect.transform.position = base.transform.position;
		ObjectPool.Instance.PoolObject(base.gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		switch (other.tag)
		{
		case "Enemy":
		{
			EnemyController enemy = other.transform.GetComponent<EnemyController>();
			// An enemy at one health point or less is killed; otherwise it loses one point and the
			// spirit keeps flying.
			if (enemy.HealthPoint <= 1)
			{
				SoundManager.Instance.PlaySound(SoundManager.Instance.kill, true, 1f);
				GameObject effect = ObjectPool.Instance.GetObjectForType("BloodEffect");
				effect.transform.position = new Vector3(other.transform.position.x, other.transform.position.y + PosYEfx, other.transform.position.z);
				this.playerController.StepReset = 0;
				this.playerController.CurrentHP += enemy.HPRegen;
				// The current bonus is added before it grows: enemy XP 5 with BonusXP 2 gives 7,
				// then BonusXP becomes 3, capped at maxBonusXP. HP is clamped to MaxHP.
				this.playerController.CurrentXP += enemy.XP + this.playerController.BonusXP;
				if (this.playerController.CurrentHP > this.playerController.MaxHP)
				{
					this.playerController.CurrentHP = this.playerController.MaxHP;
				}
				this.playerController.BonusXP++;
				if (this.playerController.BonusXP > GameManager.Instance.maxBonusXP)
				{
					this.playerController.BonusXP = GameManager.Instance.maxBonusXP;
				}
				GameManager.Instance.CountEnemy--;
				GameManager.Instance.EnemyList.Remove(other.gameObject);
				ObjectPool.Instance.PoolObject(other.gameObject);
			}
			else
			{
				enemy.HealthPoint--;
			}
			break;
		}
		case "Summon":
		case "Poision":
			GameManager.Instance.CountGround--;
			ObjectPool.Instance.PoolObject(other.gameObject);
			break;
		}
	}

	protected PlayerController playerController;

	[SerializeField]
	private float heightJump;

	[Header("Config")]
	[SerializeField]
	private float timeJump = 0.5f;

	[SerializeField]
	private SpiritDeathEffect deathEffect;

	private const float PosYEfx = 0.5f;
}
