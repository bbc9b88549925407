/*
 * Each frame activates one of five class objects chosen by Class (0 Medic, 1 Recon, 2 Eng, 3
 * Heavy, 4 Assault) and deactivates the other four. Any other value hides all five. Because this
 * runs in Update, a change to Class shows on the next frame.
 */
using UnityEngine;

public class ClassSetup : MonoBehaviour
{

    public int Class;

    public GameObject Medic;
    public GameObject Recon;
    public GameObject Eng;
    public GameObject Heavy;
    public GameObject Assault;

    void Start()
    {

    }

    void Update()
    {

        if (Class == 0)
        {
            Medic.SetActive(true);
        }else{
            Medic.SetActive(false);
        }

        if (Class == 1)
        {
            Recon.SetActive(true);
        }else{
            Recon.SetActive(false);
        }

        if (Class == 2)
        {
            Eng.SetActive(true);
        }else{
            Eng.SetActive(false);
        }

        if (Class == 3)
        {
            Heavy.SetActive(true);
        }else{
            Heavy.SetActive(false);
        }

        if (Class == 4)
        {
            Assault.SetActive(true);
        }else{
            Assault.SetActive(false);
        }


    }
}
