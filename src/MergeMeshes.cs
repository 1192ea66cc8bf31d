/*
 * Bakes several MeshFilters into one combined mesh and hides the sources. Without a material, the
 * component merges its own list at once into its first filter. With a material, every instance
 * sharing it adds its filters to a static per-material entry. A single coroutine, started by
 * whichever instance gets there first, then merges all entries at the end of the frame and clears
 * the shared state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MergeMeshes : MonoBehaviour
{
    [SerializeField]
    Material mat;
    [SerializeField]
    MeshFilter[] meshToMerge;

    /// <summary>
    /// Shared by all instances until MergeCoroutine resets it; an entry's output is the first
    /// filter of the first instance that registered that material.
    /// </summary>
    static Dictionary<Material, CombineData> combineDict = new Dictionary<Material, CombineData>();
    /// <summary>
    /// Non-null while a merge is pending, so later instances only add their meshes.
    /// </summary>
    static IEnumerator mergeCoroutine = null;

    public class CombineData
    {
        public MeshFilter combineOUTPUT;
        public List<MeshFilter> combineINPUT;

        public CombineData(MeshFilter meshTarget)
        {
            combineINPUT = new List<MeshFilter>();

            if (combineOUTPUT == null)
            {
                combineOUTPUT = meshTarget;
            }
        }
    }

    CombineData ThisCombine
    {
        // Throws if mat has no entry; Start adds the entry before reading it here.
        get  { return combineDict[mat]; }
    }

    private void Start()
    {
        if (meshToMerge.Length <= 0)
            return;

        if (mat == null)
        {
            CombineInstance[] combine = new CombineInstance[meshToMerge.Length];
            for (int i = 0; i < meshToMerge.Length; i++)
            {
                combine[i] = new CombineInstance
                {
                    mesh = meshToMerge[i].sharedMesh,
                    transform = meshToMerge[i].transform.localToWorldMatrix
                };
                meshToMerge[i].gameObject.SetActive(false);
            }
            CombineMeshes(meshToMerge[0], combine);
        }
        else
        {
            if (!combineDict.ContainsKey(mat))
            {
                combineDict.Add(mat, new CombineData(meshToMerge[0]));
            }

            for (int i = 0; i < meshToMerge.Length; i++)
            {
                ThisCombine.combineINPUT.Add(meshToMerge[i]);
            }
            if (mergeCoroutine == null)
            {
                mergeCoroutine = MergeCoroutine();
                StartCoroutine(mergeCoroutine);
            }
        }            
    }

    IEnumerator MergeCoroutine()
    {
        // Waiting for the frame's end lets every instance whose Start runs this frame register
        // before anything is merged.
        yield return CoroutineOptimization.WaitEndFrame;
        foreach (KeyValuePair<Material, CombineData> pair in combineDict)
        {
            List<CombineInstance> combine = new List<CombineInstance>();

            foreach (var mesh in pair.Value.combineINPUT)
            {
                combine.Add(new CombineInstance
                {
                    mesh = mesh.sharedMesh,
                    transform = mesh.transform.localToWorldMatrix
                });
                mesh.gameObject.SetActive(false);
            }

            CombineMeshes(pair.Value.combineOUTPUT, combine.ToArray());
        }
        mergeCoroutine = null;
        combineDict = new Dictionary<Material, CombineData>();
    }

    private void CombineMeshes(MeshFilter combineTarget, CombineInstance[] meshesToCombine)
    {
        // Both mergeSubMeshes and useMatrices are true, so the result is one submesh whose
        // vertices were moved by each source's localToWorldMatrix. The target's transform is
        // therefore reset to identity. It is switched back on because it was also one of the
        // hidden sources.
        combineTarget.mesh = new Mesh();
        combineTarget.mesh.CombineMeshes(meshesToCombine, true, true, false);
        combineTarget.transform.position = Vector3.zero;
        combineTarget.transform.rotation = Quaternion.identity;
        combineTarget.transform.localScale = Vector3.one;
        combineTarget.gameObject.SetActive(true);
    }
}
