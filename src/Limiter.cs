using UnityEngine;

public partial class Limiter : MonoBehaviour {
	[SerializeField]
	public OtherSettings other;
	private GameObject cam;
	private Camera Mcamera;
	AnimStates AnimST;
	private float Turn;
	// Use this for initialization
	void Start () {
		cam = GetComponent<GlobalVars>().cam;
		Mcamera = GetComponent<GlobalVars>().Mcamera;
		AnimST = GetComponent<AnimStates> ();
	}
	
	// Update is called once per frame
	void Update () {
		
		if (AnimST.InCover) {
			if (Turn < 120 && Turn > -20)
				AnimST.allowFire = true;
			else
				AnimST.allowFire = false;
		} else
			AnimST.allowFire = true;
		
		other.lookSpeed = 2;

		var cameraDirection = Mcamera.transform.right + Mcamera.transform.forward;
		var targetRotation = Quaternion.LookRotation (cameraDirection);
		targetRotation.x = targetRotation.z = 0;
		var finalRot = Quaternion.Lerp (transform.rotation, targetRotation, Time.deltaTime * other.lookSpeed);

		if (transform.rotation != finalRot) {
			
			Turn = Vector3.Angle (transform.forward, cameraDirection);
			cross = Vector3.Cross (transform.forward, cameraDirection);
			if (cross.y < 0)
				Turn = -Turn;
		} else
			Turn = 0;
	}
	[System.Serializable]
	public class OtherSettings
	{
		public LayerMask aimDetectionLayers;  			// The layers to test for an aim target.
		public float lookSpeed = 10;					// The speed the camera rotates to look at the aim target.
		public float lookDistance = 30;				// The distance to project the look target in front of the camera.
		public bool requireInputForTurn = true;			// Should the character only turn when controls are used?
	}
}
