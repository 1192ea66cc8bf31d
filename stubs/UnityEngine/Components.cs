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
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool receiveShadows;
		public Material material
		{
			get { if (m_Materials.Length == 0) m_Materials = new[] { new Material() }; return m_Materials[0]; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
		public Bounds bounds => new Bounds(transform.position, Vector3.one);
		public bool isVisible => enabled && gameObject.activeInHierarchy;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public void BakeMesh(Mesh mesh) { }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}
	public class LineRenderer : Renderer
	{
		public int positionCount;
		public void SetPosition(int index, Vector3 position) { }
	}
	public class TrailRenderer : Renderer { public float time; public void Clear() { } }
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public bool IsName(string name) => m_Name == name;
		public float normalizedTime => 1f;
		public float length => 1f;
	}

	public enum HumanBodyBones { Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand, LeftToes, RightToes, LeftEye, RightEye, Jaw, UpperChest = 54, LastBone = 55 }

	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	/// <summary>Keeps its parameters and the last state played or triggered.</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		public string m_State = "";
		public float speed = 1f;
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimatorCullingMode cullingMode;
		public AnimatorUpdateMode updateMode;
		public Avatar avatar;
		public void SetTrigger(string name) { m_Params[name] = true; m_State = name; }
		public void ResetTrigger(string name) => m_Params.Remove(name);
		public void SetBool(string name, bool value) => m_Params[name] = value;
		public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v is bool b && b;
		public void SetFloat(string name, float value) => m_Params[name] = value;
		public float GetFloat(string name) => m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
		public void SetInteger(string name, int value) => m_Params[name] = value;
		public int GetInteger(string name) => m_Params.TryGetValue(name, out var v) && v is int i ? i : 0;
		public void Play(string stateName) => m_State = stateName;
		public void Play(string stateName, int layer) => m_State = stateName;
		public void Play(string stateName, int layer, float normalizedTime) => m_State = stateName;
		public void CrossFade(string stateName, float duration) => m_State = stateName;
		public void Rebind() { m_State = ""; }
		public void Update(float deltaTime) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { m_Name = m_State };
		/// <summary>The body part named after the bone (any case), else the animated object itself.</summary>
		public Transform GetBoneTransform(HumanBodyBones bone)
		{
			foreach (var t in GetComponentsInChildren<Transform>(true))
				if (string.Equals(t.name, bone.ToString(), StringComparison.OrdinalIgnoreCase)) return t;
			return transform;
		}
		public static int StringToHash(string name) => name.GetHashCode();
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f, time, normalizedTime, length = 1f, weight = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationClip clip;
	}

	/// <summary>The legacy animation component: remembers the clip played.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		[NonSerialized] readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		public string m_Playing;
		public bool isPlaying => m_Playing != null;
		public AnimationState this[string name]
		{
			get { if (!m_States.TryGetValue(name, out var s)) m_States[name] = s = new AnimationState { name = name }; return s; }
		}
		public bool Play() { m_Playing = clip != null ? clip.name : ""; return true; }
		public bool Play(string animation) { m_Playing = animation; return true; }
		public bool Play(PlayMode mode) => Play();
		public bool Play(string animation, PlayMode mode) => Play(animation);
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public AnimationState PlayQueued(string animation) { m_Playing = animation; return this[animation]; }
		public void Stop() { m_Playing = null; }
		public void Stop(string name) { if (m_Playing == name) m_Playing = null; }
		public void Rewind() { }
		public void Rewind(string name) { }
		public void Sample() { }
		public bool IsPlaying(string name) => m_Playing == name;
		public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
		public AnimationClip GetClip(string name) => this[name].clip;
		public int GetClipCount() => m_States.Count;
		public IEnumerator GetEnumerator() => m_States.Values.GetEnumerator();
	}
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time, spatialBlend, panStereo;
		public bool loop, mute, playOnAwake = true, ignoreListenerPause, bypassEffects;
		public int priority = 128;
		public bool m_Playing;
		public bool isPlaying => m_Playing;
		public void Play() { m_Playing = true; }
		public void Play(ulong delay) { m_Playing = true; }
		public void PlayDelayed(float delay) { m_Playing = true; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		public void UnPause() { m_Playing = true; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, aspect = 16f / 9f;
		public bool orthographic;
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main => FindObjectOfType<Camera>();
		public static Camera current => main;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(Screen.width / 2f + (p.x - transform.position.x) * 100f, Screen.height / 2f + (p.y - transform.position.y) * 100f, p.z - transform.position.z);
		public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(transform.position.x + (p.x - Screen.width / 2f) / 100f, transform.position.y + (p.y - Screen.height / 2f) / 100f, transform.position.z + p.z);
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), transform.forward);
		public void Render() { }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) => origin + direction * d;
	}

	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f; }

	// ------------------------------------------------------------------ 2-D bodies, colliders, joints

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
	public enum ForceMode2D { Force, Impulse }
	public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }
	public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }

	/// <summary>Moves its transform by velocity and angular velocity each FixedUpdate; nothing more.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, mass = 1f, drag, angularDrag = 0.05f, gravityScale = 1f, inertia = 1f;
		public bool isKinematic, simulated = true, freezeRotation, useAutoMass;
		public RigidbodyType2D bodyType;
		public RigidbodyInterpolation2D interpolation;
		public RigidbodyConstraints2D constraints;
		public CollisionDetectionMode2D collisionDetectionMode;
		public RigidbodySleepMode2D sleepMode;
		public Vector2 centerOfMass;
		public PhysicsMaterial2D sharedMaterial;
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { Vector3 e = transform.eulerAngles; transform.rotation = Quaternion.Euler(e.x, e.y, value); }
		}
		public Vector2 worldCenterOfMass => position + centerOfMass;
		public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
		public void AddForce(Vector2 force, ForceMode2D mode) { if (mass > 0) velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f); }
		public void AddRelativeForce(Vector2 force) => AddForce((Vector2)transform.TransformDirection(force));
		public void AddForceAtPosition(Vector2 force, Vector2 position) => AddForce(force);
		public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);
		public void AddTorque(float torque, ForceMode2D mode) { if (inertia > 0) angularVelocity += torque / inertia * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) * Mathf.Rad2Deg; }
		public void MovePosition(Vector2 p) => position = p;
		public void MoveRotation(float angle) => rotation = angle;
		public void Sleep() { velocity = Vector2.zero; angularVelocity = 0; }
		public void WakeUp() { }
		public bool IsSleeping() => false;
		public bool IsAwake() => true;
		public Vector2 GetPointVelocity(Vector2 point) => velocity;
		internal void Step(float dt)
		{
			if (!simulated || isKinematic && velocity == Vector2.zero && angularVelocity == 0) return;
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) == 0 && (constraints & RigidbodyConstraints2D.FreezePositionY) == 0)
				position += velocity * dt;
			if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && !freezeRotation && angularVelocity != 0)
				rotation += angularVelocity * dt;
		}
	}

	public class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f, bounciness;
		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }
	}
	public class PhysicMaterial : Object { public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness; }

	public class Collider2D : Behaviour
	{
		public bool isTrigger, usedByEffector;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		public Bounds bounds => new Bounds(transform.position, Vector3.one);
		public float friction => sharedMaterial != null ? sharedMaterial.friction : 0.4f;
	}
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
	public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; public float edgeRadius; }
	public class CapsuleCollider2D : Collider2D { public Vector2 size = Vector2.one; }
	public class PolygonCollider2D : Collider2D { public Vector2[] points = new Vector2[0]; public int pathCount; public void SetPath(int index, Vector2[] points) { this.points = points; } }
	public class EdgeCollider2D : Collider2D { public Vector2[] points = new Vector2[0]; public float edgeRadius; }

	public struct ContactPoint2D
	{
		public Vector2 point, normal, relativeVelocity;
		public float separation, normalImpulse, tangentImpulse;
		public Collider2D collider, otherCollider;
		public Rigidbody2D rigidbody, otherRigidbody;
	}
	public class Collision2D
	{
		public ContactPoint2D[] contacts = new ContactPoint2D[0];
		public Collider2D collider, otherCollider;
		public Rigidbody2D rigidbody, otherRigidbody;
		public Vector2 relativeVelocity;
		public bool enabled = true;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public Transform transform => collider != null ? collider.transform : null;
		public int contactCount => contacts.Length;
		public ContactPoint2D GetContact(int index) => contacts[index];
	}

	public struct JointMotor2D { public float motorSpeed, maxMotorTorque; }
	public struct JointSuspension2D { public float dampingRatio, frequency, angle; }
	public struct JointAngleLimits2D { public float min, max; }
	[RequireComponent(typeof(Rigidbody2D))]
	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public bool enableCollision;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
		public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
	}
	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor, connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
	}
	public class WheelJoint2D : AnchoredJoint2D
	{
		public JointMotor2D motor;
		public JointSuspension2D suspension = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2f, angle = 90f };
		public bool useMotor;
		public float jointSpeed => connectedBody != null ? -connectedBody.angularVelocity : 0f;
	}
	public class HingeJoint2D : AnchoredJoint2D
	{
		public JointMotor2D motor;
		public JointAngleLimits2D limits;
		public bool useMotor, useLimits;
		public float jointAngle;
	}
	public class DistanceJoint2D : AnchoredJoint2D { public float distance = 1f; public bool maxDistanceOnly; }
	public class SpringJoint2D : AnchoredJoint2D { public float distance = 1f, dampingRatio, frequency = 1f; }
	public class SliderJoint2D : AnchoredJoint2D { public float angle; }
	public class FixedJoint2D : AnchoredJoint2D { }

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
		public static bool autoSimulation { get; set; } = true;
		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { }
		public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { }
	}

	// ------------------------------------------------------------------ 3-D bodies (the rider's ragdoll)

	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

	/// <summary>Moves its transform by its velocity each FixedUpdate unless kinematic; nothing more.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool isKinematic, useGravity = true, detectCollisions = true, freezeRotation;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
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
		public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => AddForce(force, mode);
		public void AddTorque(Vector3 torque) { }
		public void AddTorque(Vector3 torque, ForceMode mode) { }
		public void AddExplosionForce(float force, Vector3 position, float radius) { }
		public void MovePosition(Vector3 p) => position = p;
		public void MoveRotation(Quaternion r) => rotation = r;
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { }
		public bool IsSleeping() => false;
		internal void Step(float dt)
		{
			if (isKinematic) return;
			position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial sharedMaterial, material;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public Bounds bounds => new Bounds(transform.position, Vector3.one);
	}
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1; }
	public class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }

	public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }
	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;
		public Vector3 relativeVelocity, impulse;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
	}

	public struct SoftJointLimit { public float limit, bounciness, contactDistance; }
	public struct SoftJointLimitSpring { public float spring, damper; }
	public struct JointLimits { public float min, max, bounciness, bounceMinVelocity, contactDistance; }
	public struct JointSpring { public float spring, damper, targetPosition; }
	public struct JointDrive { public float positionSpring, positionDamper, maximumForce; }

	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, connectedAnchor, axis = Vector3.right;
		public bool autoConfigureConnectedAnchor = true, enableCollision, enablePreprocessing = true;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity, massScale = 1f, connectedMassScale = 1f;
	}
	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis = Vector3.up;
		public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit;
		public SoftJointLimitSpring twistLimitSpring, swingLimitSpring;
		public bool enableProjection;
		public float projectionDistance = 0.1f, projectionAngle = 180f;
	}
	public class HingeJoint : Joint
	{
		public JointLimits limits;
		public JointSpring spring;
		public bool useLimits, useSpring, useMotor;
	}
	public class FixedJoint : Joint { }
	public class ConfigurableJoint : Joint { public JointDrive slerpDrive; }

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) => false;
	}

	// ------------------------------------------------------------------ particles

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
	public enum ParticleSystemSimulationSpace { Local, World, Custom }

	/// <summary>Keeps its modules' values and whether it plays.</summary>
	public class ParticleSystem : Component
	{
		public struct MinMaxGradient
		{
			public Color colorMin, colorMax, color;
			public MinMaxGradient(Color color) { this.color = colorMin = colorMax = color; }
			public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; color = max; }
			public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
		}
		public struct MinMaxCurve
		{
			public float constant, constantMin, constantMax;
			public MinMaxCurve(float constant) { this.constant = constantMin = constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; constant = max; }
			public static implicit operator MinMaxCurve(float f) => new MinMaxCurve(f);
		}
		public struct Burst
		{
			public float time;
			public MinMaxCurve count;
			public int cycleCount;
			public float repeatInterval;
			public Burst(float time, short count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; }
			public Burst(float time, float count) { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; }
			public short minCount { get { return (short)count.constantMin; } set { count.constantMin = value; } }
			public short maxCount { get { return (short)count.constantMax; } set { count.constantMax = value; } }
		}
		public class MainData
		{
			public MinMaxGradient startColor = new MinMaxGradient(Color.white);
			public MinMaxCurve startSize = 1f, startSpeed = 5f, startLifetime = 5f, gravityModifier, startRotation;
			public float duration = 5f, simulationSpeed = 1f;
			public bool loop = true, playOnAwake = true;
			public int maxParticles = 1000;
			public ParticleSystemSimulationSpace simulationSpace;
		}
		public class EmissionData
		{
			public bool enabled = true;
			public MinMaxCurve rateOverTime = 10f, rateOverDistance;
			public List<Burst> bursts = new List<Burst>();
		}
		/// <summary>A view on the system's main settings, as Unity's module structs are.</summary>
		public struct MainModule
		{
			internal MainData d;
			public MinMaxGradient startColor { get { return d.startColor; } set { d.startColor = value; } }
			public MinMaxCurve startSize { get { return d.startSize; } set { d.startSize = value; } }
			public MinMaxCurve startSpeed { get { return d.startSpeed; } set { d.startSpeed = value; } }
			public MinMaxCurve startLifetime { get { return d.startLifetime; } set { d.startLifetime = value; } }
			public MinMaxCurve startRotation { get { return d.startRotation; } set { d.startRotation = value; } }
			public MinMaxCurve gravityModifier { get { return d.gravityModifier; } set { d.gravityModifier = value; } }
			public float duration { get { return d.duration; } set { d.duration = value; } }
			public float simulationSpeed { get { return d.simulationSpeed; } set { d.simulationSpeed = value; } }
			public bool loop { get { return d.loop; } set { d.loop = value; } }
			public bool playOnAwake { get { return d.playOnAwake; } set { d.playOnAwake = value; } }
			public int maxParticles { get { return d.maxParticles; } set { d.maxParticles = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return d.simulationSpace; } set { d.simulationSpace = value; } }
		}
		public struct EmissionModule
		{
			internal EmissionData d;
			public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
			public MinMaxCurve rateOverTime { get { return d.rateOverTime; } set { d.rateOverTime = value; } }
			public MinMaxCurve rateOverDistance { get { return d.rateOverDistance; } set { d.rateOverDistance = value; } }
			public float rateOverTimeMultiplier { get { return d.rateOverTime.constant; } set { d.rateOverTime = value; } }
			public int burstCount { get { return d.bursts.Count; } set { while (d.bursts.Count < value) d.bursts.Add(new Burst(0, 0f)); while (d.bursts.Count > value) d.bursts.RemoveAt(d.bursts.Count - 1); } }
			public void SetBursts(Burst[] bursts) { d.bursts = new List<Burst>(bursts); }
			public void SetBursts(Burst[] bursts, int size) { d.bursts = new List<Burst>(bursts); }
			public int GetBursts(Burst[] bursts) { d.bursts.CopyTo(0, bursts, 0, Math.Min(bursts.Length, d.bursts.Count)); return d.bursts.Count; }
			public Burst GetBurst(int index) => d.bursts[index];
			public void SetBurst(int index, Burst burst) => d.bursts[index] = burst;
		}

		public MainData m_Main = new MainData();
		public EmissionData m_Emission = new EmissionData();
		public bool m_Playing;
		public MainModule main => new MainModule { d = m_Main };
		public EmissionModule emission => new EmissionModule { d = m_Emission };
		public bool isPlaying => m_Playing;
		public bool isStopped => !m_Playing;
		public bool isEmitting => m_Playing;
		public int particleCount => 0;
		public void Play() => Play(true);
		public void Play(bool withChildren) { m_Playing = true; }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { m_Playing = false; }
		public void Stop(bool withChildren, ParticleSystemStopBehavior behavior) { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public void Simulate(float t) { }
		public bool IsAlive() => m_Playing;
		public bool IsAlive(bool withChildren) => m_Playing;
	}

	public class ParticleSystemRenderer : Renderer { }

	/// <summary>Removed from Unity in 2019; kept as a plain holder for the old scripts that name it.</summary>
	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = Color.white;
		public Rect pixelInset;
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public bool overrideSorting, pixelPerfect;
		public Camera worldCamera;
		public RenderMode renderMode;
		public float scaleFactor = 1f;
		public static void ForceUpdateCanvases() { }
	}
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}
	public class CanvasRenderer : Component
	{
		public float m_Alpha = 1f;
		public void SetAlpha(float alpha) { m_Alpha = alpha; }
		public float GetAlpha() => m_Alpha;
		public void SetColor(Color c) { }
	}
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => true;
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => true;
	}
}
