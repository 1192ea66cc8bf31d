/*
 * Holds one ad configuration record with its defaults, plus a shared static lookup by string key
 * that stays null until something assigns it.
 */
using System.Collections.Generic;

public class AdsData
{
	public string id;

	public int frequency;

	public int sequence;

	public CurrencyType currencytype;

	public static Dictionary<string, AdsData> objectList;

	public AdsData()
	{
		id = string.Empty;
		frequency = 0;
		currencytype = CurrencyType.C1;
		sequence = 1;
	}
}
