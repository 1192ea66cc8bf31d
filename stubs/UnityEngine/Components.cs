// Stand-in for Unity's built-in components: renderers, animation, audio, camera, 2-D and 3-D bodies, colliders and
// joints, particle systems. They hold the values set on them; nothing is drawn, played or simulated, except that
// Rigidbody2D and Rigidbody move their transform by their velocity each FixedUpdate (no gravity, no collisions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] m_Materials = new Material[0];
		public string sortingLayerName = "Default";
		public Material material
		{
			// Returns the stored material itself, unlike Unity, where this property gives the
			// renderer its own copy of the shared material on first use.
			get { if (m_Materials.Length == 0) m_Materials = new[] { new Material() }; return m_Materials[0]; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		/// <summary>
		/// Hands out the array itself, so writing into it changes the renderer; Unity returns a
		/// copy.
		/// </summary>
		public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public bool IsName(string name) => m_Name == name;
	}

	public enum HumanBodyBones { Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand, LeftToes, RightToes, LeftEye, RightEye, Jaw, UpperChest = 54, LastBone = 55 }

	/// <summary>Keeps its parameters and the last state played or triggered.</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		public string m_State = "";
		public float speed = 1f;
		public void SetTrigger(string name) { m_Params[name] = true; m_State = name; }
		public void SetFloat(string name, float value) => m_Params[name] = value;
		/// <summary>
		/// Does nothing in this stub; Unity's Animator.Update evaluates the animator by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { m_Name = m_State };
		/// <summary>The body part named after the bone (any case), else the animated object itself.</summary>
		public Transform GetBoneTransform(HumanBodyBones bone)
		{
			foreach (var t in GetComponentsInChildren<Transform>(true))
				if (string.Equals(t.name, bone.ToString(), StringComparison.OrdinalIgnoreCase)) return t;
			// Falls back to the animator's own transform where Unity gives null.
			return transform;
		}
	}

	public class AnimationState
	{
		public float speed = 1f, length = 1f, weight = 1f;
	}

	/// <summary>The legacy animation component: remembers the clip played.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		[NonSerialized] readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		public string m_Playing;
		public bool isPlaying => m_Playing != null;
		public bool Play() { m_Playing = clip != null ? clip.name : ""; return true; }
		public bool Play(string animation) { m_Playing = animation; return true; }
		public void Stop() { m_Playing = null; }
		public void Rewind() { }
		public IEnumerator GetEnumerator() => m_States.Values.GetEnumerator();
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f, pitch = 1f;
		public bool loop, playOnAwake = true;
		public int priority = 128;
		public bool m_Playing;
		public bool isPlaying => m_Playing;
		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, aspect = 16f / 9f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
	}
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

	/// <summary>Moves its transform by velocity and angular velocity each FixedUpdate; nothing more.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, mass = 1f, angularDrag = 0.05f, gravityScale = 1f, inertia = 1f;
		public bool isKinematic, simulated = true, freezeRotation;
		public RigidbodyConstraints2D constraints;
		public PhysicsMaterial2D sharedMaterial;
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { Vector3 e = transform.eulerAngles; transform.rotation = Quaternion.Euler(e.x, e.y, value); }
		}
		internal void Step(float dt)
		{
			if (!simulated || isKinematic && velocity == Vector2.zero && angularVelocity == 0) return;
			// Freezing either axis stops all movement here, while Unity freezes only that axis.
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) == 0 && (constraints & RigidbodyConstraints2D.FreezePositionY) == 0)
				position += velocity * dt;
			if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && !freezeRotation && angularVelocity != 0)
				rotation += angularVelocity * dt;
		}
	}

	public class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f;
		public PhysicsMaterial2D() { }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
	}
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
	public class EdgeCollider2D : Collider2D { public Vector2[] points = new Vector2[0]; }

	public struct ContactPoint2D
	{
		public Vector2 point, normal;
	}
	public class Collision2D
	{
		public ContactPoint2D[] contacts = new ContactPoint2D[0];
		public bool enabled = true;
	}

	public struct JointMotor2D { public float motorSpeed, maxMotorTorque; }
	public struct JointSuspension2D { public float dampingRatio, frequency, angle; }
	[RequireComponent(typeof(Rigidbody2D))]
	public class Joint2D : Behaviour
	{
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
	}
	public class AnchoredJoint2D : Joint2D
	{
		public bool autoConfigureConnectedAnchor = true;
	}
	public class WheelJoint2D : AnchoredJoint2D
	{
		public JointMotor2D motor;
		public JointSuspension2D suspension = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2f, angle = 90f };
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
	}

	// ------------------------------------------------------------------ 3-D bodies (the rider's ragdoll)

	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	/// <summary>Moves its transform by its velocity each FixedUpdate unless kinematic; nothing more.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool isKinematic, useGravity = true, detectCollisions = true;
		public RigidbodyConstraints constraints;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		/// <summary>
		/// The point is ignored, so no spin results, unlike Unity, where a force off the centre of
		/// mass also adds torque.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => AddForce(force, mode);
		internal void Step(float dt)
		{
			if (isKinematic) return;
			// Constraints are not applied here, unlike Unity.
			position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}
	public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2f; public int direction = 1; }

	public struct SoftJointLimit { public float limit, bounciness, contactDistance; }

	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 axis = Vector3.right;
		public bool autoConfigureConnectedAnchor = true, enablePreprocessing = true;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity, massScale = 1f, connectedMassScale = 1f;
	}
	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis = Vector3.up;
		public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit;
		public float projectionDistance = 0.1f, projectionAngle = 180f;
	}

	/// <summary>Keeps its modules' values and whether it plays.</summary>
	public class ParticleSystem : Component
	{
		public struct MinMaxGradient
		{
			public Color colorMin, colorMax, color;
			public MinMaxGradient(Color color) { this.color = colorMin = colorMax = color; }
			public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; color = max; }
		}
		public struct MinMaxCurve
		{
			public float constant, constantMin, constantMax;
			public MinMaxCurve(float constant) { this.constant = constantMin = constantMax = constant; }
			public static implicit operator MinMaxCurve(float f) => new MinMaxCurve(f);
		}
		public struct Burst
		{
			public float time;
			public MinMaxCurve count;
			public int cycleCount;
			public float repeatInterval;
			public Burst(float time, float count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; }
			public short maxCount { get { return (short)count.constantMax; } set { count.constantMax = value; } }
		}
		public class MainData
		{
			public MinMaxGradient startColor = new MinMaxGradient(Color.white);
			public MinMaxCurve startSize = 1f, startSpeed = 5f, startLifetime = 5f;
			public float duration = 5f, simulationSpeed = 1f;
			public bool loop = true, playOnAwake = true;
			public int maxParticles = 1000;
		}
		public class EmissionData
		{
			public bool enabled = true;
			public MinMaxCurve rateOverTime = 10f;
			public List<Burst> bursts = new List<Burst>();
		}
		/// <summary>A view on the system's main settings, as Unity's module structs are.</summary>
		public struct MainModule
		{
			internal MainData d;
			public MinMaxGradient startColor { get { return d.startColor; } set { d.startColor = value; } }
		}
		public struct EmissionModule
		{
			internal EmissionData d;
			public float rateOverTimeMultiplier { get { return d.rateOverTime.constant; } set { d.rateOverTime = value; } }
			public int burstCount { get { return d.bursts.Count; } set { while (d.bursts.Count < value) d.bursts.Add(new Burst(0, 0f)); while (d.bursts.Count > value) d.bursts.RemoveAt(d.bursts.Count - 1); } }
			public void SetBursts(Burst[] bursts) { d.bursts = new List<Burst>(bursts); }
			public Burst GetBurst(int index) => d.bursts[index];
		}

		public MainData m_Main = new MainData();
		public EmissionData m_Emission = new EmissionData();
		public bool m_Playing;
		public MainModule main => new MainModule { d = m_Main };
		public EmissionModule emission => new EmissionModule { d = m_Emission };
		public void Play() => Play(true);
		public void Play(bool withChildren) { m_Playing = true; }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		public void Clear() { }
	}

	/// <summary>Removed from Unity in 2019; kept as a plain holder for the old scripts that name it.</summary>
	public class GUITexture : Behaviour
	{
		public Color color = Color.white;
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
		public static void ForceUpdateCanvases() { }
	}
}
