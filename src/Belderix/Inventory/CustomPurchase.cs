using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Belderix.Inventory
{
	public class CustomPurchase : MonoBehaviour
	{

		[SerializeField]
		private Text Name;
		[SerializeField]
		private Text type;
		[SerializeField]
		private Text detail;
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Image iconSmall;
		[SerializeField]
		private Text amountName;
		[SerializeField]
		private Text amountValue;

		[SerializeField]
		private List<InventoryUpgrade> upgradeList;
		private Details ivDetail;
		/// <summary>
		/// Is inventory is open when purchase start.
		/// </summary>
		private bool IsOpenInventory;


		/// <summary>
		/// Set detail of that item on ui. like name, detail, icon etc
		/// </summary>
		void SetDetail ()
		{
			if (ivDetail == null) {
				return;
			}
			Name.text = ivDetail.name;
			type.text = ivDetail.uiGroup.ToString ();
			detail.text = ivDetail.weaponShortDetails;
			icon.sprite = ivDetail.ivSprite;
			iconSmall.sprite = ivDetail.ivSprite;
			amountName.text = ivDetail.amountTitle;
			amountValue.text = ivDetail.pickAmount.ToString ("00");
			if (ivDetail.IsUpgrade) {
				for (int i = 0; i < upgradeList.Count; i++) {
					if (ivDetail.upgradeList.Count > i) {
						upgradeList [i].gameObject.SetActive (true);
						upgradeList [i].SetItem (ivDetail.upgradeList [i]);
					} else {
						upgradeList [i].gameObject.SetActive (false);
					}
				}
			}

		}

		/// <summary>
		/// Show this instance custom purchase dialog.
		/// </summary>
		/// <param name="_ivDetail">Iv detail.</param>
		/// <param name="isOpenIV">If set to <c>true</c> is open IV.</param>
		public void Show (Details _ivDetail, bool isOpenIV = false)
		{
			gameObject.SetActive (true);
			ivDetail = _ivDetail;
			SetDetail ();
			IsOpenInventory = isOpenIV;
			Time.timeScale = 0;
		}

		/// <summary>
		/// Call when postive button click.
		/// </summary>
		public void PositveButtonClick ()
		{
			if (AdsManager.Instance) {
				AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased;
				AdsManager.Instance.PurchaseProduct (ivDetail.inappSKU);
			}
		}

		/// <summary>
		/// Handle the event when purchase complete.
		/// </summary>
		/// <param name="_result">If set to <c>true</c> result.</param>
		/// <param name="_productID">Product I.</param>
		void Instance_OnItemPurchased (bool _result, string _productID)
		{
			AdsManager.Instance.OnItemPurchased -= Instance_OnItemPurchased;
			if (_result && _productID == ivDetail.inappSKU) {
				ivDetail.Purchased ();
				NegativeButtonClick ();
			}
		}


		/// <summary>
		/// Call when negative button click.
		/// </summary>
		public void NegativeButtonClick ()
		{
			Time.timeScale = 1;
			if (MissionSelection.Instance) {
				MissionSelection.Instance.LoadGamePlay ();
			}else if (IsOpenInventory&&InventorySystem.Instance) {
				InventorySystem.Instance.ShowPlayerInventory ();
			}
			gameObject.SetActive (false);

			
		}
	}
}
