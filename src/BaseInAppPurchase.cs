/*
 * Provides the shared purchase flow that platform subclasses override. StartPurchaseProcess shows
 * the spinner. EndPurchaseProcess hides it, calls the OnEndPurchaseProcess hook and then raises
 * PurchaseCompleted. Price queries go through PriceListResult, which informs SystemManager's
 * inAppPurchase before it raises PriceQueryCompleted.
 */
using UnityEngine;

public class BaseInAppPurchase : MonoBehaviour
{
	public enum Result
	{
		Success,
		Failed,
		Canceled,
	}

	public delegate void CompleteCB(Result result);
	public delegate void PriceQueryCompleteCB(InAppPriceInfo[] info);

	public event CompleteCB PurchaseCompleted;
	public event PriceQueryCompleteCB PriceQueryCompleted;

	public virtual void Init(){
	}

	public virtual void QueryPriceList(string[] pid){
		// With no store to ask, an empty array is reported at once, so callers still receive their
		// callback.
		PriceListResult(new InAppPriceInfo[0]);
	}

	public void PriceListResult(InAppPriceInfo[] info){

		SystemManager.Instance.inAppPurchase.OnPriceQueryResult(info);

		if(PriceQueryCompleted != null){
			PriceQueryCompleted(info);
		}
	}

	public virtual void StartPurchaseProcess(string pId, float price, Currency currency){
		DebugUtil.Warning("StartPurchaseProcess : " + pId);
		GlobalUIManager.instance.SpinnerPanel.StartSpinner(true);
	}

	public void EndPurchaseProcess(Result result){
		Debug.Log("EndPurchaseProcess");
		DebugUtil.Warning("EndPurchaseProcess : " + result);
		
		GlobalUIManager.instance.SpinnerPanel.StopSpinner();
		OnEndPurchaseProcess(result);
		
		// Unlike PriceQueryCompleted, this event is raised without a null check, so a handler must
		// be subscribed before any purchase ends.
		PurchaseCompleted(result);
	}

	protected virtual void OnEndPurchaseProcess(Result result){

	}

	public virtual void OnAfterBillingSuccess(){
		
	}

	public virtual void SetPlatformDependentData(ref ReqBillingEnd reqData){
		
	}

	/// <summary>
	/// Builds a one-entry JSON object keyed by the raw milliseconds, with the formatted date as its
	/// value. For example, 1500 gives {"1500":"&lt;formatted date&gt;"}. The doubled braces are
	/// string.Format escapes for literal braces.
	/// </summary>
	protected static string GenerateANBDateTimeJsonString(long milliseconds){
		
		System.DateTime timestampDateTime = SystemUtil.MillisecondsToDateTime(milliseconds, true);
		string paymentDateTimeString = SystemUtil.GetFormattedDateTimeString(timestampDateTime, false);
		string anbDateTimeStampJsonString = string.Format("{{\"{0}\":\"{1}\"}}", milliseconds, paymentDateTimeString);
		
		return anbDateTimeStampJsonString;
	}
}
