using System;
using UnityEngine;

/// <summary>
/// One ground segment of BackGroundScrollerController: the container of its tiles and the four
/// edge meshes that are recoloured on a theme change.
/// </summary>
[Serializable]
public class TheGround {
	public GameObject GroundConainer;
	public MeshRenderer meshGroundHor1;
	public MeshRenderer meshGroundHor2;
	public MeshRenderer meshGroundVer1;
	public MeshRenderer meshGroundVer2;
}
