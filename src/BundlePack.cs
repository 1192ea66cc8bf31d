using System.Collections.Generic;
using UnityEngine;
using AssetBundles;
using System;

/// <summary>
/// A purchasable bundle offer: store IDs, reward items and the UTC time window it can be shown in.
/// </summary>
public class BundlePack
{

    public int id;
    public string lbl_name;
    public List<string> version;
    public string storeapple;
    public string storegoogle;
    public int discount;
    public bool repeatable;

    public DateTime timeStart;
    public DateTime timeEnd;

    public bool checkd = false;

    public List<BundlePackItem> itemsGui;
    public List<Item> itemsReward = new List<Item>();

    /// <summary>
    /// Length of the offer window in hours, e.g. a 2-day window gives 48.
    /// </summary>
    public double Time
    {
        get { return (timeEnd - timeStart).TotalHours; }
    }

    /// <summary>
    /// Note that reading this sets an unset start to now, so the window then starts on first check.
    /// </summary>
    public bool Eligible
    {
        get
        {
            if (timeStart == default(DateTime))
                timeStart = DateTime.UtcNow;
            return IsThisVersion && DateTime.UtcNow >= timeStart && DateTime.UtcNow < timeEnd;
        }
    }

    /// <summary>
    /// An empty or null version list, or an empty first entry, matches every app version.
    /// </summary>
    public bool IsThisVersion
    {
        get
        {
            return version == null || version.Count == 0 || version.Contains(Application.version) ||
                string.IsNullOrEmpty(version[0]);
        }
    }

    public class Item
    {
        public string c;
        public string i;
        public string d;
    }
}
