/*
 * Places prefabs at regular steps along a loft layer's path, cycling through prefabSequence, and
 * configures each clone's MegaWalkLoft to sit at that step. PlaceSequence first destroys existing
 * children, then samples each step's frame, optionally skips steep points, and sets distance or
 * alpha, offset, scale and rotation per entry. Normal mode steps from the path start and Reverse
 * from its end.
 */
using System.Collections.Generic;
using UnityEngine;

public class MegaLoftPlacer : MonoBehaviour
{
    public List<PlacerObject> prefabSequence;
    public MegaShapeLoft surfaceLoft;
    public bool initOnStart;
    public MegaWalkMode walkMode;
    public PlaceMode placeMode;
    public float spacing = 5f;
    public float placeOffset;
    public float tangent = 0.01f;
    public int surfaceLayer;
    public float crossalpha = 0;
    public float distance;
    public bool ignoreSlopes = false;
    public float ignoreSlopesAngle;
    public int sequenceTimes = 0;

    [System.Serializable]
    public class PlacerObject
    {
        public GameObject prefab;
        public float offset;
        public float upright;
        public float rotlow;
        public float rothigh = 360;
        public Vector3 rotation = Vector3.zero;
        public Vector3 scale = Vector3.one;
    }

    private void Start()
    {
        if (initOnStart)
        {
            PlaceSequence();
        }
    }

    public void PlaceSequence()
    {
        transform.DestroyImmediateChilds();

        // Steps that fit along the first spline, floored; e.g. a 103-unit spline with spacing 5
        // gives 20.
        int sequenceCount = Mathf.FloorToInt(surfaceLoft.Layers[surfaceLayer].layerPath.splines[0].length / spacing);
        int index = 0;

        // sequenceTimes above zero overrides the step count, yet positions stay spaced by
        // sequenceCount.
        for (int i = 0; i < (sequenceTimes > 0 ? sequenceTimes : sequenceCount); i++)
        {
            float sequencePosition = 0;

            // The length cancels out, leaving i / sequenceCount; e.g. i 5 of 20 gives 0.25, or
            // 0.75 in Reverse.
            if (placeMode == PlaceMode.Normal)
                sequencePosition = surfaceLoft.Layers[surfaceLayer].layerPath.splines[0].length / sequenceCount * i / surfaceLoft.Layers[surfaceLayer].layerPath.splines[0].length;
            else
                sequencePosition = 1f - (surfaceLoft.Layers[surfaceLayer].layerPath.splines[0].length / sequenceCount * i / surfaceLoft.Layers[surfaceLayer].layerPath.splines[0].length);


            Vector3 pos;
            Vector3 tangentPos;
            Vector3 normal;
            Vector3 binormal;

            MegaLoftLayerSimple layer = (MegaLoftLayerSimple)surfaceLoft.Layers[surfaceLayer];

            layer.GetPosAndFrame(surfaceLoft, crossalpha, sequencePosition, tangent, out pos, out tangentPos, out normal, out binormal);

            // A skipped point does not advance index, so the next kept point gets the prefab that
            // would have gone here.
            if (ignoreSlopes && Vector3.Angle(Vector3.up, -tangentPos) > ignoreSlopesAngle)
                continue;


            GameObject partGo = Instantiate(prefabSequence[index].prefab);
            partGo.transform.SetParent(transform);
            MegaWalkLoft walker = partGo.GetComponent<MegaWalkLoft>();
            
            if (walker)
            {
                walker.initrot = true;
                walker.animate = false;

                walker.surfaceLoft = surfaceLoft;
                walker.surfaceLayer = surfaceLayer;
                walker.upright = prefabSequence[index].upright;
                
                walker.mode = walkMode;

                if (walkMode == MegaWalkMode.Distance)
                {
                    if (placeMode == PlaceMode.Normal)
                        walker.distance = (distance + spacing) * i + placeOffset;
                    else
                        walker.distance = layer.layerPath.splines[layer.curve].length - (distance + spacing) * i - placeOffset;
                }
                else
                {
                    // placeOffset is added to alpha in Normal mode and subtracted in Reverse.
                    walker.alpha = sequencePosition + (placeMode == PlaceMode.Normal ? placeOffset : -placeOffset);
                }

                walker.crossalpha = crossalpha;
                
                walker.transform.localScale = prefabSequence[index].scale;
                walker.offset = prefabSequence[index].offset;

                float rotx = Random.Range(prefabSequence[index].rotlow, prefabSequence[index].rothigh);
                // The random value lands on the y component, added to the entry's base rotation.
                walker.rotate = prefabSequence[index].rotation + new Vector3(0f, rotx, 0f); ;
            }

            index++;

            // Wraps so the prefab list repeats in order along the path.
            if (index >= prefabSequence.Count)
                index = 0;
        }
    }

    public enum PlaceMode
    {
        Normal,
        Reverse
    }
}
