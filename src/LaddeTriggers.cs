/*
 * Ladder trigger volumes that start and end climbing for a character whose collider carries a
 * Hitmark. A Starter trigger starts climbing when Interact is pressed while the character stays
 * inside, and a non-Starter trigger ends climbing as soon as a climbing character enters. Both act
 * only on colliders without a PhotonView or on the locally owned one.
 */
using UnityEngine;

public class LaddeTriggers : MonoBehaviour {

	public bool Starter;
	public Transform LadderPos;

	void OnTriggerStay(Collider other) {
		if (!other.GetComponent<PhotonView>()) {
			if (Starter) {
				if (other.gameObject.GetComponent<Hitmark> ()) {
					if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Interact")) {
						// LadderControl and Animator are found on the GameObject of
						// Hitmark.HealthScript, not on the collider itself; LadderPos must be set
						// because LadderControl.Update reads it every frame while isClimbing is
						// true.
						other.gameObject.GetComponent<Hitmark> ().HealthScript.gameObject.GetComponent<LadderControl> ().LadderPos = LadderPos;
						other.gameObject.GetComponent<Hitmark> ().HealthScript.gameObject.GetComponent<LadderControl> ().isClimbing = true;
						other.gameObject.GetComponent<Hitmark> ().HealthScript.gameObject.GetComponent<Animator> ().SetTrigger ("LadderStart");
					}
				}
			}
		} 
		else 
		{
			if (other.GetComponent<PhotonView>().isMine && Starter)
			{

				if (other.gameObject.GetComponent<Hitmark>() != null)
				{
					if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Interact"))
					{
						other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<LadderControl>().LadderPos = LadderPos;
						other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<LadderControl>().isClimbing = true;
						other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<Animator>().SetTrigger("LadderStart");
					}
				}
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (!other.GetComponent<PhotonView>())
		{
			if (!Starter)
			{
				if (other.gameObject.GetComponent<Hitmark>())
				{
					// Only a character already climbing is affected, so passing through an exit
					// trigger otherwise does nothing.
					if (other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<LadderControl>().isClimbing)
					{
						other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<LadderControl>().isClimbing = false;
						other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<Animator>().SetTrigger("LadderExit");
						other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<LadderControl>().LadderPos = null;
					}
				}
			}
		} 
		else 
		{
			if (other.GetComponent<PhotonView>().isMine && !Starter)
			{

				if (other.gameObject.GetComponent<Hitmark>())
				{
					if(other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<LadderControl>().isClimbing)
					{
						other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<LadderControl>().isClimbing = false;
						other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<Animator>().SetTrigger("LadderExit");
						other.gameObject.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<LadderControl>().LadderPos = null;
					}
				}
			}
		}
	}
}
