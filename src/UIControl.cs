/*
 * Each frame shows the current weapon's ammo left and magazine values, and hides the crosshair
 * while AnimStates reports zooming. ShowHealth passes health and its maximum to the progress
 * display.
 */
using UnityEngine;
using UnityEngine.UI;
using Belderix;

public class UIControl : MonoBehaviour {

    AnimStates AS_Script;
    WeaponControl WPC;
    public Transform Crosshair;
    public Text Ammo, Magazine;

    [SerializeField]
    private ProgressUI healthUI;
    private void Awake()
    {
        AS_Script = GetComponent<AnimStates>();
         WPC = GetComponent<WeaponControl>();
    }

    void Update()
    {
        // When the current weapon has no WeaponInfo, the ammo texts keep their last values.
        if (WPC.CurrentWeapon.weaponInfo != null)
        {
            Ammo.text = WPC.CurrentWeapon.weaponInfo.AmmoLeft.ToString();
            Magazine.text = WPC.CurrentWeapon.weaponInfo.megazine.ToString();
        }

        if (!AS_Script.Zooming)
        {
            Crosshair.gameObject.SetActive(true);
        }else{
            Crosshair.gameObject.SetActive(false);
        }
    }

    public void ShowHealth(float _health,float _maxHealth) {
        healthUI.Show(_health,_maxHealth);
    }
}
