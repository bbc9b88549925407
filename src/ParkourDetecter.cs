/*
 * Probes the geometry around the character with raycasts from four detector transforms. Each frame
 * GroundedCheck updates PJump, Sliding and AnimStates.Falling, while the low, high and dense flags
 * are set by Parkour only on the frame Climb is pressed and cleared on every other frame, so
 * readers see them true for a single frame.
 */
using UnityEngine;

public class ParkourDetecter : MonoBehaviour {

	AnimStates AS_S;
	Animator anim;
	[Header ("Parkour Stuffs")]
	public bool PHigh;
	public bool PLow;
	public bool PDense;
	public bool PJump;
	public bool Sliding;
	public Transform ParkourDetector;
	public Transform ParkourDetectorTop;
	public Transform ParkourDetectorDense;
	public Transform ParkourDetectorJump;
	Ray VaultRay;
	[HideInInspector]
	public RaycastHit VaultHit;
	Ray ClimbRay;
	[HideInInspector]
	public RaycastHit ClimbHit;
	Ray DenseRay;
	[HideInInspector]
	public RaycastHit DenseHit;
	public float prkrdtector = 0.4f;
	// Use this for initialization
	void Start () {
		AS_S = GetComponent<AnimStates> ();
		anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		GroundedCheck ();
		if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Climb")) {
			Parkour ();
		} else { 
			PLow = false;
			PHigh = false;
			PDense = false;
		}
	}

	void GroundedCheck ()
	{
		Ray ray = new Ray (ParkourDetectorJump.position, ParkourDetectorJump.forward);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit, 1)) {
			PJump = true;

			// A surface tagged Slide turns the body toward that object's rotation at rate
			// deltaTime × 5 and sets the animator's Slide bool, which also stops
			// InputControl.CharacterLook from turning.
			if (hit.collider.tag == "Slide") {
				transform.rotation = Quaternion.Lerp (transform.rotation, hit.transform.rotation, Time.deltaTime * 5);
				Sliding = true;
			} else
				Sliding = false;

		} else {
			PJump = false;
			Sliding = false;
		}

		AS_S.Falling = PJump ? false : true;
		anim.SetBool ("Slide", Sliding);
	}


	public void Parkour() {
		Ray ray1 = new Ray(ParkourDetector.position, ParkourDetector.forward);
		Ray ray2 = new Ray(ParkourDetectorTop.position, ParkourDetectorTop.forward);
		Ray ray3 = new Ray(ParkourDetectorDense.position, ParkourDetectorDense.forward);
		// Each ray reaches prkrdtector (0.4 by default) and sets its flag only when it hits a
		// collider tagged Parkour; the hit data stays in the public fields.
		if (Physics.Raycast(ray1, out VaultHit, prkrdtector)) {
			if(VaultHit.collider.gameObject.tag == "Parkour")
				PLow = true;
			else 
				PLow = false;
		} else {
			PLow = false;
		}
		if (Physics.Raycast(ray2, out ClimbHit, prkrdtector)) {
			if(ClimbHit.collider.gameObject.tag == "Parkour")
				PHigh = true;
			else 
				PHigh = false;
		} else {
			PHigh = false;
		}
		if (Physics.Raycast(ray3, out DenseHit, prkrdtector)) {
			if(DenseHit.collider.gameObject.tag == "Parkour")
				PDense = true;
			else 
				PDense = false;
		} else {
			PDense = false;
		}

	}
}
