using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Belderix.Enum;
namespace Belderix.Inventory
{
	public class InstantPurchase : MonoBehaviour
	{

		[SerializeField]
		private bool IsGamePaused;
		/// <summary>
		/// The instance of class.
		/// </summary>
		public static InstantPurchase Instance;
		[SerializeField]
		InstantPurchaseItem instantItem;
		/// <summary>
		/// Type of the purchase.
		/// where the purchase type is state
		/// Inapp is when user wants to buy from the inapp store, 
		/// WatchVideo: is wants to view video for investory item, Cash: wants to buy from cash,Dialog: wants to 
		/// as dialog mode and our custom purchase item
		/// </summary>
		[SerializeField]
		PurchaseType purchaseType;
		InventoryDetail ivDetail;

		/// <summary>
		///number of times user select cancel option in the inapp store.
		/// </summary>
		int inappCancel;

		/// <summary>
		/// Max time user can cancel the inapp store  to buy item.
		/// her we are recommended to set 5 as max.
		/// </summary>
		/// 
		[SerializeField]
		[Range (1, 20)]
		int maxInappCancel = 5;
		[SerializeField]
		[Range (0, 2)]
		[Space]
		[Header (".........Dialog..........")]
		float animationSpeed = 0.5f;
		#region Variables

		/// <summary>
		/// The store detail of the products which user wish to purchase.
		/// </summary>
		Details ivItemDetail;

		/// <summary>
		/// The pop up animator for  purchse option.
		/// </summary>
		Animator PopUpAnimator;

		#endregion

		// Use this for initialization
		void Start ()
		{
			Instance = this;
			PopUpAnimator = instantItem.GetComponent<Animator> ();
			ivDetail = Generic.Instance.ivDetail;
		}

		/// <summary>
		/// Users wants to purchase from inapp purchase store.
		/// </summary>
		public void Purchase ()
		{
			if(ivItemDetail!=null){
				InstantPurchaseItem.ItemDetail item = new InstantPurchaseItem.ItemDetail () {
					title = "Purchase " + ivItemDetail.name,
					name=ivItemDetail.name,
					detail = ivItemDetail.weaponShortDetails,
					icon = ivItemDetail.ivSprite,
					postiveButtonText="BUY",
					negativeButtonText="No"
				};
				purchaseType = PurchaseType.Inapp;
				StartCoroutine (DialogBox (true));
				instantItem.Show (item);
			}
		}

		/// <summary>
		/// Users wants to collect item by watching video.
		/// </summary>
		void WatchVideo ()
		{
			if (ivItemDetail != null) {
				
				InstantPurchaseItem.ItemDetail item = new InstantPurchaseItem.ItemDetail () {
					title = "Collect " + ivItemDetail.name,
					name=ivItemDetail.name,
					detail = ivItemDetail.weaponShortDetails,
					icon = ivItemDetail.ivSprite,
					postiveButtonText="Watch Video",
					negativeButtonText="No"
				};
				purchaseType = PurchaseType.WatchVideo;
				StartCoroutine (DialogBox (true));
				instantItem.Show (item);
			}

		}

		public void Show (Details _detail)
		{
			StopAllCoroutines ();
			ivItemDetail = _detail;
			if (ivItemDetail != null)
				StartCoroutine (Show (0));

			if (AdsManager.Instance && ivItemDetail != null) {
				AdsManager.Instance.SetEventWithParam ("Instant Purchase", ivItemDetail.type.ToString (), 0);
			}

		}

		/// <summary>
		/// Show the specified type and wait,where type is the inventory item which needs to be purchased or collect
		/// and wait is the time to wait before showing up purchase instance dilog.Wait is use as delay time.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="wait">Wait.</param>
		public void Show (InventoryType type, float wait)
		{
			StopAllCoroutines ();
			ivItemDetail = ivDetail.getCurrentDetail (type);
			if (ivItemDetail != null)
				StartCoroutine (Show (wait));

			if (AdsManager.Instance) {
				AdsManager.Instance.SetEventWithParam ("Instant Purchase", type.ToString (), 0);
			}

		}


		/// <summary>
		/// Show the specified type and wait,where type is the inventory item which needs to be purchased or collect
		/// and wait is the time to wait before showing up purchase instance dilog.Wait is use as delay time.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="wait">Wait.</param>
		/// <param name="isPause">If set to <c>true</c> is game pausing while showing purchase instance.</param>
		public void Show (InventoryType type, float wait, bool isPause)
		{
			IsGamePaused = isPause;
			StopAllCoroutines ();
			ivItemDetail = ivDetail.getCurrentDetail (type);
			if (ivItemDetail != null)
				StartCoroutine (Show (wait));

			if (AdsManager.Instance) {
				AdsManager.Instance.SetEventWithParam ("Instant Purchase", type.ToString (), 0);
			}

		}

		/// <summary>
		/// Show this instance.
		/// </summary>
		/// <param name="wait">Wait.</param>
		IEnumerator Show (float wait)
		{

			yield return new WaitForSeconds (wait);
			if (ivItemDetail.hasDiscountOffer && inappCancel < maxInappCancel) {
				Purchase ();
			} else {
				WatchVideo ();
			}

			if (IsGamePaused) {
				Time.timeScale = 0;
			}
			
			StopCoroutine ("Show");
		}

