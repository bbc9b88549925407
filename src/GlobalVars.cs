using UnityEngine;

/// <summary>
/// Holds camera references set in the Inspector.
/// </summary>
public class GlobalVars : MonoBehaviour
{
    public GameObject cam;
    public Camera Mcamera;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
