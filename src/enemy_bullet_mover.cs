using UnityEngine;

public class enemy_bullet_mover: MonoBehaviour {
	
	[HideInInspector]
	public Vector3 target;
	public float damage = 2;
	public bool is_rocket;
	
	// Use this for initialization
	void Start () {
		if(!is_rocket){
			define_damage();}
	}
	
	
	// Update is called once per frame
	void Update () {
		// A zero target means none was set, so the object stays where it was spawned.
		if(target != Vector3.zero){
			if(transform.position == target){
				if(is_rocket){
					gameObject.SendMessage("Active");}
				Destroy(gameObject);
				return;}
			transform.position = Vector3.MoveTowards(transform.position,target,100.0f*Time.deltaTime);
		}
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			other.SendMessage("make_damage",damage);
			if(is_rocket){
				gameObject.SendMessage("Active");}
		}
	}
	public void define_damage()
	{
		int gm_level = GameManager.level_no;
		//damage is decided according to current level,this will be change accrding to your difficulty.
		damage = Mathf.Clamp((float)(gm_level/2),2,4);
	}
}
