/*
 * Runs one in-app purchase at a time through UM_InAppService. Creating an instance connects the
 * client, with OnStoreKitInitComplete as the connect callback, and registers the instance as
 * transaction observer, so the client reports restores and transaction updates to the abstract
 * handlers. Purchase stores the SKU and callback, shows the loading overlay and adds the payment.
 * The flow then ends in one of two ways: FinishTransaction completes the transaction and fires the
 * callback, while PurchaseError or PurchaseErrorValidation hide loading and show an error popup.
 * All three end in ClearVars.
 */
using UnityEngine;
using SA.Foundation.Templates;
using SA.CrossPlatform.InApp;

public abstract class AbstractStoreManager : UM_iTransactionObserver
{
    protected System.Action m_purchaseCallback;

    protected string m_purchasedSku = string.Empty;

    protected UM_iTransaction m_transaction;

    /// <summary>
    /// Constructor.
    /// </summary>
    protected AbstractStoreManager()
    {
        UM_InAppService.Client.Connect(OnStoreKitInitComplete);

        UM_InAppService.Client.SetTransactionObserver(this);
    }

    //--------------------------------------
    //  Abstract Methods
    //--------------------------------------

    /// <summary>
    /// OnStoreKitInitComplete.
    /// </summary>
    /// <param name="obj">OBJ.</param>
    protected abstract void OnStoreKitInitComplete(SA_Result obj);

    /// <summary>
    /// OnRestoreTransactionsComplete.
    /// </summary>
    /// <param name="result">Result.</param>
    public abstract void OnRestoreTransactionsComplete(SA_Result result);

    /// <summary>
    /// OnTransactionUpdated.
    /// </summary>
    /// <param name="transaction">Transaction.</param>
    public abstract void OnTransactionUpdated(UM_iTransaction transaction);

    /// <summary>
    /// Restore.
    /// </summary>
    public abstract void Restore();

    //--------------------------------------
    //  Methods
    //--------------------------------------

    /// <summary>
    /// Purchase the specified SKU.
    /// </summary>
    /// <param name="SKU">SK.</param>
    /// <param name="targetCallback">Target callback.</param>
    public void Purchase(string SKU, System.Action targetCallback = null)
    {
        Debug.Log("[STORE MANAGER] purchase passo 1");
        // Only a non-null pending callback blocks a new purchase; a call made with no callback
        // leaves m_purchaseCallback null, so it never blocks the next one.
        if (m_purchaseCallback != null) return;
        Debug.Log("[STORE MANAGER] purchase passo 2");
        m_purchaseCallback = targetCallback;
        LoadingManager.Set(true);
        Debug.Log("[STORE MANAGER] purchase" + SKU);
        m_purchasedSku = SKU;
        UM_InAppService.Client.AddPayment(SKU);
    }

    /// <summary>
    /// FireCallback.
    /// </summary>
    /// <param name="productIdentifier">Product identifier.</param>
    public virtual void FireCallback(string productIdentifier)
    {
        // The callback is cleared after it runs, so a second call does nothing until Purchase
        // stores a new one.
        if (m_purchaseCallback != null)
        {
            m_purchaseCallback();
            m_purchaseCallback = null;
        }
    }

    protected void PurchaseError()
    {
        Debug.Log("[STORE MANAGER] purchaserError");
        PopUpHandler.ActivatePopup("lbl_errcrate_title ", "lbl_errcrate_text", null, "lbl_errcrate_btn");
        LoadingManager.Set(false);
        ClearVars();
    }

    protected void PurchaseErrorValidation()
    {
        LoadingManager.Set(false);
        Debug.Log("[STORE MANAGER] purchaserError");
        PopUpHandler.ActivatePopup("lbl_validateError_title", "lbl_validateError_text", null, "lbl_validateError_btn");
        ClearVars();
    }

    protected void FinishTransaction()
    {
        // Passes whatever m_transaction holds to the client, then runs the callback stored by
        // Purchase before ClearVars wipes it; swapping the last two steps would drop the callback.
        UM_InAppService.Client.FinishTransaction(m_transaction);
        FireCallback(m_purchasedSku);
        ClearVars();
    }

    /// <summary>
    /// Resets the purchase state so the guard in Purchase lets the next purchase through.
    /// </summary>
    private void ClearVars()
    {
        m_transaction = null;
        m_purchaseCallback = null;
        m_purchasedSku = string.Empty;
    }
}
