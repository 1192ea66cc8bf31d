/*
 * Dresses and poses a bike-and-rider model. Awake turns the two inspector pose arrays into lookup
 * dictionaries. Init then takes a map of equipped cards keyed by slot name, applies each card's
 * diffuse, normal map, colour and mesh to the matching materials and mesh filters, and sets
 * builded. SetAnimPose drives the bike and rider Animators from an Anim value and may start a
 * short coroutine that picks a random variant. Last, it snaps either model onto a preset transform
 * when one is registered for that pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class BikeBuilder : MonoBehaviour
{
    public enum Show
    {
        BOTH,
        Bike,
        Rider
    }

    public enum Anim
    {
        NONE,

        // Bike and Rider
        Default,
        Menu,
        
        // Rider
        MenuRider,
        EquipSuit,
        EquipHelmet,
        EquipBoots,
        NoRider,  // Bike
        NoBike,   // Rider

        // Matchmaking
        Matchmaking,
        MatchmakingOpp,
        
        Surfer,
        Lose,
        RiderAndBike,
    }

    public enum Type
    {
        NONE,
        Player,
        Opponent,
    }

    /// <summary>
    /// Pairs a mesh filter with the equipped-card key whose card supplies its mesh in
    /// AssignTexture.
    /// </summary>
    [System.Serializable]
    struct MeshChange
    {
        public MeshFilter meshFilter;
        public string idEquip;
    }

    /// <summary>
    /// Serializable key/value pair, since the inspector cannot show a Dictionary; Awake converts
    /// arrays of these into poseRiderPos and poseBikePos.
    /// </summary>
    [System.Serializable]
    struct PoseTransformDictionaryItem
    {
        public Anim key;
        public Transform value;
    }

    public Type type;

    [SerializeField]
    MeshRenderer[] renderers;
    [SerializeField]
    SkinnedMeshRenderer[] skinnedRenderers;
    [SerializeField]
    MeshChange[] meshes;

    [SerializeField]
    Animator animatorBike;
    [SerializeField]
    PoseTransformDictionaryItem[] poseBikePosInspector;
    [SerializeField]
    Animator animatorRider;
    [SerializeField]
    PoseTransformDictionaryItem[] poseRiderPosInspector;
    
    /// <summary>
    /// Filled in Awake from the inspector arrays and read at the end of SetAnimPose; a pose with no
    /// entry leaves that model's transform where it is.
    /// </summary>
    Dictionary<Anim, Transform> poseRiderPos;
    Dictionary<Anim, Transform> poseBikePos;

    /// <summary>
    /// Set true once Init has applied the equipped cards; nothing in this class resets it.
    /// </summary>
    [HideInInspector]
    public bool builded;

    void Awake()
    {
        poseRiderPos = ExtractPoseDictionary(poseRiderPosInspector);
        poseBikePos = ExtractPoseDictionary(poseBikePosInspector);
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a repeated key, so each Anim may appear at most
    /// once per inspector array; an entry with a null Transform is still stored and is skipped
    /// later in SetAnimPose.
    /// </summary>
    Dictionary<Anim, Transform> ExtractPoseDictionary(PoseTransformDictionaryItem[] array)
    {
        Dictionary<Anim, Transform> dictionary = new Dictionary<Anim, Transform>();
        for(int i = 0; i < array.Length; i++) {
            dictionary.Add(array[i].key, array[i].value);
        }
        return dictionary;
    }

    /// <summary>
    /// equippedCards is keyed by slot names that must match the material name segments and
    /// MeshChange.idEquip values; Card.Equipped resolves each key to the card whose assets are
    /// applied.
    /// </summary>
    public void Init(Dictionary<string, string> equippedCards)
    {
        Debug.Log("[BIKE BUILDER] Bike '" + name + "' customization:\n" + equippedCards.Log(" : "));

        AssignTexture(equippedCards, renderers);
        AssignTexture(equippedCards, skinnedRenderers);

        builded = true;
    }

    /// <summary>
    /// Generic over Renderer so one body serves both the MeshRenderer and SkinnedMeshRenderer
    /// arrays. A material's key is the text after the first separator in its name, e.g.
    /// 'a&lt;sep&gt;Frame&lt;sep&gt;b' gives 'Frame'; a name without the separator makes index 1
    /// throw. A missing key only logs an error and leaves that material as it was.
    /// </summary>
    void AssignTexture<T>(Dictionary<string, string> equippedCards, T[] renderers) where T : Renderer
    {
        for(int k = 0; k < renderers.Length; k++) {
            for(int i = 0; i < renderers[k].materials.Length; i++) {
                var matName = renderers[k].materials[i].name.Split(Card.Data.separatorMatName)[1];
                if(equippedCards.ContainsKey(matName)) {
                    renderers[k].materials[i].mainTexture = Card.Equipped(equippedCards, matName).GetDiffuse();
                    renderers[k].materials[i].SetTexture("_BumpMap", Card.Equipped(equippedCards, matName).GetNormal());
                    renderers[k].materials[i].color = Card.Equipped(equippedCards, matName).GetColor();
                }
                else {
                    Debug.LogError("[BIKE BUILDER] Equipped cards did not contain key '" + matName + "'.");
                }
            }
        }
        // The mesh swap sits inside this method, so it runs once per AssignTexture call, which is
        // twice per Init.
        for(int s = 0; s < meshes.Length; s++) {
            if(equippedCards.ContainsKey(meshes[s].idEquip)) {
                meshes[s].meshFilter.mesh = Card.Equipped(equippedCards, meshes[s].idEquip).GetMesh();
            }
            else {
                Debug.LogError("[BIKE BUILDER] Equipped cards did not contain key '" + meshes[s].idEquip + "'.");
            }
        }
    }

    /// <summary>
    /// Every call first sets a baseline (both models active, bike animator enabled with movement 1
    /// and zero local rotation) so settings from the previous pose do not carry over; the switch
    /// then overrides parts of it. NONE has no case and keeps only the baseline.
    /// </summary>
    public void SetAnimPose(Anim pose)
    {
        animatorBike.gameObject.SetActive(true);
        animatorBike.enabled = true;
        animatorBike.SetFloat("movement", 1);
        animatorBike.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
        animatorRider.gameObject.SetActive(true);
        switch(pose)
        {
            case Anim.Default:
            animatorBike.SetTrigger("default");
            // The bike animator is disabled right after the trigger, so the model holds this fixed
            // rotation instead of being driven by the Animator.
            animatorBike.enabled = false;
            animatorBike.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 180f, 0f));
            animatorRider.SetTrigger("default");
            break;

            case Anim.Menu:
            animatorBike.SetTrigger("menu");
            animatorRider.SetTrigger("menu");
            break;

            case Anim.MenuRider:
            animatorBike.SetTrigger("menu");
            animatorBike.SetFloat("movement", 0);
            // Skips the trigger while the rider is already in that state on layer 0, so repeated
            // calls do not restart the clip.
            if(!animatorRider.GetCurrentAnimatorStateInfo(0).IsName("menurider")) {
                animatorRider.SetTrigger("menurider");
            }
            break;

            case Anim.RiderAndBike:
            animatorBike.SetTrigger("menu");
            animatorBike.SetFloat("movement", 0);
            if(!animatorRider.GetCurrentAnimatorStateInfo(0).IsName("menurider")) {
                animatorRider.SetTrigger("menurider");
            }
            break;

            case Anim.NoRider:
            animatorRider.gameObject.SetActive(false);
            animatorBike.SetFloat("movement", 0);
            break;

            case Anim.NoBike:
            animatorBike.gameObject.SetActive(false);
            break;

            case Anim.EquipSuit:
            animatorBike.SetTrigger("menu");
            animatorBike.SetFloat("movement", 0);
            // Same guard as MenuRider; the random-variant coroutine starts only when the equip
            // clip is newly triggered.
            if(!animatorRider.GetCurrentAnimatorStateInfo(0).IsName("equip_suit")) {
                animatorRider.SetTrigger("equip_suit");
                StartCoroutine(AnimRandom(0, 2));
            }
            break;

            case Anim.EquipHelmet:
            animatorBike.SetTrigger("menu");
            animatorBike.SetFloat("movement", 0);
            if(!animatorRider.GetCurrentAnimatorStateInfo(0).IsName("equip_helmet")) {
                animatorRider.SetTrigger("equip_helmet");
                StartCoroutine(AnimRandom(0, 2));
            }
            break;

            case Anim.EquipBoots:
            animatorBike.SetTrigger("menu");
            animatorBike.SetFloat("movement", 0);
            if(!animatorRider.GetCurrentAnimatorStateInfo(0).IsName("equip_boots")) {
                animatorRider.SetTrigger("equip_boots");
                StartCoroutine(AnimRandom(0, 2));
            }
            break;

            case Anim.Matchmaking:
            animatorBike.SetTrigger("menu");
            animatorBike.SetFloat("movement", 0);
            // Unlike the equip poses, these trigger unconditionally, so each call restarts the
            // animation and rolls a new random value.
            animatorRider.SetTrigger("matchmaking");
            StartCoroutine(AnimRandom(0, 2));
            break;

            case Anim.MatchmakingOpp:
            animatorBike.SetTrigger("menu");
            animatorBike.SetFloat("movement", 0);
            animatorRider.SetTrigger("matchmakingopp");
            StartCoroutine(AnimRandom(0, 2));
            break;

            case Anim.Surfer:
            animatorBike.SetTrigger("menu");
            animatorBike.SetFloat("movement", 0);
            animatorRider.SetTrigger("surfer");
            StartCoroutine(AnimRandom(0, 2));
            break;

            case Anim.Lose:
            animatorBike.SetTrigger("menu");
            animatorBike.SetFloat("movement", 0);
            animatorRider.SetTrigger("lose");
            StartCoroutine(AnimRandom(0, 2));
            break;
        }
        // Runs after the switch for every pose; the null check also covers a Transform slot left
        // empty in the inspector.
        if(poseRiderPos.ContainsKey(pose) && poseRiderPos[pose] != null) {
            animatorRider.transform.position = poseRiderPos[pose].position;
            animatorRider.transform.rotation = poseRiderPos[pose].rotation;
        }
        if(poseBikePos.ContainsKey(pose) && poseBikePos[pose] != null) {
            animatorBike.transform.position = poseBikePos[pose].position;
            animatorBike.transform.rotation = poseBikePos[pose].rotation;
        }
    }

    /// <summary>
    /// Random.Range with ints excludes max, so (0, 2) yields 0 or 1, which the Animator receives as
    /// the float 0 or 1 after the wait.
    /// </summary>
    System.Collections.IEnumerator AnimRandom(int min, int max)
    {
        yield return CoroutineOptimization.WaitSeconds05;
        animatorRider.SetFloat("random", Random.Range(min, max));
    }
}
