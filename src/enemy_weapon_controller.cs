/*
 * Aims at the player position captured in Start. It fires once the player comes within
 * min_distance of this object's root, or once start_firing is called. Without has_rocket it fires
 * only bullets. With has_rocket it randomly picks bullet mode or a 3-second rocket mode, and picks
 * again after 50 bullets or after each rocket. Each shot gets an enemy_bullet_mover target offset
 * by 0 to 3 units in x and y from that captured position.
 */
using UnityEngine;

public class enemy_weapon_controller : MonoBehaviour {
	Transform player;
	Vector3 player_pos;
	int counter;
	public float min_distance;
	bool can_fire;
	public GameObject bullet_prefab;
	public Transform bullet_pos;
	public float fire_rate =0.04f;
	float next_fire_time;
	public bool has_rocket;
	float simple_fire_rate;
	float rocket_fire_rate;
	bool fire_rocket_on;
	public GameObject rocket_prefab;
	int number_of_fire;
	InGameGUI gui_script;//we are not using this gui_script but dont edit as it will effect your prefab..
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
		player_pos = player.position;
		if(has_rocket){
			// The inspector fire_rate is kept so can_fire_change can restore it when leaving
			// rocket mode; Random.Range(0,2) yields 0 or 1, a coin flip.
			simple_fire_rate = fire_rate;
			rocket_fire_rate = 3.0f;
			int rand = Random.Range(0,2);
			switch(rand)
			{
			case 0:
				fire_rocket_on = false;
				fire_rate = simple_fire_rate;
				break;
			case 1:
				fire_rocket_on = true;
				fire_rate = rocket_fire_rate;
				break;
			}
		}
		gui_script = GameObject.FindGameObjectWithTag("ingamegui").GetComponent<InGameGUI>()as InGameGUI;
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(player_pos);
		if(!can_fire)
		{ 
			counter ++;
			// Distance is checked every fifth frame and measured from the root object; once
			// can_fire is set it stays set.
			if(counter >= 5){
				counter =0;
				float dis = Vector3.Distance(player.transform.position,transform.root.gameObject.transform.position);
				if(dis < min_distance)
				{
					can_fire = true;
				}
			}
		}else{
			shoot();
		}
	}
	public void shoot()
	{  
		if(!has_rocket)
		{
			// next_fire_time holds the time of the last shot, so a shot at 2.00 s with a rate of
			// 0.04 allows the next one after 2.04 s.
			if(Time.time > next_fire_time + fire_rate)
			{
				next_fire_time = Time.time;
				GameObject  ins_bullet = Instantiate(bullet_prefab,bullet_pos.position,Quaternion.identity) as GameObject;
				enemy_bullet_mover bullet = ins_bullet.GetComponent<enemy_bullet_mover>() as enemy_bullet_mover;
				bullet.target = new Vector3(player_pos.x + Random.Range(0,4),player_pos.y +Random.Range(0,4),player_pos.z);}
		}else{
			
			if(!fire_rocket_on){
				if(Time.time > next_fire_time + fire_rate)
				{
					next_fire_time = Time.time;
					GameObject  ins_bullet = Instantiate(bullet_prefab,bullet_pos.position,Quaternion.identity) as GameObject;
					enemy_bullet_mover bullet = ins_bullet.GetComponent<enemy_bullet_mover>() as enemy_bullet_mover;
					bullet.target = new Vector3(player_pos.x + Random.Range(0,4),player_pos.y +Random.Range(0,4),player_pos.z);
					number_of_fire ++;
					// In bullet mode, the mode is picked again after 50 bullets.
					can_fire_change(50); //50 is for before the tank, heli fires rocket, after the number is 50 bullets is fired, then set will change from tank bullet to rocket firing..
				}
			}
				else{
				if(Time.time > next_fire_time + fire_rate)
				{
					next_fire_time = Time.time;
					GameObject  ins_bullet = Instantiate(rocket_prefab ,bullet_pos.position,Quaternion.identity) as GameObject;
					enemy_bullet_mover bullet = ins_bullet.GetComponent<enemy_bullet_mover>() as enemy_bullet_mover;
					bullet.target = new Vector3(player_pos.x + Random.Range(0,4),player_pos.y +Random.Range(0,4),player_pos.z);
					// The rocket is turned to face its target before it moves.
					ins_bullet.transform.LookAt(bullet.target);
					number_of_fire ++;
					// In rocket mode, the mode is picked again after every rocket.
					can_fire_change(1);
				}
			}
	}	
}
	public void start_firing()
	{
		can_fire = true;
	}
	/// <summary>
	/// Once the shot count reaches max, resets it and flips between bullet mode and rocket mode,
	/// together with the matching interval.
	/// </summary>
	public void can_fire_change(int max)
	{ 
		if(number_of_fire >= max)
		{
			number_of_fire = 0;
			int rand = Random.Range(0,2);
			switch(rand)
			{
			case 0:
				fire_rocket_on = false;
				fire_rate = simple_fire_rate;
				break;
			case 1:
				fire_rocket_on = true;
				fire_rate = rocket_fire_rate;
				break;
			}
		}
	}
}
