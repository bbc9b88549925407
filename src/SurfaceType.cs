using UnityEngine;

public class SurfaceType : MonoBehaviour {

    public Surface TypeOfSurface;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
