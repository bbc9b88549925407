using System.Collections.Generic;
using UnityEngine;
using Belderix.Enum;
using UnityEngine.UI;
namespace Belderix.Inventory
{
	/// <summary>
	/// Inventory details. Type of the inventory item is single instance ,but its properties like 
	/// state(lock,pick,purchsed etc),base class creator ,cash etc alway change level by level, 
	/// so we make each item detail bellow.
	/// IMPORTANT NOTE 1:it also help in creation of new item type since it main storage for the itemy system.
	/// Make sure you configure you inventory item in these deatils it will automicaally help you
	/// to configure all changes along the player.
	/// </summary>
	
    [System.Serializable]
	public class Details
	{
		public string name;
		public InventoryType type;
		[HideInInspector]
		public bool IsShowDetail;
		[Tooltip ("In App Sku")]
		public string inappSKU;
		[Tooltip ("Discount off sku")]
		public string discountSKU;
		public bool hasDiscountOffer;
		[Tooltip ("Inventory item type.")]
		public string weaponShortDetails;
		public int priceInCash;
		public float priceInDollar;
		[Tooltip ("Inventory item  group :means yeh kis group ka item hai like :survival or Weapon  ")]
		public InventoryGroup uiGroup;
		[Tooltip ("Inventory item  Picked :means yeh  us wakt true ho ga jub weapon purchase hai ya pick kia hai.. ")]
		public bool picked;
		[Tooltip ("Inventory item  Purchased :means jb hum is ko true krain ge is yeh inventory men automatic add ho jae ga.. ")]
		public bool purchased;
		public bool IsDefault;
		public bool isReuse;
		public bool isDirectApply;
		[HideInInspector]
		public bool isAmount;
		public string amountTitle;
		[Range (0, 100)]
		public float amount;
		[Range (0, 100)]
		public float pickAmount;
		public Sprite ivSprite;
		[HideInInspector]
		public InventoryItem inventoryItem;
		[HideInInspector]
		public bool IsUpgrade;
		public List<Upgrade> upgradeList;
		public WeaponGroup weaponGroup = WeaponGroup.None;

        public  float getUpgardeValue(InventoryUpgradeType ugType)
        {
            foreach(Upgrade ug in upgradeList)
            {
                if (ug.type.Equals(ugType))
                    return ug.Value;
            }
            return 0;
        }
        /// <summary>
        /// To fire action when item purchase complete.
        /// </summary>
		public void Purchased ()
		{
			PlayerPrefs.SetInt (type.ToString (), 1);
			amount += pickAmount;
			purchased = true;
			picked = true;
		}
        /// <summary>
        /// The upgrade detail.If item support upgrade, 
        /// upgrade type decide what type upgrade it have..
        /// next the upgrade value for each time..
        /// </summary>
        /// <remarks>Upgrade here dice the power of the item</remarks>
        [System.Serializable]
        public class Upgrade
        {
            /// <summary>
            /// The value of the upgrade purchased level by the user.
            /// </summary>
            public float Value;

            /// <summary>
            /// The type of the upgrade.
            /// </summary>
            public  InventoryUpgradeType type;

            /// <summary>
            /// The icon of the upgrade.
            /// </summary>
            public Sprite Icon;
            public float StartValue;
            public int Index;
            /// <summary>
            /// The initial price of the upgrade.
            /// </summary>
            public int InitialPrice = 100;
            /// <summary>
            /// The factor which will make value change according to upgrade level.
            /// </summary>
            public float Factor = 1;

            public void SetValue(InventoryType ivType)
            {
                Index = PlayerPrefs.GetInt(ivType.ToString()  + type.ToString(), 0);
                Value += StartValue * Index*Factor;

            }
            public void Next(InventoryType ivType)
            {
                Index++;
                PlayerPrefs.SetInt(ivType.ToString() + type.ToString(), Index);
                SetValue(ivType);
            }
            public float NextValue
            {
                get
                {
                    return Value + StartValue *(Index+1)*Factor;
                }
            }
            public  int getUpgradePrice
            {
                get 
                { 
                    return (int)(InitialPrice + Index * InitialPrice * Factor); 
                }
            }

        }
		
	}


