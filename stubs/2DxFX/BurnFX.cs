// Stand-in for the 2DxFX burn effect component (_2dxFX_BurnFX): holds how far the sprite has burnt away (0 to 1).
using UnityEngine;

public class _2dxFX_BurnFX : MonoBehaviour
{
	public float Destroyed;
}
