/*
 * Ground tile that, each time it is enabled, turns to a random right angle, picks its material and
 * keeps checking whether the player has left it far enough behind to recycle it.
 */
using System.Collections;
using UnityEngine;

public class SquareGroundController : MonoBehaviour
{
	public int Index
	{
		get;
		set;
	}

	public int ColorGround
	{
		get;
		set;
	}

	private void Awake()
	{
		if (base.GetComponent<MeshRenderer>() != null)
		{
			this.meshUnit = base.GetComponent<MeshRenderer>();
		}
		else
		{
			print("square ground miss meshRender");
		}
	}

	private void OnEnable()
	{
		base.StartCoroutine(this.LoadMaterial());
		base.StartCoroutine(this.SelfDestroy());
		int[] angles = new int[]
		{
			0,
			90,
			180,
			270
		};
		base.transform.rotation = Quaternion.Euler(0f, angles[Random.Range(0, angles.Length)], 0f);
	}

	private void Start()
	{
		this.playerController = GameManager.Instance.playerController;
	}

	private IEnumerator SelfDestroy()
	{
		// Both coroutines wait 0.05 seconds, so Start has set playerController by then, even on
		// the first enable when OnEnable runs before Start.
		yield return new WaitForSeconds(0.05f);
		for (;;)
		{
			// Pooled once the player is more than DistancePool ahead along z.
			if (this.playerController.transform.position.z - base.transform.position.z > GameManager.DistancePool)
			{
				ObjectPool.Instance.PoolObject(base.gameObject);
			}
			yield return new WaitForSeconds(0.02f);
		}
	}

	private IEnumerator LoadMaterial()
	{
		yield return new WaitForSeconds(0.05f);
		this.ToggleColor = GameManager.Instance.IsChangeColor;
		if (!this.ToggleColor)
		{
			// Index selects from the normal or the alternate material array, depending on
			// GameManager's IsChangeColor at load time.
			this.meshUnit.sharedMaterial = GameManager.Instance.squareGroundMaterial[this.Index];
		}
		else
		{
			this.meshUnit.sharedMaterial = GameManager.Instance.squareGroundMaterialSub[this.Index];
		}
	}

	private PlayerController playerController;

	private MeshRenderer meshUnit;

	private bool ToggleColor;
}