	/// <summary>
	/// Each inventory item detail ,complete detail of each purchase item
	/// Any newly inventory item name,detail, etc ,will goes in these item
	///  </summary>
	/// Each inventory item have its own configuration,make sure you pass the correct properity;s like 
	/// note:if you not pass the some fields they  may complete some values in the inventory )like
	/// default if inventotyType is number Hard coded you need to change their in code otherwise all will goes to
	/// default case in code,which is not good recommanded
	[CreateAssetMenu(fileName = "InventoryDetail", menuName = "InventoryDetail", order = 5)]
	public class InventoryDetail : ScriptableObject
	{
		/// <summary>
		/// We will complete each and every values of all item in that list,itial when first item open all
		/// values ion our game goes to c
		/// </summary>
		public List<Details> ivList;

        /// <summary>
        /// Called when the start the inventory.
        /// </summary>

        void OnEnable()
        {
            PlayerPref(false);
        }

        /// <summary>
        /// Called when the game is exit .
        /// </summary>

        void OnDisable()
        {
            PlayerPref(true);
        }
		/// <summary>
		/// Picks the item.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="ammount">Ammount.</param>
		public void PickItem (InventoryType type, float ammount)
		{
			Details item = getCurrentDetail (type);
			if (item != null) {
				item.picked = true;
				item.amount += ammount;
				if (item.inventoryItem) {
					Button button = item.inventoryItem.GetComponent<Button> ();
					if (button) {
						item.inventoryItem.gameObject.SetActive (item.picked);
						button.interactable = item.picked;
						button.gameObject.transform.SetAsFirstSibling ();
						button.GetComponent<Image> ().color = Color.white;
					}

					item.inventoryItem.SetDetail (item);
				}
			}
		}

		/// <summary>
		/// Drops the item.
		/// </summary>
		/// <param name="type">Type.</param>
		public void DropItem (InventoryType type)
		{
			Details item = getCurrentDetail (type);
			if (item != null) {
				item.picked = false;
				if (item.inventoryItem) {
					item.inventoryItem.gameObject.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Uses the item.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="ammount">Ammount.</param>
		public void UseItem (InventoryType type, float ammount)
		{
			Details item = getCurrentDetail (type);
			if (item != null) {
				item.amount -= ammount;
				if (item.inventoryItem) {
					if (item.amount < 0) {
						item.amount = 0;
					}
					item.inventoryItem.SetDetail (item);
				}
			}
		}

		/// <summary>
		/// Gets the current detail.
		/// </summary>
		/// <returns>The current detail.</returns>
		/// <param name="_type">Type.</param>
		public Details getCurrentDetail (InventoryType _type)
		{
			for (int i = 0; i < ivList.Count; i++) {
				if (ivList [i].type == _type) {
					return ivList [i];
				}
			}
			return null;
		}


		public void PlayerPref (bool isSet)
		{
			foreach (Details item in ivList) {
                string itemName = item.type.ToString();
                string itemamount = item.name+item.amountTitle;
				if (isSet) {
					if (PlayerPrefs.HasKey (itemName)) {
						PlayerPrefs.SetInt (itemName, (item.purchased || item.IsDefault) ? 1 : 0);
						PlayerPrefs.SetInt (itemamount, (int)item.amount);
					} else {
						PlayerPrefs.SetInt (itemName, item.IsDefault ? 1 : 0);
						PlayerPrefs.SetInt (itemamount, item.uiGroup == InventoryGroup.Weapon ? 0 : (int)item.amount);
					} 
				} else {
					if (PlayerPrefs.HasKey (itemName)) {
						item.purchased = PlayerPrefs.GetInt (itemName, 0) == 1 ? true : false;
						item.amount = PlayerPrefs.GetInt (itemamount, (int)item.pickAmount);
					} else {
						item.purchased = item.IsDefault ? true : false;
						item.amount = PlayerPrefs.GetInt (itemamount, (item.uiGroup == InventoryGroup.Weapon ? 0 : (int)item.amount));
					}
					item.picked = (item.amount > 0 || item.purchased) ? true : false;
					// Replays the saved upgrade levels, so Index and the summed Value come back.
					foreach (Details.Upgrade ug in item.upgradeList)
						for (int level = PlayerPrefs.GetInt(item.type.ToString() + ug.type.ToString(), 0); ug.Index < level;)
							ug.Next(item.type);
				}
			}
		}

	}
}
