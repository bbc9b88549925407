using UnityEngine;
using UnityEngine.UI;
using Belderix.Enum;
namespace Belderix.Inventory
{
	public class InstantPurchaseItem : MonoBehaviour
	{

		[SerializeField]
		Text title;
		[SerializeField]
		Text name;
		[SerializeField]
		Text detail;
		[SerializeField]
		Image icon;
		[SerializeField]
		Text postiveButtonText;
		[SerializeField]
		Text negativeButtonText;
		/// <summary>
		/// Show the specified item.
		/// </summary>
		/// <param name="item">Item.</param>
		public void Show (ItemDetail item)
		{
			title.text = item.title;
			name.text = item.name;
			detail.text = item.detail;
			icon.sprite = item.icon;
			postiveButtonText.text = item.postiveButtonText;
			negativeButtonText.text = item.negativeButtonText;
			if (AdsManager.Instance) {
				AdsManager.Instance.SetEventWithParam (item.title, item.name, 0);
			}
		}

		/// <summary>
		/// Call when positvie button click.
		/// </summary>
		public void PositveButtonClick ()
		{
			InstantPurchase.Instance.PostiveButtonClick ();
		}

		/// <summary>
		/// Call when negative button click.
		/// </summary>
		public void NegativeButtonClick ()
		{
			InstantPurchase.Instance.NegativeButtonClick ();
		}

		/// <summary>
		/// Purchases the unlock all.
		/// </summary>
		public void PurchaseUnlockAll ()
		{
			if (AdsManager.Instance) {
				AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased;
				AdsManager.Instance.PurchaseProduct ("unlock_all");
			}
		}

		/// <summary>
		/// Handle the event when when purchase is completed.
		/// </summary>
		/// <param name="_result">If set to <c>true</c> result.</param>
		/// <param name="_productID">Product I.</param>
		void Instance_OnItemPurchased (bool _result, string _productID)
		{
			if (_result && _productID == "unlock_all") {
                Generic.Instance.Cash = 100000;
				foreach (Details item in Generic.Instance.ivDetail.ivList) {
					if (item.uiGroup.Equals (InventoryGroup.Weapon)) {
						item.Purchased ();
						if (InventorySystem.Instance) {
							InventorySystem.Instance.OnInventoryPurchase (item.type, item.amount);
						}
					}

				}
				AdsManager.Instance.ShowPopUp ("UnlockAll", "Everything is unlocked", "Done", string.Empty, "Enjoy good shooting with 15 different weapons in all intense action packed missions", null);
			}
			AdsManager.Instance.OnItemPurchased -= Instance_OnItemPurchased;
		}

        /// <summary>
        /// The item detail required to view on the instalment purchase.
        /// </summary>
		public class ItemDetail
		{
			public string title;
			public string name;
			public string detail;
			public Sprite icon;
			public string postiveButtonText;
			public string negativeButtonText;
		}
	}
}
