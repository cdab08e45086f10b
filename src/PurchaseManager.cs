/*
 * Tracks the unlock purchase and the free-play time limit. Awake loads "Unlocked" and "timeLeft"
 * from PlayerPrefs and registers this object for SDK callbacks. Once IAP init completes, Update
 * fetches gamer info, whose success requests the product list, whose success requests receipts. A
 * receipt for the product id unlocks the game, and receipt success also allows purchases. While a
 * game runs and the game is still locked, timeLeft counts down. It is saved every 10 seconds and
 * again on destroy. The static fields are read by StartGame and LeaderBoard.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseManager : MonoBehaviour, OuyaSDK.IPauseListener, OuyaSDK.IResumeListener, OuyaSDK.IFetchGamerInfoListener, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener, OuyaSDK.IGetReceiptsListener {
	public static string playerName = "Guest";
	public static string playerID = string.Empty;
	public UILabel timer;
	private bool nameRequested;
	public static bool unlocked;
	/// <summary>
	/// The default is 1200 seconds, which is shown as 20:00.
	/// </summary>
	public static float timeLeft = 1200;
	private float saveTime;
	public UILabel test1;
	public UILabel test2;
	public UILabel purchaselabel;
	private bool purchaseChecked;

	void Awake(){
		purchaselabel.text = "Checking Purchase...";
		// If receipts have not come back within 5 seconds, purchaseChecked is still false, and a
		// no-connection message replaces the label.
		Invoke ("noConnection", 5);
		OuyaSDK.registerFetchGamerInfoListener(this);
		OuyaSDK.registerGetProductsListener(this);
		OuyaSDK.registerPurchaseListener(this);
		OuyaSDK.registerGetReceiptsListener(this);
		OuyaSDK.registerPauseListener (this);
		OuyaSDK.registerResumeListener (this);
		// A stored 1 unlocks the game. A missing key is written as 0, and unlocked keeps its
		// static value.
		if (PlayerPrefs.HasKey("Unlocked")) {
			if(PlayerPrefs.GetInt("Unlocked") == 1){
				unlocked = true;
			}else{
				unlocked = false;
			}
		}else {
			PlayerPrefs.SetInt("Unlocked",0);
		}

		if (PlayerPrefs.HasKey ("timeLeft")) {
			timeLeft = PlayerPrefs.GetFloat("timeLeft");
		} else {
			PlayerPrefs.SetFloat("timeLeft", timeLeft);
		}

	}

	void noConnection(){
		if (!purchaseChecked) {
				purchaselabel.text = "You must have a network connection to purchase the game :(";
		}
	}
	public static bool purchaseable;

		public static void tryPuchase(){
			// purchaseable is only set after receipts succeed, so calls made before that are
			// ignored.
			if (purchaseable) {
				OuyaSDK.requestPurchase(new OuyaSDK.Purchasable(){productId = "plexus-id-01"});
			}
		}

	void OnDestroy() {
		OuyaSDK.unregisterFetchGamerInfoListener(this);
		OuyaSDK.unregisterGetProductsListener(this);
		OuyaSDK.unregisterPurchaseListener(this);
		OuyaSDK.unregisterGetReceiptsListener(this);
		OuyaSDK.unregisterPauseListener (this);
		OuyaSDK.unregisterResumeListener (this);
		PlayerPrefs.SetFloat ("timeLeft", timeLeft);
	}

	public void OuyaOnPause ()
	{
		Time.timeScale = 0;
	}
	public void OuyaOnResume ()
	{
		// If the pause menu is open, time stays frozen after the app resumes.
		Time.timeScale = PauseMenu.paused ? 0 : 1;
	}



	public void OuyaFetchGamerInfoOnSuccess (string uuid, string username)
	{
		playerName = username;
		playerID = uuid;
		var products = new List<OuyaSDK.Purchasable>();
		OuyaSDK.Purchasable p1 = new OuyaSDK.Purchasable();
		
		p1.productId = "plexus-id-01";
		products.Add(p1);
			OuyaSDK.requestProductList(products);
	}
	public void OuyaFetchGamerInfoOnFailure (int errorCode, string errorMessage)
	{
		OfflineLoad ();
	}
	public void OuyaFetchGamerInfoOnCancel ()
	{
		OfflineLoad ();
	}
	
	void OfflineLoad(){

	}

	public void OuyaGetProductsOnSuccess (List<OuyaSDK.Product> products)
	{
		// Receipts are requested next; their success callback is what sets purchaseChecked.
		OuyaSDK.requestReceiptList();
		foreach (OuyaSDK.Product p in products)
		{

		}
	}
	public void OuyaGetProductsOnFailure (int errorCode, string errorMessage)
	{
	}
	public void OuyaGetProductsOnCancel ()
	{
	}

	public void OuyaPurchaseOnSuccess (OuyaSDK.Product product)
	{
		unlocked = true;
		PlayerPrefs.SetInt("Unlocked",1);
	}
	public void OuyaPurchaseOnFailure (int errorCode, string errorMessage)
	{
	}
	public void OuyaPurchaseOnCancel ()
	{
	}

	
	public void OuyaGetReceiptsOnSuccess (List<OuyaSDK.Receipt> receipts)
	{
	

 
				foreach (OuyaSDK.Receipt r in receipts) {
					
					if(r.identifier == "plexus-id-01"){
						unlocked = true;
						PlayerPrefs.SetInt("Unlocked",1);
					}
				}
		purchaseChecked = true;
		purchaseable = true;

		purchaselabel.text = "Unlock plexus to support devs and play forever and ever";
	}
	public void OuyaGetReceiptsOnFailure (int errorCode, string errorMessage)
	{
	}
	public void OuyaGetReceiptsOnCancel ()
	{
	}
	void Update(){
		// nameRequested makes sure fetchGamerInfo is requested only once.
		if (OuyaSDK.isIAPInitComplete() && !nameRequested){
			nameRequested = true;
			OuyaSDK.fetchGamerInfo();
		}
		if (!unlocked) {
			if (timeLeft > 0) {
				// For example, a timeLeft of 125.7 gives Floor(2.095)=2 and Floor(5.7)=5, which
				// shows as "2:05".
				string minutes = string.Format ("{0:0}:{1:00}", Mathf.Floor (timeLeft / 60), Mathf.Floor (timeLeft % 60));
				timer.text = minutes;
			}else{
				timer.text = "00:00";
			}

		}
		// Counts down only during play. saveTime spaces out the PlayerPrefs writes, so an exit
		// that skips OnDestroy loses about 10 seconds of countdown at most.
		if (StartGame.going && !unlocked && timeLeft > 0) {
			saveTime += Time.deltaTime;
			if(saveTime > 10){
				saveTime = 0;
				PlayerPrefs.SetFloat("timeLeft",timeLeft);
			}
			timeLeft -= Time.deltaTime;
		}
	}
}
