// Stand-in for Stan's Assets' in-app billing: the cross-platform client (SA.CrossPlatform.InApp), Google Play billing
// (SA.Android.Vending.Billing) and the App Store receipt (iOS StoreKit types, compiled but never used on Android).
// The store lists the products the game names, each with a price, and answers every purchase with a Failed (unpaid)
// transaction; only a test's own call to set UM_InAppService.Paid makes it answer Purchased with a receipt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SA.Android.Vending.Billing;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.CrossPlatform.InApp
{
	public enum UM_TransactionState { Purchased, Deferred, Failed, Restored }

	public interface UM_iProduct
	{
		string Id { get; }
		string Price { get; }
		long PriceInMicros { get; }
		string PriceCurrencyCode { get; }
	}

	public interface UM_iTransaction
	{
		string ProductId { get; }
		UM_TransactionState State { get; }
		SA_Error Error { get; }
	}

	public interface UM_iTransactionObserver
	{
		void OnTransactionUpdated(UM_iTransaction transaction);
		void OnRestoreTransactionsComplete(SA_Result result);
	}

	public class UM_Transaction : UM_iTransaction
	{
		public string ProductId { get; internal set; }
		public UM_TransactionState State { get; internal set; }
		public SA_Error Error { get; internal set; }
		/// <summary>Set by FinishTransaction.</summary>
		public bool Finished { get; internal set; }
	}

	public static class UM_InAppService
	{
		/// <summary>False: every purchase fails unpaid. Only a test's own call may set it to true.</summary>
		public static bool Paid;
		/// <summary>Every transaction the store has answered, in order.</summary>
		public static readonly List<UM_Transaction> Transactions = new List<UM_Transaction>();
		public static UM_InAppClient Client { get; } = new UM_InAppClient();

		/// <summary>Lists one more product (a client that already connected read the list before).</summary>
		public static void AddProduct(string id, double price) => AN_Billing.Inventory.AddProduct(id, price);
	}

	public class UM_InAppClient
	{
		UM_iTransactionObserver m_Observer;

		public List<UM_iProduct> Products => AN_Billing.Inventory.Products.Cast<UM_iProduct>().ToList();
		public UM_iProduct GetProductById(string id) => AN_Billing.Inventory.GetProductById(id);
		public void SetTransactionObserver(UM_iTransactionObserver observer) => m_Observer = observer;

		public void Connect(Action<SA_Result> callback) => Engine.Post(() => { Debug.Log("[STORE] Connected, " + Products.Count + " products"); callback(new SA_Result()); });

		public void AddPayment(string productId)
		{
			Engine.Post(() =>
			{
				var t = new UM_Transaction { ProductId = productId, State = UM_TransactionState.Failed };
				if (GetProductById(productId) == null) t.Error = new SA_Error(4, "Item unavailable: " + productId);
				else if (!UM_InAppService.Paid) t.Error = new SA_Error(1, "Payment not made (store stand-in is unpaid)");
				else
				{
					t.State = UM_TransactionState.Purchased;
					AN_Billing.Inventory.AddPurchase(productId);
				}
				UM_InAppService.Transactions.Add(t);
				Debug.Log("[STORE] " + productId + ": " + t.State + (t.Error != null ? " (" + t.Error.Message + ")" : ""));
				m_Observer?.OnTransactionUpdated(t);
			});
		}

		public void FinishTransaction(UM_iTransaction transaction)
		{
			if (transaction is UM_Transaction t) t.Finished = true;
			if (transaction != null) Debug.Log("[STORE] Finished " + transaction.ProductId);
		}

		public void RestoreCompletedTransactions() => Engine.Post(() => m_Observer?.OnRestoreTransactionsComplete(new SA_Result()));
	}
}

namespace SA.Android.Vending.Billing
{
	public class AN_Product : SA.CrossPlatform.InApp.UM_iProduct
	{
		public string Id { get; internal set; }
		public string Price { get; internal set; }
		public long PriceInMicros { get; internal set; }
		public long PriceAmountMicros => PriceInMicros;
		public string PriceCurrencyCode { get; internal set; }
	}

	public class AN_Purchase
	{
		public string ProductId { get; internal set; }
		public string OriginalJson { get; internal set; }
		public string Signature { get; internal set; }
	}

	public class AN_Inventory
	{
		public readonly List<AN_Product> Products = new List<AN_Product>();
		public readonly List<AN_Purchase> Purchases = new List<AN_Purchase>();

		internal AN_Inventory()
		{
			// The premium spin the code buys by SKU, then every SKU the title data names (storegoogle / storeapple): the shop
			// offers. The consumable list in AndroidStoreManager is only read by a method nobody calls.
			AddProduct("com.examplegames.mx18.inapp.007", 2.99);
			var data = AssetBundles.LocalWeb.DataFolder;
			if (!Directory.Exists(data)) return;
			foreach (var file in Directory.GetFiles(data, "*", SearchOption.AllDirectories).Where(f => Path.GetRelativePath(data, f).StartsWith("titledata")))
				foreach (Match m in Regex.Matches(File.ReadAllText(file), "store(?:google|apple)\\\\*\"\\s*:\\s*\\\\*\"([^\"\\\\]+)"))
					AddProduct(m.Groups[1].Value, 0.99 + Products.Count);
		}

		internal void AddProduct(string id, double price)
		{
			if (GetProductById(id) != null) return;
			Products.Add(new AN_Product { Id = id, PriceInMicros = (long)Math.Round(price * 1000000), PriceCurrencyCode = "USD",
				Price = "$" + price.ToString("0.00", CultureInfo.InvariantCulture) });
		}

		static int s_Orders;
		internal void AddPurchase(string id)
		{
			string n = (++s_Orders).ToString(), token = "local-test-purchase-" + n;
			Purchases.Add(new AN_Purchase
			{
				ProductId = id, Signature = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("local-test-signature:" + token)),
				OriginalJson = System.Text.Json.JsonSerializer.Serialize(new { orderId = "GPA.TEST-" + n, packageName = Application.identifier,
					productId = id, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = token })
			});
		}

		public AN_Product GetProductById(string id) => Products.FirstOrDefault(p => p.Id == id);
		/// <summary>The latest unconsumed purchase of the product, or null.</summary>
		public AN_Purchase GetPurchaseByProductId(string id) => Purchases.LastOrDefault(p => p.ProductId == id);
	}

	public static class AN_Billing
	{
		public static AN_Inventory Inventory { get; } = new AN_Inventory();

		public static void Consume(AN_Purchase purchase, Action<SA_Result> callback)
		{
			Inventory.Purchases.Remove(purchase);
			Engine.Post(() => callback?.Invoke(new SA_Result()));
		}
	}
}

namespace SA.iOS.StoreKit
{
	public class ISN_SKAppStoreReceipt
	{
		public string AsBase64String => "";
	}
}

namespace SA.IOSNative.StoreKit
{
	public static class ISN_SKPaymentQueue
	{
		public static SA.iOS.StoreKit.ISN_SKAppStoreReceipt AppStoreReceipt => new SA.iOS.StoreKit.ISN_SKAppStoreReceipt();
	}
}
