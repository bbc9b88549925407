/*
 * Flies a helicopter toward a transform tagged heli_dest_pos, either the index set by my_spawn_id
 * before Start or a random one. Within 20 units it stops, turns toward the player, and then tells
 * its weapon object to start_firing. It has 100 health; damage and explode each destroy it only
 * once and count the kill in GameManager.heli_destroyed.
 */
using UnityEngine;

public class heli_controller: MonoBehaviour {
	Transform player;
	bool flying;
	int counter;
	public GameObject weapon;
	bool need_rotation;
	int total_health;
	bool is_destroyed;
	public GameObject air_strike_explosion;
	
	int my_pos_id = -1;
	Transform temp_target;
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
		class_of_trans class_call = GameObject.FindGameObjectWithTag("heli_dest_pos").GetComponent<class_of_trans>()as class_of_trans;
		int set_value;
		// An unset or out-of-range spawn id falls back to a random destination.
		if(my_pos_id == -1 || my_pos_id >= class_call.trasn.Length)
		{
			set_value = Random.Range(0,class_call.trasn.Length);
		}else{
			set_value = my_pos_id;
		}
		temp_target = class_call.trasn[set_value];
		flying = true;
		total_health = 100;//try to make prefab calculation from inspector or array..depends on your difficulty
	}
	
	// Update is called once per frame
	void Update () {
		if(flying)
		{
			Quaternion ro =Quaternion.LookRotation(temp_target.position - transform.position);
			// Slerp by 0.03 each frame closes part of the remaining angle, so the heli curves
			// toward the target while moving along its own forward at 8 units per second.
			transform.rotation = Quaternion.Slerp(transform.rotation,ro,0.03f);
			transform.Translate(Vector3.forward*8*Time.deltaTime);
			need_rotation = true;
		}else{
			if(need_rotation){
				Quaternion ro = Quaternion.LookRotation(player.transform.position - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation,ro,0.06f);
				Vector3 dir = (player.transform.position - transform.position).normalized;
				float dotp = Vector3.Dot(dir,transform.forward);
				// A dot product above 0.95 means facing within about 18 degrees; the heli then
				// snaps to face the player and, with need_rotation cleared, signals the weapon
				// only once.
				if(dotp > 0.95f){
					transform.LookAt(player.transform.position);
					need_rotation =false;
					if(weapon != null){
						weapon.SendMessage("start_firing");
					}
				}
			}
			return;}
		// Update returns early once flying stops, so this counter only runs while flying; it is
		// not reset, so after seven frames the distance is checked every frame.
		counter ++;
		if(counter >= 7)
		{
			float dis = Vector3.Distance(transform.position,temp_target.position);
			if(dis < 20){
				flying = false;
			}
		}
	}
	public void explode()
	{
		if(!is_destroyed){
			is_destroyed = true;
			GameManager.heli_destroyed ++;
			Destroy(this.gameObject);
		}
	}
	
	public void damage(int damage_amount)
	{
		if(is_destroyed){
			return;}
		total_health -= damage_amount;
		// Health must drop below zero: 100 health survives two 50-point hits at 0 and is destroyed
		// by a third.
		if(total_health < 0 && !is_destroyed)
		{
			is_destroyed = true;
			GameManager.heli_destroyed ++;
			if(air_strike_explosion != null)
			{
				Instantiate(air_strike_explosion,transform.position,Quaternion.identity);
			}
			Destroy(this.gameObject);
		}
	}
	public void my_spawn_id(int id) //this is called from the enemy spawner to set the particular destination for heli
	{
		my_pos_id = id;
	}

}
