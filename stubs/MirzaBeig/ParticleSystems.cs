// Stand-in for MirzaBeig's particle-system group component (MirzaBeig.ParticleSystems.ParticleSystems): plays and
// pauses the Unity particle systems on its object and children.
using UnityEngine;

namespace MirzaBeig.ParticleSystems
{
	public class ParticleSystems : MonoBehaviour
	{
		public void play() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.Play(); }
		public void pause() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.Pause(); }
	}
}
