/*
 * Lowers GameManager.CountGround whenever its base class invokes IndividualAction.
 */
using UnityEngine;
using WellaZo;

public class GroundController : FixedObjectController {
	#region IndividualAction implementation

	protected override void IndividualAction () {
		GameManager.Instance.CountGround--;
	}

	#endregion
}
