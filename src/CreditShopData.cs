/*
 * Describes a credit shop entry with a quantity, a currency and a separate product string for each
 * app store. Its static lookup is keyed by id and starts empty.
 */
using System.Collections.Generic;

public class CreditShopData
{
	public string id;

	public string icon;

	public int quantity;

	public CurrencyType currency_type;

	public string store_apple;

	public string store_google;

	public int discount_discount;

	public static Dictionary<string, CreditShopData> objectList = new Dictionary<string, CreditShopData>();

	public CreditShopData()
	{
		id = string.Empty;
		icon = string.Empty;
		quantity = 0;
		currency_type = CurrencyType.C2;
		store_apple = string.Empty;
		store_google = string.Empty;
		discount_discount = 0;
	}
}
