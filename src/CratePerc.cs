using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row of crate probability data; perc is kept as a string.
/// </summary>
public class CratePerc
{
	public string id;
	public string crateId;
	public string bikeId;
	public string perc;

    public static List<CratePerc> objectList1;
    public static List<CratePerc> objectList2;
    public static List<CratePerc> objectList3;
    public static Dictionary<string, List<CratePerc>> listBundles;
    public static Dictionary<string, Dictionary<string, CratePerc>> allBikecrates;
}
