using UnityEngine;

/// <summary>
/// The crate's particle effects on the crate stage: a glow while the crate waits, a burst on each tap.
/// </summary>
public class LootBoxController : MonoBehaviour
{
	public ParticleSystem[] idleVfx;
	public ParticleSystem[] openVfx;

	public void SetupVfx()
	{
		foreach (ParticleSystem ps in idleVfx)
		{
			ps.Play();
		}
	}

	public void CrateClick()
	{
		foreach (ParticleSystem ps in openVfx)
		{
			ps.Play();
		}
	}

	public void ClearVfxAgain()
	{
		foreach (ParticleSystem ps in idleVfx)
		{
			ps.Stop();
			ps.Clear();
		}
		foreach (ParticleSystem ps in openVfx)
		{
			ps.Stop();
			ps.Clear();
		}
	}
}
