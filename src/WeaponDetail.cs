/*
 * Holds a weapon's placement transforms, muzzle flash and zoom settings. On Start it fills the
 * weapon's WeaponInfo from the upgrade values stored for this inventory type. weaponInfo and
 * MyTransform are cached lazily: the first read looks up the component or transform, and later
 * reads reuse it unless a setter replaces it.
 */
using UnityEngine;

public class WeaponDetail : MonoBehaviour
{
    public Belderix.Enum.InventoryType ivType;
   

    public Transform PlaceHipTransform;
    public Transform PlaceAimRHSTransform;
    public Transform PlaceAimLHSTransform;
    public Transform PlaceBlindFireTransform;
    public Transform PlaceBlindFireLHSTransform;
    public Transform ReloadHandTransform;
    [Tooltip("If Is pistol checked then pass its reference")]
    public Transform PlaceCoverTransform;
    public GameObject MuzzleFlash;
    public bool IsPistol;



    private WeaponInfo _weaponInfo;
    public WeaponInfo weaponInfo
    {
        get
        {
            if (_weaponInfo == null)
            {
                _weaponInfo = GetComponent<WeaponInfo>();
            }
            return _weaponInfo;
        }
        set
        {
            _weaponInfo = value;
        }
    }

    Transform myTranform;
    public Transform MyTransform
    {
        get
        {
            if (myTranform == null)
            {
                myTranform = transform;
            }
            return myTranform;
        }
        set
        {
            myTranform = value;
        }
    }

    [Space(2)]
    [Header("...........Zoom...............")]
    public bool HasUIScope;
    [SerializeField]
    private GameObject UIScope;
    public float ZoomFOV = 50;

    void Start()
    {
        SetDetail();
    }

    /// <summary>
    /// Needs Generic.Instance to exist by Start. If there is no detail, it only prints a message
    /// and leaves WeaponInfo unchanged.
    /// </summary>
    void SetDetail()
    {

        Belderix.Inventory.Details detail = Generic.Instance.ivDetail.getCurrentDetail(ivType);
        if (detail != null)
        {
            weaponInfo.Totalammo =(int) detail.getUpgardeValue(Belderix.Enum.InventoryUpgradeType.ClipSize);
            // Turns a fire-rate upgrade percent into a value from 0 to 1. For example, 30 gives 1
            // - 0.3 = 0.7, and 120 gives -0.2, which is clamped to 0.
            weaponInfo.fireRate = Mathf.Clamp(1-(detail.getUpgardeValue(Belderix.Enum.InventoryUpgradeType.FireRate) / 100), 0f, 1f);
            weaponInfo.Damage = detail.getUpgardeValue(Belderix.Enum.InventoryUpgradeType.Damage);
            weaponInfo.range = detail.getUpgardeValue(Belderix.Enum.InventoryUpgradeType.Range);
            // AmmoLeft starts equal to the clip-size value set above.
            weaponInfo.AmmoLeft = weaponInfo.Totalammo;
        }else
        {
            print("No detail Available");
        }


    }

    /// <summary>
    /// Weapons without a UI scope ignore this call.
    /// </summary>
    public void Zoom(bool value)
    {
        if (HasUIScope)
        {
            UIScope.SetActive(value);
        }
    }
}
