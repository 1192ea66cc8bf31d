/*
 * Shop screen. On enable it shows the background, schedules a scroll after 0.1 s to the section
 * named by the static openPosition, lays out bundle packs, and regenerates the card deals. Deals
 * are drawn with Random seeded from the UTC date plus a debug offset, so with the same card data
 * every run on the same day gets the same six deals. The previous Random state is restored
 * afterwards. Each ShopCard prices itself from its card's rarity data and chosen currency.
 */
using System;
using System.Collections.Generic;
using AssetBundles;
using SA.Facebook;
using UnityEngine;
using UnityEngine.UI;

public class ShopHandler : MonoBehaviour
{
	public class ShopCard
	{
		public const int deals = 6;

		public string cardId;

		public int quantity;

		public CurrencyType currency;

		public int Cost
		{
			get
			{
				switch (currency)
				{
				case CurrencyType.C1:
					// The rarity's unit price is multiplied by the quantity and rounded up, so a
					// unit price of 2.5 times 3 gives 7.5, which becomes 8.
					return Mathf.CeilToInt(Card.Data.objectList[cardId].R().shopC1 * (float)quantity);
				case CurrencyType.C2:
					return Mathf.CeilToInt((float)Card.Data.objectList[cardId].R().shopC2 * (float)quantity);
				default:
					return 0;
				}
			}
		}

		/// <summary>
		/// Rarity ids below 1 clamp to 1 and then become zero-based, so id 3 gives 2.
		/// </summary>
		public int Rarity => Mathf.Clamp(Card.Data.objectList[cardId].R().id, 1, int.MaxValue) - 1;
	}

	public static ShopHandler instance;

	[Header("References")]
	public GameObject background;

	public Image crateBtn;

	public Image softBtn;

	public Image hardBtn;

	public Image cardsBtn;

	public Sprite selected;

	public Sprite unSelected;

	public static string openPosition;

	public ScrollRect scrollRect;

	public RectTransform contentPanel;

	public RectTransform chestTarghet;

	public RectTransform coinTarghet;

	public RectTransform gemsTarghet;

	public RectTransform cardsTarghet;

	[Header("Bundles")]
	public GameObject bundlesTitle;

	public GameObject bundlesSection;

	public BundlePackContainer bundleContainer;

	[Header("Card Shop")]
	public CardShopPanel cardShopPanel;

	public int cardShopDebugOffet;

	public ShopCard[] shopCards;

	private static Comparison<Card.Data> tx;

