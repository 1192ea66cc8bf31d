/*
 * Acts as a slot whose children are replaced by the prefab registered for its id in the chosen
 * environment. In the editor, E1 to E3 slots show yellow boxes of differing footprint.
 */
using UnityEngine;

public class EnvSwap : MonoBehaviour
{
    public EnvData.ID id;
    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;

    private void OnDrawGizmos()
    {
        switch (id)
        {
            case EnvData.ID.E1:
                Gizmos.color = Color.yellow;
                Gizmos.DrawCube(transform.position, new Vector3(7, 1, 7));
                break;
            case EnvData.ID.E2:
                Gizmos.color = Color.yellow;
                Gizmos.DrawCube(transform.position, new Vector3(10, 1, 10));
                break;
            case EnvData.ID.E3:
                Gizmos.color = Color.yellow;
                Gizmos.DrawCube(transform.position, new Vector3(14, 1, 11));
                break;
        }
    }

    public void Clear()
    {
        // Walks backward so removing children does not shift the indexes still to visit; in edit
        // mode Destroy is not allowed, so DestroyImmediate is used.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (Application.isPlaying)
                Destroy(transform.GetChild(i).gameObject);
            else
                DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    public void Set(EnvData.ENV env)
    {
        Clear();

        GameObject prefab = EnvData.GetPrefab(env, id);
        // A missing prefab leaves the slot empty, since Clear already ran.
        if (prefab != null)
        {
            prefab.InstantiateAsChild(transform);
        }
    }

    /// <summary>
    /// Unity also calls a method with this name when the component is added or reset in the editor,
    /// which removes the assigned renderer and filter then.
    /// </summary>
    public void Reset()
    {
        DestroyImmediate(meshRenderer);
        DestroyImmediate(meshFilter);
    }
}
