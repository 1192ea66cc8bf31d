/*
 * Describes a crate shop entry with a price in one currency and a loot box string. Its static
 * lookup is keyed by id and starts empty.
 */
using System.Collections.Generic;

public class CrateShopData
{
	public string id;

	public string icon;

	public string idcrate;

	public string name;

	public CurrencyType currencyTypeCost;

	public int cost;

	public string lootBox;

	public static Dictionary<string, CrateShopData> objectList = new Dictionary<string, CrateShopData>();

	public CrateShopData()
	{
		id = string.Empty;
		icon = string.Empty;
		idcrate = string.Empty;
		name = string.Empty;
		currencyTypeCost = CurrencyType.C2;
		cost = 0;
		lootBox = string.Empty;
	}
}
