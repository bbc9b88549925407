/*
 * Each frame swaps between the intact and burnt skins based on Exploded, shows the fire object
 * once health is below 50, and starts an explosion once health drops below zero. With a
 * PhotonView, only the master client starts it, by sending a buffered EmitExplosion RPC to all
 * clients. That RPC spawns the networked blast on the master and sets Exploded on every client.
 * Takedamage is the RPC that lowers health.
 */
using UnityEngine;

public class CarHealth : MonoBehaviour {

    public float health;
    public bool  Exploded;
    public GameObject Fire;
    public GameObject Emission;
    public Transform SpawnPosition;
    public Transform DefaultSkin;
    public Transform BurntSkin;




    void Update ()
    {

        if (Exploded)
        {
            BurntSkin.gameObject.SetActive(true);
            DefaultSkin.gameObject.SetActive(false);
        }else
        {
            BurntSkin.gameObject.SetActive(false);
            DefaultSkin.gameObject.SetActive(true);
        }

        if (health < 50)
        {
            Fire.SetActive(true);

            //explode
            if (health < 0 && !Exploded)
            {
                if (GetComponent<PhotonView>())
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        GetComponent<PhotonView>().RPC("EmitExplosion", PhotonTargets.AllBuffered);
                    }
                }else
                {
                    GameObject BlastEffect = Instantiate(Emission, SpawnPosition.position, SpawnPosition.rotation);
                    // Setting Exploded right away keeps the next frame from spawning a second
                    // local blast.
                    Exploded = true;
                }
            }

        }

    }

    [PunRPC]
    public void Takedamage(float damage)
    {
        health -= damage;
    }

    [PunRPC]
    public void EmitExplosion()
    {
        if (PhotonNetwork.isMasterClient)
        {
            GameObject BlastEffect = PhotonNetwork.Instantiate(Emission.name, SpawnPosition.position, SpawnPosition.rotation, 0);
        }

        Exploded = true;
    }
}