	public void SnapTo(RectTransform target)
	{
		Canvas.ForceUpdateCanvases();
		// ForceUpdateCanvases makes positions current first. The vertical distance from target to
		// content, in scroll-view space, becomes the content's anchored y.
		Vector2 vector = (Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position) - (Vector2)scrollRect.transform.InverseTransformPoint(target.position);
		contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x, vector.y);
	}

	private void Awake()
	{
		instance = this;
	}

	public void OnEnable()
	{
		background.SetActive(value: true);
		switch (openPosition)
		{
		case "soft":
			Invoke("SoftClick", 0.1f);
			break;
		case "hard":
			Invoke("HardClick", 0.1f);
			break;
		case "crate":
			Invoke("CrateClick", 0.1f);
			break;
		case "card":
			Invoke("CardsClick", 0.1f);
			break;
		// A null or unknown openPosition also lands here and scrolls to the top.
		default:
			Invoke("ScrollToTop", 0.1f);
			break;
		}
		InitBundles();
		InitShopCards();
	}

	public void HardClick()
	{
		SnapTo(gemsTarghet);
	}

	public void SoftClick()
	{
		SnapTo(coinTarghet);
	}

	public void CrateClick()
	{
		SnapTo(chestTarghet);
	}

	public void CardsClick()
	{
		SnapTo(cardsTarghet);
	}

	public void ScrollToTop()
	{
		contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x, 1f);
	}

	public void InitBundles()
	{
		if (!(BundlePackHandler.Instance != null))
		{
			return;
		}
		if (BundlePackHandler.Instance.packIds.Count == 0)
		{
			bundlesTitle.SetActive(value: false);
			bundlesSection.SetActive(value: false);
			return;
		}
		bundleContainer.transform.parent.DestroyChilds(1);
		for (int i = 0; i < BundlePackHandler.Instance.packIds.Count; i++)
		{
			BundlePackContainer bundlePackContainer;
			if (i == 0)
			{
				// The template container itself shows pack 0, and clones of it under the same
				// parent show the other packs.
				bundlePackContainer = bundleContainer;
			}
			else
			{
				GameObject gameObject = UtilClass.InstantiateAsChild(bundleContainer.gameObject, bundleContainer.transform.parent);
				bundlePackContainer = gameObject.GetComponent<BundlePackContainer>();
			}
			BundlePackHandler.SetBundleGUI(bundlePackContainer, BundlePackHandler.packs[BundlePackHandler.Instance.packIds[i]]);
		}
	}

	private void InitShopCards()
	{
		shopCards = new ShopCard[6];
		// Slot 0 merges rarities 0 and 1, and each slot i from 1 up holds rarity i+1. With four
		// rarities, the slots hold {0,1}, 2, 3 and 4.
		List<Card.Data>[] array = new List<Card.Data>[Card.Rarity.objectList.Count];
		array[0] = Card.AllDataRarity(0);
		array[0].AddRange(Card.AllDataRarity(1));
		for (int i = 1; i < array.Length; i++)
		{
			array[i] = Card.AllDataRarity(i + 1);
		}
		for (int i = 0; i < array.Length; i++)
		{
			// Sorting by id keeps the seeded picks independent of the order the card data arrives
			// in.
			array[i].Sort((Card.Data p1, Card.Data p2) => p1.id.CompareTo(p2.id));
		}
		UnityEngine.Random.State state = UnityEngine.Random.state;
		// The seed is the UTC year, month and day written as digits and parsed as one integer,
		// plus cardShopDebugOffet, so the deals change at UTC midnight.
		string text = DateTime.UtcNow.Year.ToString("0000") + DateTime.UtcNow.Month.ToString("00") + DateTime.UtcNow.Day.ToString("00");
		Debug.Log("[SHOP HANDLER] Set seed for generation: " + text);
		UnityEngine.Random.InitState(int.Parse(text) + cardShopDebugOffet);
		// Deal 0 always comes from slot 0 and deal 1 from slot 2. The other four deals come from
		// randomly chosen slots.
		shopCards[0] = GenerateShopCard(array[0]);
		LogShopCard(shopCards[0]);
		shopCards[1] = GenerateShopCard(array[2]);
		LogShopCard(shopCards[1]);
		for (int j = 2; j < shopCards.Length; j++)
		{
			int num = UnityEngine.Random.Range(0, array.Length);
			shopCards[j] = GenerateShopCard(array[num]);
			LogShopCard(shopCards[j]);
		}
		// Restoring the saved state keeps this fixed seed from affecting other Random users.
		UnityEngine.Random.state = state;
		cardShopPanel.Refresh();
	}

	private ShopCard GenerateShopCard(List<Card.Data> cardsPool)
	{
        Card.Data data = cardsPool[UnityEngine.Random.Range(0, cardsPool.Count)];
		ShopCard shopCard = new ShopCard();
		shopCard.cardId = data.id;
		// Quantity is one of the rarity's listed shop quantities, each equally likely.
		shopCard.quantity = data.R().shopQuantities[UnityEngine.Random.Range(0, data.R().shopQuantities.Length)];
		if (data.R().shopC2 <= 0f && data.R().shopC1 > 0f)
		{
			shopCard.currency = CurrencyType.C1;
		}
		else
		{
			// Unless only C1 has a price, Range(0, 3) returns 0, 1 or 2, so C1 is chosen one time
			// in three and C2 otherwise.
			shopCard.currency = ((UnityEngine.Random.Range(0, 3) <= 0) ? CurrencyType.C1 : CurrencyType.C2);
		}
		return shopCard;
	}

	private void LogShopCard(ShopCard shopCard)
	{
		Debug.Log("[SHOP HANDLER] Shop card set to " + shopCard.cardId + " x" + shopCard.quantity + " cost " + shopCard.Cost + " " + shopCard.currency.ToString() + " rarity " + Card.Data.objectList[shopCard.cardId].R().id);
	}
}
