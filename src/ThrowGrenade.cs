/*
 * Wires a UI button to WeaponControl.OnGrenadeButton, shows the grenade count from the inventory
 * detail, and reports whether any grenades remain. The throw itself is driven by animation events:
 * "Throw" spawns and launches a copy of the prefab and lowers the count, and "End" clears
 * WeaponControl.IsThrow. Start must run before any event, because it fills detail, the controller
 * and the count text.
 */
using Belderix;
using UnityEngine;
using UnityEngine.UI;


public class ThrowGrenade : MonoBehaviour
{

    [Header("......Grenade.....")]
    [SerializeField]
    private Rigidbody prefab;

    [SerializeField]
    private Button throwButton;

    private Text countText;

    private WeaponControl weaponController;
    Belderix.Inventory.Details detail;

    [Range(1, 50)]
    [SerializeField]
    private float range =20;

    void Start()
    {
        detail = Generic.Instance.ivDetail.getCurrentDetail(Belderix.Enum.InventoryType.Grenade);
        weaponController = GetComponentInParent<WeaponControl>();

        // Listeners are cleared first so the button holds only this one grenade handler.
        throwButton.onClick.RemoveAllListeners();
        throwButton.onClick.AddListener(() => { weaponController.OnGrenadeButton(); });

        countText = throwButton.GetComponentInChildren<Text>();
        AddItem(0);
    }


    /// <summary>
    /// The amount argument is ignored. The method only refreshes the label from detail.amount,
    /// padded to two digits, so 7 shows as "07".
    /// </summary>
    public void AddItem(float amount)
    {
        countText.text = detail.amount.ToString("00");
    }

    public bool IsAvailable
    {
        get
        {
            return detail.amount>0?true:false;
        }
    }

    public void AnimationEvents(string value)
    {
        switch (value)
        {
            case "End":
                weaponController.IsThrow = false;
                break;
            case "Throw":
                Throw();
                break;
            default:
                break;
        }
    }

    void Throw()
    {
        Rigidbody instantiatedProjectile = Instantiate(prefab, transform.position, Quaternion.identity);
        instantiatedProjectile.gameObject.SetActive(true);

        // The force points along the camera's forward direction plus a tenth of its up direction,
        // scaled by 100 times range; range 20 gives a factor of 2000. Acceleration mode ignores
        // the projectile's mass.
        instantiatedProjectile.AddForce((Camera.main.transform.forward + Camera.main.transform.up/10) * 100 * range, ForceMode.Acceleration);
        detail.amount--;
        AddItem(0);
    }
}
