/*
 * Spawns count clones of cowobj under parent on Start, each with a MegaWalkLoft given random
 * speed, start distance, cross position, uniform scale and yaw. Seeding the random generator first
 * makes the same seed yield the same herd.
 */
using UnityEngine;

public class MegaHerd : MonoBehaviour
{
    public int count = 10;
    public float start;
    public float end = 1.0f;
    public float crosslow;
    public float crosshigh = 1.0f;
    public float speedlow;
    public float speedhigh;
    public float scalelow = 0.75f;
    public float scalehigh = 1.25f;
    public GameObject cowobj;
    public string nametouse = "Proc";
    public float rotlow;
    public float rothigh;
    public Transform parent;
    public int seed;
    public GUITexture grass;

    // Use this for initialization
    void Start()
    {
        if (cowobj)
        {
            Random.seed = seed;

            // Destroy all the childen
            while (transform.childCount > 0)
            {
                // Removes this object's own children, while new clones are parented to parent,
                // which may be a different transform.
                DestroyImmediate(transform.GetChild(0).gameObject);
            }

            for (int i = 0; i < count; i++)
            {
                GameObject cow = (GameObject)Instantiate(cowobj);
                cow.gameObject.name = nametouse + " " + i;
                MegaWalkLoft v = cow.GetComponent<MegaWalkLoft>();
                cow.transform.parent = parent;

                if (v)
                {
                    v.initrot = true;
                    v.speed = Random.Range(speedlow, speedhigh);
                    v.animate = true;
                    // A random fraction in [start, end] times the first spline length; e.g. 0.5 of
                    // a 200-unit spline starts the walker at distance 100.
                    v.distance = Random.Range(start, end) * v.surfaceLoft.Layers[v.surfaceLayer].layerPath.splines[0].length;
                    v.crossalpha = Random.Range(crosslow, crosshigh);
                    float scale = Random.Range(scalelow, scalehigh);
                    cow.transform.localScale = new Vector3(scale, scale, scale);
                    float roty = Random.Range(rotlow, rothigh);
                    v.rotate.y = roty;
                }
            }
        }
    }
}