		IEnumerator DialogBox (bool isActive)
		{
			if (isActive) {
				instantItem.gameObject.SetActive (isActive);
				PopUpAnimator.SetTrigger ("In");
			} else {

				if (IsGamePaused) {
					IsGamePaused = false;
					Time.timeScale = 1;
				}

				PopUpAnimator.SetTrigger ("Out");
				instantItem.gameObject.SetActive (isActive);
			}
			yield return new WaitForSeconds (animationSpeed);
			StopCoroutine ("DialogBox");
		}

		/// <summary>
		/// Call when negative button click.
		/// </summary>
		public void NegativeButtonClick ()
		{
			switch (purchaseType) {
			default:
				break;
			case PurchaseType.Inapp:
				inappCancel++;
				instantItem.gameObject.SetActive (false);
				WatchVideo ();
				break;
			case PurchaseType.WatchVideo:
			case PurchaseType.Cash:
				StopAllCoroutines();
				StartCoroutine (DialogBox (false));
				if (InventorySystem.Instance) {
					InventorySystem.Instance.SelectedInventory.BuyCashButton (true);
				}
				break;
			}

		}

		/// <summary>
		/// Call when postive button click.
		/// </summary>
		public void PostiveButtonClick ()
		{

			switch (purchaseType) {
			default:
				break;
			case PurchaseType.Inapp:
				AdsManager.Instance.OnItemPurchased += AdsManager_Instance_OnItemPurchased;
				AdsManager.Instance.PurchaseProduct (ivItemDetail.inappSKU);
				AdsManager.Instance.SetEventWithParam ("Instant Purchase", "Inapp Click", 0);
				break;
			case PurchaseType.WatchVideo:
				AdsManager.Instance.OnRewardedVideoCallBack += AdsManager_Instance_OnRewardedVideoCallBack;
				AdsManager.Instance.ShowRewardedVideo (RewardType.InventoryItem, 100);
				AdsManager.Instance.SetEventWithParam ("Instant Purchase", "Watch Video Click", 0);
				break;
			case PurchaseType.Cash:
				break;
			}


		}

		/// <summary>
		/// Handle the event when user purchase is complete.
		/// </summary>
		/// <param name="_result">If set to <c>true</c> result.</param>
		/// <param name="_productID">Product I.</param>
		void AdsManager_Instance_OnItemPurchased (bool _result, string _productID)
		{
			AdsManager.Instance.OnItemPurchased -= AdsManager_Instance_OnItemPurchased;
			if (_result && _productID == ivItemDetail.inappSKU) {
				ivItemDetail.Purchased ();
				StartCoroutine (DialogBox (false));
				AdsManager.Instance.SetEventWithParam ("Instant Purchase", "Inapp Success " + ivItemDetail.type.ToString (), 0);
				if (ivItemDetail.isDirectApply) {
					InventorySystem.Instance.DirectUse (ivItemDetail.type, ivItemDetail.pickAmount, true);
				}
				if (InventorySystem.Instance) {
					InventorySystem.Instance.OnInventoryPurchase (ivItemDetail.type, ivItemDetail.amount);
				}
			}
		}

		/// <summary>
		/// Ons the rewarded video call back.
		/// </summary>
		/// <param name="_result">If set to <c>true</c> result.</param>
		/// <param name="_rewardType">Reward type.</param>
		/// <param name="_valueOfReward">Value of reward.</param>
		void AdsManager_Instance_OnRewardedVideoCallBack (RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
		{
			AdsManager.Instance.OnRewardedVideoCallBack -= AdsManager_Instance_OnRewardedVideoCallBack;

			if (_result.Equals (RewardVideoResults.Completed) && _rewardType.Equals (RewardType.InventoryItem)) {
				ivItemDetail.picked = true;
				InventorySystem.Instance.OnInventoryItemPick (ivItemDetail.type, ivItemDetail.pickAmount);
				if (ivItemDetail.isDirectApply) {
					InventorySystem.Instance.DirectUse (ivItemDetail.type, ivItemDetail.pickAmount, true);
				}
				AdsManager.Instance.SetEventWithParam ("Instant Purchase", "Watch Video Success " + ivItemDetail.name, 0);
				StartCoroutine (DialogBox (false));
			}

			AdsManager.Instance.SetEventWithParam ("Watch Video", ivItemDetail.name, (int)ivItemDetail.pickAmount);
		}

		/// <summary>
		///Purchase type :it will help in guidance in what state instance click of user. Inapp is set
		///for when we wants to open inapp store to buy item,WatchVideo is used when we need video view for that 
		///inventory item. CashBuy :coming soon,Dialog is when  we shows up as custom a default dailog panel.
		/// </summary>
		///<remarks>Purchase type :it will help in guidance in what state instance click of user. Inapp is set
		///for when we wants to open inapp store to buy item,WatchVideo is used when we need video view for that 
		///inventory item. CashBuy :coming soon,Dialog is when  we shows up as custom a default dailog panel.
		///</remarks>
		public enum PurchaseType
		{
			Inapp = 0x0,
			WatchVideo = 0x1,
			Cash = 0x2,
			Dialog=0x3
		}

	}
}
