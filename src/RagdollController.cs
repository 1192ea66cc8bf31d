/*
 * Switches a humanoid character between animator-driven and physics-driven (ragdoll) motion, then
 * blends it back to the animation. Awake collects the child colliders as body parts, reads each
 * tracked joint's authored limits and defines stiffer ones for ragdoll time. The public SetRagdoll
 * calls go through the private Ragdolled setter, which moves the state from Animated to Ragdolled
 * and then to BlendToAnim. Going ragdoll turns off the animator, detaches the object from its
 * parent and makes the bodies non-kinematic, and an optional impulse is spread over the hit bone,
 * spine and chest. Getting up makes the bodies kinematic again and stores their pose, and
 * LateUpdate fades from that pose to the animation over the get-up time, then returns to Animated
 * and raises onRagdollEnd.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class RagdollController : MonoBehaviour
{

    [Header("Ragdoll control parameters")]
    // Use this prefix to avoid adding particular body parts to the ragdoll joints list
    [SerializeField]string modelPrefix;
    // Time used to blend from the ragdoll back to the animation
    [SerializeField] float ragdollGetUpTime = 0.5f;

    [Header("Scene references")]
    // Avatar (grandparent)
    [SerializeField]Transform modelTransform;
    // Animator (parent)
    [SerializeField]Animator animator;
    // Main gameobject Rigidbody (mid-parent)
    [SerializeField]Rigidbody mainRigidbody;
    // Main gameobject Collider (mid-parent)
    [SerializeField]Collider mainCollider;

    // Character's joints references
    [SerializeField]Transform head;
    [SerializeField]Transform neck;
    [SerializeField]Transform chest;
    [SerializeField]Transform spine;
    [SerializeField]Transform armR;
    [SerializeField]Transform armL;
    [SerializeField]Transform forearmR;
    [SerializeField]Transform forearmL;
    [SerializeField]Transform handR;
    [SerializeField]Transform handL;
    [SerializeField]Transform pelvis;
    [SerializeField]Transform thighR;
    [SerializeField]Transform thighL;
    [SerializeField]Transform kneeR;
    [SerializeField]Transform kneeL;
    [SerializeField]Transform footR;
    [SerializeField]Transform footL;

    // Exposed getters for some references from another scripts
    public Transform Head {
        get {
            return head;
        }
    }

    /// <summary>
    /// Invoked once when the get-up blend reaches the animated pose; when it is null nothing is
    /// notified.
    /// </summary>
    public System.Action onRagdollEnd;

    /// <summary>
    /// Layer given to each body-part collider while animated; layerRagdoll replaces it while the
    /// physics bodies are active.
    /// </summary>
    [SerializeField]int layerAnimated = 12;
    [SerializeField]int layerRagdoll = 13;

    /// <summary>
    /// Parent and local pose captured when ragdolling starts, so RagdollGetUp can reattach the
    /// object where it was.
    /// </summary>
    Transform originalParent;
    Vector3 originalParentedPos;
    Quaternion originalParentedRot;

    bool inRagdoll = false;
    /// <summary>
    /// Null until the first EnableRagdollComponents call, which triggers the collider scan that
    /// fills ragdollBodyParts.
    /// </summary>
    Collider[] allColliders;

    RagdollState ragdollState;

    /// <summary>
    /// World positions of the hips, the head and the midpoint of both feet, taken at the moment the
    /// ragdoll is switched off.
    /// </summary>
    Vector3 ragdolledHipPosition, ragdolledHeadPosition, ragdolledFeetPosition;

    /// <summary>
    /// Duration used for the current get-up, set by SetRagdoll from the caller or from
    /// ragdollGetUpTime; ragdollGetUpTimer counts down from it in LateUpdate.
    /// </summary>
    float ragdollGetUpTimeUsed = 0.5f;
    float ragdollGetUpTimer = 0f;
    float ragdollImpactForceMax = 120f;

    // Physical joint limits
    JointLimits jointLimitsHeadStiff;
    JointLimits jointLimitsArmRStiff;
    JointLimits jointLimitsArmLStiff;
    JointLimits jointLimitsForearmRStiff;
    JointLimits jointLimitsForearmLStiff;

    // Animated joint limits
    JointLimits jointLimitsHead;
    /// <summary>
    /// Filled in Awake from the joints' authored limits before any limit is changed, and written
    /// back by EnableRagdollComponents(true).
    /// </summary>
    JointLimits jointLimitsNeck;
    JointLimits jointLimitsArmR;
    JointLimits jointLimitsArmL;
    JointLimits jointLimitsForearmR;
    JointLimits jointLimitsForearmL;

    // Character joints
    CharacterJoint jointHead;
    CharacterJoint jointNeck;
    CharacterJoint jointArmR;
    CharacterJoint jointArmL;
    CharacterJoint jointForearmR;
    CharacterJoint jointForearmL;


    /// <summary>
    /// One entry per selected child collider, filled once by GetColliders and shared by the enable,
    /// blend and lookup steps.
    /// </summary>
    List<RagdollJoint> ragdollBodyParts = new List<RagdollJoint>();

    public RagdollState RagdollStateNow {
        get {
            return ragdollState;
        }
    }

    /// <summary>
    /// True only in the Ragdolled state, so it reads false while still blending back to the
    /// animation. The private setter drives the transitions and ignores requests that do not match
    /// the current state.
    /// </summary>
    public bool Ragdolled {
        get {
            return ragdollState == RagdollState.Ragdolled;
        }
        private set {
            if(value) {
                // Ragdolling
                if(ragdollState == RagdollState.Animated) {
                    // Order matters below: EnableRagdollComponents(true) first writes the authored
                    // limits, then these calls overwrite them, so ragdolled joints end up with the
                    // stiff set.
                    Debug.Log("[RAGDOLL COMPONENT] Ragdoll ACTIVE on: " + transform.root.name + " -> " + gameObject.name);
                    // Enable ragdoll
                    EnableRagdollComponents(true);
                    // Set physical joint limits
                    SetJointLimits(ref jointHead, jointLimitsHeadStiff);
                    SetJointLimits(ref jointNeck, jointLimitsHeadStiff);
                    SetJointLimits(ref jointArmR, jointLimitsArmRStiff);
                    SetJointLimits(ref jointArmL, jointLimitsArmLStiff);
                    SetJointLimits(ref jointForearmR, jointLimitsForearmRStiff);
                    SetJointLimits(ref jointForearmL, jointLimitsForearmLStiff);
                    // Disable main animator component
                    animator.enabled = false;
                    // Set ragdoll state
                    ragdollState = RagdollState.Ragdolled;
                    // Unparent from current parent in order to be animated by the ragdoll itself
                    originalParent = transform.parent;
                    originalParentedPos = transform.localPosition;
                    originalParentedRot = transform.localRotation;
                    // SetParent(null) keeps the world pose, so the body stays where it is but no
                    // longer follows its old parent while physics moves it.
                    transform.SetParent(null);
                    // Store local pos of each bodypart
                    foreach (var item in ragdollBodyParts)
                    {
                        // Offsets are taken from the original parent's world position, read before
                        // the unparenting takes effect on it; without a parent they are world
                        // positions.
                        item.storedLocalPos = item.transform.position - (originalParent ? originalParent.transform.position : Vector3.zero);
                    }
                }
            } else {
                // Getting up
                if(ragdollState == RagdollState.Ragdolled) {
                    // Disable ragdoll
                    EnableRagdollComponents(false);
                    // Setup timer
                    ragdollGetUpTimer = ragdollGetUpTimeUsed;
                    // Enable animator
                    animator.enabled = true;
                    // Set the ragdoll state as blending to animation
                    ragdollState = RagdollState.BlendToAnim;
                    // Store physical position for each physical bodypart
                    foreach (var item in ragdollBodyParts)
                    {
                        // World pose of each part at the moment physics stops; RagdollGetUp blends
                        // from this pose to the animation.
                        item.storedRotation = item.transform.rotation;
                        item.storedPosition = item.transform.position;
                    }
                    // Store useful positions for replaying
                    ragdolledFeetPosition = 0.5f*(animator.GetBoneTransform(HumanBodyBones.LeftFoot).position+animator.GetBoneTransform(HumanBodyBones.RightFoot).position);
                    ragdolledHeadPosition = animator.GetBoneTransform(HumanBodyBones.Head).position;
                    ragdolledHipPosition = animator.GetBoneTransform(HumanBodyBones.Hips).position;
                    Debug.Log("[RAGDOLL COMPONENT] Ragdoll getting up on: " + transform.root.name + " -> " + gameObject.name);
                }
            }
        }
    }

    /// <summary>
    /// The impact defaults to zero, which turns the ragdoll on without any impulse.
    /// </summary>
    public void SetRagdollOn(Vector3 impact = default(Vector3)) {
        SetRagdoll(true, impact);
    }

    /// <summary>
    /// A negative get-up time, the default, falls back to ragdollGetUpTime.
    /// </summary>
    public void SetRagdollOff(float getUpTime = -1f) {
        SetRagdoll(false, default(Vector3), getUpTime);
    }


    /// <summary>
    /// Turning on acts only when not already Ragdolled, and always aims the impact at the head
    /// bone. Turning off records the get-up duration before the setter starts the blend: getUpTime
    /// -1 uses ragdollGetUpTime (0.5 by default), while 0 makes the blend finish on the next
    /// LateUpdate.
    /// </summary>
    public void SetRagdoll(bool active, Vector3 impact = default(Vector3), float getUpTime = -1f) {
        if(active) {
            if(!Ragdolled) {
                GoRagdoll(impact, HumanBodyBones.Head);
            }
        } else {
            // Set ragdoll off
            ragdollGetUpTimeUsed = getUpTime >= 0f ? getUpTime : ragdollGetUpTime;
            Ragdolled = false;
        }
    }

    /// <summary>
    /// Overload that aims the impact at the chest bone.
    /// </summary>
    void GoRagdoll(Vector3 impactForce)
    {
        GoRagdoll(impactForce, HumanBodyBones.Chest);
    }

    /// <summary>
    /// The setter runs first so the rigidbodies are non-kinematic when the impulse is added. The
    /// force is split 60/20/20: an impact of (0, 0, 10) puts 6 on the hit bone and 2 each on spine
    /// and chest, the last two applied at the hit bone's position so they also add torque. Each
    /// bone needs a body-part entry with the same GameObject name for the rigidbody lookup to find
    /// it.
    /// </summary>
    void GoRagdoll(Vector3 impactForce, HumanBodyBones impactBodyPart) {

        // Set ragdoll state
        Ragdolled = true;
        // Apply impact
        if(impactForce.magnitude > 0f) {
            Transform impactBodyTransform = animator.GetBoneTransform(impactBodyPart);
            GetRagdollRigidbody(impactBodyTransform.name).AddForce(impactForce*0.6f, ForceMode.Impulse);
            GetRagdollRigidbody(spine.name).AddForceAtPosition(impactForce*0.2f, impactBodyTransform.position, ForceMode.Impulse);
            GetRagdollRigidbody(chest.name).AddForceAtPosition(impactForce*0.2f, impactBodyTransform.position, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// Order matters: the first EnableRagdollComponents call builds the body-part list and makes
    /// every part a kinematic trigger, and the authored limits are read before any SetJointLimits
    /// call changes them.
    /// </summary>
    void Awake()
    {
        // Get components in children => Make it easier to including bones and avoid anoing errors
        EnableRagdollComponents(false);

        // Get the character joints 
        jointHead = head.GetComponent<CharacterJoint>();
        jointNeck = neck.GetComponent<CharacterJoint>();
        jointArmR = armR.GetComponent<CharacterJoint>();
        jointArmL = armL.GetComponent<CharacterJoint>();
        jointForearmR = forearmR.GetComponent<CharacterJoint>();
        jointForearmL = forearmL.GetComponent<CharacterJoint>();

        // Get the animated joint limits
        jointLimitsHead = GetJointLimits(jointHead);
        jointLimitsNeck = GetJointLimits(jointNeck);
        jointLimitsArmR = GetJointLimits(jointArmR);
        jointLimitsArmL = GetJointLimits(jointArmL);
        jointLimitsForearmR = GetJointLimits(jointForearmR);
        jointLimitsForearmL = GetJointLimits(jointForearmL);

        // Define the physical joints limits
        jointLimitsHeadStiff = new JointLimits(-20f, 20f, 0f, 0f);
        // Arguments are low twist, high twist, swing1 and swing2 in degrees; the arms mirror each
        // other (right -50..100, left -100..50), and the head and forearms get no swing.
        jointLimitsArmRStiff = new JointLimits(-50f, 100f, 50f, 0f);
        jointLimitsArmLStiff = new JointLimits(-100f, 50f, 50f, 0f);
        jointLimitsForearmRStiff = new JointLimits(-100f, -20f, 0f, 0f);
        jointLimitsForearmLStiff = new JointLimits(20f, 100f, 0f, 0f);
    }

    /// <summary>
    /// Runs after the animator has written this frame's pose, so the blend in RagdollGetUp
    /// overrides the animated transforms.
    /// </summary>
    void LateUpdate()
    {
        if(ragdollState == RagdollState.BlendToAnim) {
            // Ragdolled mode finished
            ragdollGetUpTimer -= Time.deltaTime;
            RagdollGetUp();
        }
    }

    /// <summary>
    /// timeValue runs from 1 at the start of get-up to 0 at the end; with 0.5 s, after 0.25 s the
    /// timer is 0.25 and timeValue 0.5, halfway between stored physical pose and animation. A zero
    /// duration yields 0 at once, since InverseLerp returns 0 when both ends match.
    /// </summary>
    void RagdollGetUp()
    {
        // Prepare wish value
        float timeValue = Mathf.InverseLerp(0f, ragdollGetUpTimeUsed, ragdollGetUpTimer);
        timeValue = Mathf.Clamp01(timeValue);

        // Reparent to last parent in order to starts animating the character as before
        if(transform.parent == null) {
            // Runs once per get-up, because after reattaching the parent is no longer null; if
            // there was no original parent it repeats every frame. The saved local pose puts the
            // object back where it sat before ragdolling.
            transform.SetParent(originalParent);
            transform.localPosition = originalParentedPos;
            transform.localRotation = originalParentedRot;
        }
        
        // Animate each physical bodypart to the given animation
        foreach (var item in ragdollBodyParts)
        {
            // Exclude parent
            if(item.transform != transform) {
                
                // Only the hips have their position blended; the other parts follow through their
                // rotations and the hierarchy.
                if(item.transform == animator.GetBoneTransform(HumanBodyBones.Hips)) {
                    Debug.DrawLine(item.transform.position, item.storedPosition, Color.cyan);
                    item.transform.position = Vector3.Lerp(item.transform.position, item.storedPosition, timeValue);
                }
                // Blend to the animation rotation
                item.transform.rotation = Quaternion.Slerp(item.transform.rotation, item.storedRotation, timeValue);
            }
        }

        // Get up position
        if(timeValue == 0f) {
            // Exactly zero is reached because the timer goes negative and Clamp01 pins timeValue
            // to 0; onRagdollEnd fires once, since the state then leaves BlendToAnim.
            ragdollState = RagdollState.Animated;
            Debug.Log("[RAGDOLL COMPONENT] Ragdoll STOPPED on: " + transform.root.name + " -> " + gameObject.name);
            if(onRagdollEnd != null)
                onRagdollEnd();
        }
    }

    /// <summary>
    /// Makes a kinematic, gravity-free GameObject at position, rotated like the body part and
    /// parented to parent, joined to that part's rigidbody with every limit and bounciness at zero.
    /// The rigidbody read after AddComponent is the one Unity adds because a joint requires a
    /// Rigidbody.
    /// </summary>
    GameObject CreateRagdollAnchor(string anchorName, Transform bodyPartToAnchor, Vector3 position, Transform parent)
    {
        // Create invisible anchor
        SoftJointLimit noLimit = new SoftJointLimit();
        float init = 0f;
        noLimit.bounciness = init;
        noLimit.contactDistance = init;
        noLimit.limit = init;
        GameObject anchor = new GameObject(anchorName);
        anchor.transform.position = position;
        anchor.transform.rotation = bodyPartToAnchor.rotation;
        anchor.transform.SetParent(parent);
        CharacterJoint anchorJoint = anchor.AddComponent<CharacterJoint>();
        Rigidbody anchorRigidbody = anchor.GetComponent<Rigidbody>();
        anchorRigidbody.isKinematic = true;
        anchorRigidbody.useGravity = false;
        // Set this joint as physical but without bounciness or friction, so it can be kinematic on runtime
        anchorJoint.swing2Limit = anchorJoint.swing1Limit = anchorJoint.highTwistLimit = anchorJoint.lowTwistLimit = noLimit;
        anchorJoint.connectedBody = bodyPartToAnchor.GetComponent<Rigidbody>();
        return anchor;
    }

    /// <summary>
    /// Sets each body part for physics (enable true) or animation: off means kinematic bodies and
    /// enabled trigger colliders on layerAnimated; on means dynamic bodies and solid colliders on
    /// layerRagdoll. Enabling also restores the authored limits, which the Ragdolled setter then
    /// overrides. The list is built only when allColliders is null or the list is empty.
    /// </summary>
    void EnableRagdollComponents(bool enable)
    {
        // Get colliders if needed
        if(allColliders == null || ragdollBodyParts == null || ragdollBodyParts.Count <= 0) {

            FindRigidbodiesColliders();
        }

        if(enable) {
            // Set animated joint limits
            SetJointLimits(ref jointHead, jointLimitsHead);
            SetJointLimits(ref jointNeck, jointLimitsNeck);
            SetJointLimits(ref jointArmR, jointLimitsArmR);
            SetJointLimits(ref jointArmL, jointLimitsArmL);
            SetJointLimits(ref jointForearmR, jointLimitsForearmR);
            SetJointLimits(ref jointForearmL, jointLimitsForearmL);
        }

        // Rigidbodies
        foreach (var item in ragdollBodyParts)
        {
            item.rigidbody.isKinematic = !enable;
            item.collider.gameObject.layer = enable ? layerRagdoll : layerAnimated;
            item.collider.enabled = true;
            item.collider.isTrigger = !enable;
            // Create reference component, once per body part
            ReferenceClass refClass = item.transform.gameObject.GetComponent<ReferenceClass>();
            if(!refClass)
                refClass = item.transform.gameObject.AddComponent<ReferenceClass>();
            // Repoints the reference on every call, including parts whose component already
            // existed.
            refClass.SetReference(this);
        }
    }

    JointLimits GetJointLimits(CharacterJoint joint)
    {
        // Reads only the limit angles; bounciness and the other soft-limit settings are not kept.
        return new JointLimits(joint.lowTwistLimit.limit, joint.highTwistLimit.limit, joint.swing1Limit.limit, joint.swing2Limit.limit);
    }

    /// <summary>
    /// Each limit is a struct, so it is built in temp and assigned whole; reusing temp works
    /// because assignment copies it. Bounciness and contact distance go back to zero on every call.
    /// </summary>
    void SetJointLimits(ref CharacterJoint joint, JointLimits jl)
    {
        SoftJointLimit temp = new SoftJointLimit();

        temp.limit = jl.lowTwistLimit;
        joint.lowTwistLimit = temp;

        temp.limit = jl.highTwistLimit;
        joint.highTwistLimit = temp;

        temp.limit = jl.swing1Limit;
        joint.swing1Limit = temp;

        temp.limit = jl.swing2Limit;
        joint.swing2Limit = temp;
    }


    void FindRigidbodiesColliders()
    {
        // Get colliders directly  
        GetColliders();
    }

    void GetColliders()
    {
        // Appends to ragdollBodyParts rather than replacing it, so it relies on being called only
        // while the list is empty. The rigidbody comes from the collider's own GameObject and may
        // be null.
        allColliders = GetComponentsInChildren<Collider>();
        // Get colliders and build ragdoll bodypart elements
        for (int i = 0; i < allColliders.Length; i++)
        {
            // Include non collider2d colliders when there is no prefix, otherwise only prefixed gameobjects
            if((allColliders[i].GetType() != typeof(Collider2D) && string.IsNullOrEmpty(modelPrefix)) || 
                allColliders[i].gameObject.name.Contains(modelPrefix)) {
                ragdollBodyParts.Add(new RagdollJoint(allColliders[i].transform, allColliders[i], allColliders[i].transform.GetComponent<Rigidbody>()));
            } 
        }
    }

    /// <summary>
    /// Linear search by GameObject name; returns the first match, or null when no body part has
    /// that name.
    /// </summary>
    Rigidbody GetRagdollRigidbody(string gameObjName)
    {
        foreach (var item in ragdollBodyParts)
        {
            if(item.rigidbody.name == gameObjName) {
                return item.rigidbody;
            }
        }
        return null;
    }

    /// <summary>
    /// Same name search as GetRagdollRigidbody, but returns the collider.
    /// </summary>
    Collider GetRagdollCollider(string gameObjName)
    {
        foreach (var item in ragdollBodyParts)
        {
            if(item.collider.name == gameObjName) {
                return item.collider;
            }
        }
        return null;
    }

    /// <summary>
    /// Plain holder of the four CharacterJoint angle limits in degrees, in the constructor's order.
    /// </summary>
    public class JointLimits 
    {
        public float lowTwistLimit;
        public float highTwistLimit;
        public float swing1Limit;
        public float swing2Limit;

        public JointLimits(float lowTwistLimit, float highTwistLimit, float swing1Limit, float swing2Limit)
        {
            this.lowTwistLimit = lowTwistLimit;
            this.highTwistLimit = highTwistLimit;
            this.swing1Limit = swing1Limit;
            this.swing2Limit = swing2Limit;
        }   
    }
}

/// <summary>
/// Just stores a bunch of info of each body part of the ragdoll
/// </summary>
public class RagdollJoint {
    public GameObject gameObject;
    public Transform transform;
    public Collider collider;
    public Rigidbody rigidbody;
    /// <summary>
    /// World rotation at construction; MakeAlive can restore it.
    /// </summary>
    public Quaternion initialRotation;
    /// <summary>
    /// Written by the controller: storedPosition and storedRotation when the ragdoll is turned off,
    /// storedLocalPos when it is turned on.
    /// </summary>
    public Vector3 storedPosition;
    public Vector3 storedLocalPos;
    public Quaternion storedRotation;

    public RagdollJoint(Transform transform, Collider collider, Rigidbody rigidbody)
    {
        this.gameObject = transform.gameObject;
        this.transform = transform;
        this.collider = collider;
        this.rigidbody = rigidbody;
        initialRotation = transform.rotation;
        storedPosition = Vector3.zero;
        storedRotation = Quaternion.identity;
        storedLocalPos = Vector3.zero;
    }

    /// <summary>
    /// Deactivates ragdoll rigidbody and collider
    /// </summary>
    /// <param name="layerTarget"> Layer to be affected. </param>
    public void MakeAlive(int layerTarget = int.MinValue, bool applyInitialRotation = false)
    {
        // Same end state as the controller's animated mode: a kinematic body and an enabled
        // trigger collider.
        rigidbody.isKinematic = true;
        collider.enabled = true;
        collider.isTrigger = true;
        // A negative layerTarget, such as the int.MinValue default, leaves the layer unchanged.
        if(layerTarget >= 0)
            collider.gameObject.layer = layerTarget;
        if(applyInitialRotation)
            transform.rotation = initialRotation;
    }

    /// <summary>
    /// Activates ragdoll rigidbody and collider
    /// </summary>
    /// <param name="layerTarget"> Layer to be affected. </param>
    /// <param name="tagChange"> Tag to be assigned. </param>
    public void MakeRagdoll(string rootName, int layerTarget = int.MinValue, string tagChange = "", RigidbodyConstraints rootCostraints = RigidbodyConstraints.None) {
        rigidbody.isKinematic = false;
        // Constraints change only on the body whose name contains rootName; an empty tagChange or
        // a negative layerTarget leaves the tag or layer alone.
        if(rigidbody.name.Contains(rootName)) {
            rigidbody.constraints = rootCostraints;            
        }
        collider.enabled = true;
        collider.isTrigger = false;
        if(!string.IsNullOrEmpty(tagChange))
            collider.gameObject.tag = tagChange;
        if(layerTarget >= 0)
            collider.gameObject.layer = layerTarget;
    }

    /// <summary>
    /// Static name lookup over a given list; returns null for an empty list or when nothing
    /// matches.
    /// </summary>
    public static Rigidbody GetRagdollRigidbody(string objName, List<RagdollJoint> ragdoll)
    {
        if(ragdoll.Count > 0) {
            foreach (var item in ragdoll)
            {
                if(item.rigidbody.name == objName) {
                    return item.rigidbody;
                }
            }
        }
        return null;
    }
}
