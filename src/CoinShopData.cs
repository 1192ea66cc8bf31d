/*
 * Describes a coin shop offer that trades a cost in one currency for a reward quantity in another,
 * with an initially empty static lookup keyed by string id.
 */
using System.Collections.Generic;

public class CoinShopData
{
	public string id;

	public string icon;

	public CurrencyType currency_type_cost;

	public int cost;

	public CurrencyType currency_type_rew;

	public int rew_quantity;

	public int discount;

	public static Dictionary<string, CoinShopData> objectList = new Dictionary<string, CoinShopData>();

	public CoinShopData()
	{
		id = string.Empty;
		icon = string.Empty;
		currency_type_cost = CurrencyType.C2;
		cost = 0;
		currency_type_rew = CurrencyType.C1;
		rew_quantity = 0;
		discount = 0;
	}
}
