// The coins and gems that fly to the top bar when a balance grows: a coin prefab per currency (C1, C2) and the bar's
// coin and gem labels as their targets.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void CoinFx(GameObject bar)
	{
		var barra = bar.GetComponent<BarraHandler>();
		barra.coinLabel = Child<Text>(bar, "coinLabel");
		barra.gemLabel = Child<Text>(bar, "gemLabel");
		var fx = bar.GetComponent<FxManager>();
		fx.coins = new[] { Coin(CurrencyType.C1), Coin(CurrencyType.C2) };
		fx.coinTargets = new[] { barra.coinLabel.transform, barra.gemLabel.transform };
	}

	static GameObject Coin(CurrencyType type) => MakePrefab("FxManager.coins." + type, () =>
	{
		var coin = Root("coin" + type, typeof(FxCoin));
		coin.GetComponent<FxCoin>().Set("currencyType", type);
		return coin;
	});
}
