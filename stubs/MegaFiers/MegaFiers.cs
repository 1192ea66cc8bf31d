// Stand-in for the MegaFiers loft tools (MegaShapeLoft, its layers, MegaWalkLoft): components that hold what is set on
// them. A layer's path is a straight line along x from the loft's position, as long as its spline says.
using System.Collections.Generic;
using UnityEngine;

public enum MegaWalkMode { Alpha, Distance }

public class MegaSpline
{
	public float length;
}

public class MegaShape : MonoBehaviour
{
	public List<MegaSpline> splines = new List<MegaSpline> { new MegaSpline() };
}

public class MegaLoftLayerBase : MonoBehaviour
{
	public string LayerName = "";
	public MegaShape layerPath;
	public int curve;
}

public class MegaLoftLayerSimple : MegaLoftLayerBase
{
	/// <summary>Point at alpha (0 to 1) along the path; the frame is the x axis (tangent), up and forward.</summary>
	public void GetPosAndFrame(MegaShapeLoft loft, float ca, float alpha, float tangentDist, out Vector3 pos, out Vector3 tangent, out Vector3 normal, out Vector3 binormal)
	{
		float length = layerPath != null && layerPath.splines.Count > curve ? layerPath.splines[curve].length : 0f;
		pos = loft.transform.position + Vector3.right * (alpha * length);
		tangent = Vector3.right;
		normal = Vector3.up;
		binormal = Vector3.forward;
	}
}

public class MegaLoftLayerScatter : MegaLoftLayerBase
{
	public GameObject mainObj;
}

public class MegaShapeLoft : MonoBehaviour
{
	public MegaLoftLayerBase[] Layers = new MegaLoftLayerBase[0];
	public bool rebuild, realtime = true;

	/// <summary>Nothing to mesh here: clears the rebuild request.</summary>
	public void BuildMeshFromLayersNew() => rebuild = false;
}

public class MegaWalkLoft : MonoBehaviour
{
	public MegaShapeLoft surfaceLoft;
	public int surfaceLayer;
	public MegaWalkMode mode;
	public float distance, alpha, crossalpha, offset, upright, speed;
	public bool initrot, animate;
	public Vector3 rotate;
}
