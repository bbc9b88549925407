/*
 * Keeps a living, climbing character pinned to its ladder each frame by copying LadderPos's x, z
 * and rotation, leaving height free for animation; death clears isClimbing.
 */
using UnityEngine;

public class LadderControl : MonoBehaviour {

	public Transform LadderPos;
	Animator anim;
	public bool isClimbing;
	void Start () {
		anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (GetComponent<Health> ().alive) {
			if (isClimbing) {
				var pos = transform.position;
				pos.x =LadderPos.transform.position.x;
				pos.z =LadderPos.transform.position.z;
				transform.position=pos;
				transform.rotation = LadderPos.rotation;
			}
		} else {
			isClimbing = false;
		}
	}
}
