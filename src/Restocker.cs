/*
 * While a Player-tagged collider stays in the trigger, restocks ammo or restores health depending
 * on TypeOfRestalk. Ammo restocking waits for the Interact button; the health pickup acts on
 * contact and then hides itself. For players with a PhotonView, both actions go out as buffered
 * RPCs to the current weapon or to the player. Otherwise Restock or HealthGenerate is called
 * directly.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Restocker : MonoBehaviour {


    public TypeStock TypeOfRestalk;


    public AudioClip Restalked;

    // Use this for initialization
    void Start () {

    }

	
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player")

        {
            if (other.gameObject.GetComponent<PhotonView>())

            { 
                    
                // In the networked ammo branch the pickup stays active and can be used again,
                // while the offline branch hides it after one use.
                if (TypeOfRestalk == TypeStock.Bullet)
                {
                    // The button is only checked while the player stays inside the trigger, and
                    // GetButtonDown counts only the frame of the press.
                    if (CrossPlatformInputManager.GetButtonDown("Interact"))
                    {
                        other.GetComponent<WeaponControl>().CurrentWeapon.GetComponent<PhotonView>().RPC("Restock", PhotonTargets.AllBuffered);                        

                        AudioSource.PlayClipAtPoint(Restalked, transform.position, .9f);
                    }
                }else {


                    // Unlike the offline health branch, no sound plays here.
                    other.GetComponent<PhotonView>().RPC("HealthGenerate", PhotonTargets.AllBuffered);
                    gameObject.SetActive(false);

                }


            }else

            {
                        
                if (TypeOfRestalk == TypeStock.Bullet)
                {

                    if (CrossPlatformInputManager.GetButtonDown("Interact"))
                    {
                        other.GetComponent<WeaponControl>().CurrentWeapon.weaponInfo.Restock();
                        AudioSource.PlayClipAtPoint(Restalked, transform.position, 1f);

                        gameObject.SetActive(false);
                    }


                }else


                {
                    AudioSource.PlayClipAtPoint(Restalked, transform.position, 1f);
                    other.GetComponent<Health>().HealthGenerate();
                    gameObject.SetActive(false);
                }


            }


        }



        }
}
