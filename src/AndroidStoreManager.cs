/*
 * Handles Android in-app purchase events for the store. When billing connects, it caches each
 * product's display price and scaled micro price under its id, both in its own static tables and
 * in GlobalStoreManager's. When a transaction reaches the purchased state, it reads the cached
 * prices for m_purchasedSku and sends the purchase JSON and signature to PlayfabManager for
 * validation. onValidateAndroid then either finishes the transaction or closes it and reports a
 * validation error. Deferred and failed states go straight to PurchaseError.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Android.Vending.Billing;
using SA.Foundation.Templates;
using SA.CrossPlatform.InApp;
using SA.FirebaseWrapper.Analytics;
using SA.FirebaseWrapper;

public class AndroidStoreManager : AbstractStoreManager
{
	/// <summary>
	/// Product ids handled as consumables. Only these are consumed in OnProcessingConsumeProduct,
	/// after they are sent for validation.
	/// </summary>
	private List<string> Cunsumable = new List<string>();
	public static Dictionary<string,string> storePriceList = new Dictionary<string, string>();
	public static Dictionary<string,float> storePriceOnlyList = new Dictionary<string, float>();
	public AndroidStoreManager (){
		//Consumables

		Cunsumable.Add("com.milestone.mx18.inapp.001");
		Cunsumable.Add("com.milestone.mx18.inapp.002");
		Cunsumable.Add("com.milestone.mx18.inapp.003");
		Cunsumable.Add("com.milestone.mx18.inapp.004");
		Cunsumable.Add("com.milestone.mx18.inapp.005");
		Cunsumable.Add("com.milestone.mx18.inapp.006");
		Cunsumable.Add("com.milestone.mx18.inapp.007");
	}

	public override void OnRestoreTransactionsComplete (SA_Result result)
	{
	}

	public override void OnTransactionUpdated (UM_iTransaction transaction)
	{
		switch(transaction.State){
		case UM_TransactionState.Purchased:
			Debug.Log ("[STORE] Purchased");
			m_transaction = transaction;
			// In debug builds, the test product id skips server validation and passes a fake
			// success straight to onValidateAndroid.
			if(Debug.isDebugBuild && m_purchasedSku.Equals("android.test.purchased"))
			{
				onValidateAndroid(true, "fake result");
			}
			else
			{
				// The indexers throw if this sku was not cached in OnStoreKitInitComplete, so that
				// method must have run first.
				string _local = storePriceList[m_purchasedSku];
				float _priceOnlyint = storePriceOnlyList[m_purchasedSku];
				AN_Purchase _purchaseInfo = AN_Billing.Inventory.GetPurchaseByProductId (m_purchasedSku);
				// The validation outcome comes back through onValidateAndroid, not through this
				// method.
				PlayfabManager.validateAndroidPurchase (_purchaseInfo.OriginalJson, _purchaseInfo.Signature,_local,_priceOnlyint,onValidateAndroid);
			}
			break;
		case UM_TransactionState.Deferred:
			Debug.Log ("[STORE] Deferred");
			PurchaseError ();
			break;
		case UM_TransactionState.Failed:
			Debug.Log ("[STORE] Failed");
			PurchaseError ();
			break;
		}
		Debug.LogError ("[STORE MANAGER] OnTransactionUpdated "+m_purchasedSku);
	}

	public override void Restore ()
	{
	}

	protected override void OnStoreKitInitComplete (SA_Result result)
	{
		Debug.Log ("[STORE MANAGER] OnBillingConnected");
		foreach(UM_iProduct _productInfo in UM_InAppService.Client.Products){
			// Set, not added: the store connects again after a restart.
			storePriceOnlyList[_productInfo.Id] = _productInfo.PriceInMicros*10000;
			storePriceList[_productInfo.Id] = _productInfo.Price;
			// The global tables get the same values, so they hold prices even without a reference
			// to this instance.
			GlobalStoreManager.storePriceOnlyList[_productInfo.Id] = _productInfo.PriceInMicros*10000;
			GlobalStoreManager.storePriceList[_productInfo.Id] = _productInfo.Price;
		}
	}

	void OnProcessingConsumeProduct(UM_iTransaction transaction){
		Debug.LogError ("[STORE MANAGER] OnProcessingConsumeProduct "+transaction.ProductId);
		AN_Purchase _purchaseInfo = AN_Billing.Inventory.GetPurchaseByProductId (transaction.ProductId);
		// The currency code and micro amount come from the billing inventory here, not from the
		// cached tables.
		string _local = AN_Billing.Inventory.GetProductById (transaction.ProductId).PriceCurrencyCode;
		float _priceOnlyint = AN_Billing.Inventory.GetProductById (transaction.ProductId).PriceAmountMicros * 100;
		PlayfabManager.validateAndroidPurchase (_purchaseInfo.OriginalJson, _purchaseInfo.Signature,_local,_priceOnlyint,onValidateAndroid);
		if (Cunsumable.Contains (transaction.ProductId)) {
			// The consume result is ignored.
			AN_Billing.Consume (_purchaseInfo, delegate(SA_Result result) {
			});
		}
	}

	private void onValidateAndroid(bool success, string results)
	{
		// The loading indicator is hidden whether or not validation succeeded.
		LoadingManager.Set (false);
		Debug.Log (" [VALIDATION] onValidateAndroid: " + success + " " + results);
		if (success)
		{
			FinishTransaction();
		}
		else {
			Debug.Log (" [VALIDATION] validation Error: " + results);
 			// On failure, the transaction saved in OnTransactionUpdated is still finished with the
 			// client before the error is reported.
 			UM_InAppService.Client.FinishTransaction(m_transaction);
			PurchaseErrorValidation ();

		}
	}

	public override void FireCallback (string _sku)
	{
		base.FireCallback(_sku);
		Dictionary<string, object> parameters = new Dictionary<string, object> {
			{"ITEM_ID", _sku}
		};

		// The sku itself is used as the analytics event name.
		FirebaseWrapper.Instance.Analytics.LogEvent (_sku);
	}
}
