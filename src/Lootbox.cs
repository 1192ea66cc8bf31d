/*
 * Holds loot box definitions, drop tables and a player's box slots, with hand-built JSON in and
 * out. LootboxData and LootboxDrop keep static lookup tables by ID, and a Lootbox reaches its
 * definition through id for its unlock price. LootboxPlayerdata.Parse reads a slot count and a
 * boxes array into exactly max slots, marks absent or empty entries as NONE, and turns unlocking
 * boxes whose end time has passed into Unlocked; Serialize writes the slots back. The list
 * extensions find the box being unlocked and count occupied slots.
 */
using PlayFab.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
public class Lootbox
{
    public string id;
    public LootboxStatus status;
    public DateTime dateEnd;

    public LootboxItem GUI;
    public int index;

    public string Serialized()
    {
        // An empty id marks an empty slot, written as an empty object that ParseBoxes reads back
        // as NONE.
        if (string.IsNullOrEmpty(id))
            return "{}";
        // Status is written as a quoted number and dateEnd in DateTime's default string form for
        // the current culture; ParseBoxes reads both back.
        return "{\"ID\":\"" + id + "\",\"status\":\"" + (int)status + "\",\"dateEnd\":\"" + dateEnd + "\"}";
    }

    public int PriceUnlock
    {
        get
        {
            // Looks up the definition by id, so a box whose id is not in the table throws here;
            // the price comes from UtilClass using dateEnd with the definition's step time, step
            // cost and fixed cost.
            return UtilClass.GetPriceOnTimeSteps(dateEnd, LootboxData.objectList[id].timeStep, LootboxData.objectList[id].costStep, LootboxData.objectList[id].costFixed);
        }
    }
}

[Serializable]
public class LootboxData
{
    public const string dirBoxSprite = "Img/";

    public string id;
    public string displayName;
    public string sprite;
    public string crateModel;
    public int timeOpen;
    public CurrencyType costType;
    public int costFixed;
    public int timeStep;
    public int costStep;
    public int cardN;
    public List<IdProbability> rewards;

    public static Dictionary<string, LootboxData> objectList;

    public Sprite BoxSprite
    {
        get
        {
            // Fetched from the shop sprite bundle on every read, with no caching.
            return AssetBundles.AssetBundleManager.GetAsset<Sprite>(AssetBundles.AssetBundleManager.BundleShopSprite, sprite, true);
        }
    }
}

[Serializable]
public class LootboxDrop
{
    public string l;
    public List<ArenaDrop> ld;

    public static Dictionary<string, LootboxDrop> objectList;

    [Serializable]
    public class ArenaDrop
    {
        public int c;
        public int ct;
        public int r;
        public int rt;
        public int e;
        public int et;
        public int g;
        public int gt;
        public int m;
        public int mv;
        public int h;
        public int hp;
        public int b;
        public int bp;
    }
}

public class LootboxPlayerdata
{
    public int max;
    public List<Lootbox> boxes;

    public string Serialize()
    {
        string s = "{";
        s += "\"max\":" + max + ",";
        s += "\"boxes\":[";
        for (int i = 0; i < boxes.Count; i++)
            s += boxes[i].Serialized() + (i < boxes.Count - 1 ? "," : string.Empty);
        s += "]}";
        return s;
    }

    public static LootboxPlayerdata Parse(JsonObject jsonObject)
    {
        LootboxPlayerdata data = new LootboxPlayerdata()
        {
            max = jsonObject.KeyToInt("max"),
            boxes = ParseBoxes(jsonObject.KeyToString("boxes"), jsonObject.KeyToInt("max")),
        };
        return data;
    }

    public static List<Lootbox> ParseBoxes(string lootboxesString, int max)
    {
        List<Lootbox> l = new List<Lootbox>();
        if (string.IsNullOrEmpty(lootboxesString))
            return l;
        JsonArray ja = JsonWrapper.DeserializeObject<JsonArray>(lootboxesString);

        // The slot count comes from max, not from the array: extra entries are ignored and absent
        // ones become NONE slots, e.g. max 4 with two entries gives two parsed boxes plus two
        // empty slots.
        for (int i = 0; i < max; i++)
        {
            Lootbox lootbox = new Lootbox();
            lootbox.index = i;

            JsonObject o = null;
            if (i < ja.Count)
                o = ja[i] as JsonObject;

            if (o == null || o.Count == 0)
            {
                l.Add(lootbox);
                lootbox.status = LootboxStatus.NONE;
            }
            else
            {
                lootbox.id = o.KeyToString("ID");
                lootbox.status = (LootboxStatus)o.KeyToInt("status");
                if (lootbox.status == LootboxStatus.Unlocking)
                {
                    // An unreadable date becomes MinValue, which the next check always finds past,
                    // so such a box is treated as unlocked.
                    if (!DateTime.TryParse(o.KeyToString("dateEnd"), null, System.Globalization.DateTimeStyles.RoundtripKind | System.Globalization.DateTimeStyles.AllowWhiteSpaces, out lootbox.dateEnd))
                        lootbox.dateEnd = DateTime.MinValue;
                    if (DateTime.UtcNow > lootbox.dateEnd)
                    {
                        Debug.Log("[LOOTBOX HANDLER] Player unlocked: " + lootbox.index);
                        lootbox.status = LootboxStatus.Unlocked;
                    }
                }
                l.Add(lootbox);
            }
        }
        return l;
    }
}

public static class LootboxListExtension
{
    public static bool Unlocking(this List<Lootbox> list)
    {
        return UnlockingItem(list) != null;
    }

    /// <summary>
    /// Returns the first box in Unlocking state, or null when none is.
    /// </summary>
    public static Lootbox UnlockingItem(this List<Lootbox> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].status == LootboxStatus.Unlocking)
                return list[i];
        }
        return null;
    }

    public static int CountValids(this List<Lootbox> list)
    {
        int q = 0;
        for (int i = 0; i < list.Count; i++)
        {
            // Counts every slot that holds a box, whatever its state.
            if (list[i].status != LootboxStatus.NONE)
                q++;
        }
        return q;
    }
}
