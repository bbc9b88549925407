using UnityEngine;

public class enemy_controller : MonoBehaviour {
	/// <summary>
	/// Indexes used here: 0 run, 2 sniper idle, 4 death, 5 firing, 6 explosion death, 7 paradrop.
	/// </summary>
	public string [] animations ;//array which will hold the animation name of this character..make sure you follow the syntax
	public Animation anim;
	public GameObject bullet_prefab; //the bullet which will be fired by this character.
	public Transform bullet_fire_pos; //the position of the bullet.
	GameObject player;//the reference of the player in the game.
	public GameObject blood_prefab;//the blood prefab which will be instantiated when bullet is hitted by player...re don't change if you are not want to..just add your blood effect here to enemy.
	public Transform blood_ins_pos; //The position from which blood prefab will be instantiated...just edit where you want and add child to the enemy..
	[HideInInspector]
	public int my_pos_id = -1;//let us assume that there are 10 start point when this character will be initialized ,then this will give start index which tells at which position his character is initialized..set -1
	Vector3 player_pos;//the current player pos which will be used to find the humvee..and then to fire at that time
	dest_positions dest_script; //the script which holsd the destination array of humvees
	NavMeshAgent agent; //the nav mesh agent of this character
	bool is_running;
	string current_animation ; //the current animation which is existing on this character ..will use this for changing the animation.
	bool is_dead; //flag for holding the dead check.
	Vector3 target_point;//the current destination of this this character..
	int counter;
	bool is_soldier_dead;
	int health_value =100; //total health of this character..set as you wish..the bullet damage is selected according to this..no need to set
	int bullet_count;
	InGameGUI gui_script;
	public GameObject air_strike_explosion; //the particle system which will be displayed when ever this enemy is dies by arrie strike..to show some effect,just another effect on soldier
	public bool is_para_trooper;
	public GameObject parashoot;
	public bool should_not_move; //for setting the path to this enemy character,...i have used this flag for making the sniper who is waitng on zipline.. 
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		player_pos = player.transform.position;
		agent = GetComponent<NavMeshAgent>()as NavMeshAgent;
		dest_script = GameObject.FindGameObjectWithTag("dest_pos").GetComponent<dest_positions>()as dest_positions; //getting script to access destination array humves
		// An id outside the destination array falls back to a random destination.
		if(my_pos_id == -1 || my_pos_id >= dest_script.dest_pos.Length){
			my_pos_id = Random.Range(0,dest_script.dest_pos.Length);//if spawn id is not set from where we are instantiating...then automatically it will decide distination among available destination available in the array.
		}
		if(!is_para_trooper && !should_not_move){
			// Soldiers stop at a random point up to 4 units from the destination on x and 5 on z,
			// so they do not stack.
			target_point = new Vector3(dest_script.dest_pos[my_pos_id].position.x +Random.Range(-4,4),dest_script.dest_pos[my_pos_id].position.y,dest_script.dest_pos[my_pos_id].position.z+Random.Range(-5,5));//generating the random position around the destination.
			agent.SetDestination(target_point);	//and set the destination
			agent.speed = Random.Range(7,9.0f);//decide the speed limit
			anim.CrossFade(animations[0],0.01f);//set current animation.run
			current_animation = animations[0];
			is_running = true;
		}else if(is_para_trooper){
			target_point =  dest_script.dest_pos[my_pos_id].position;
			is_running = true;
			current_animation = animations[7];//paradrop
			agent.enabled = false;
		}else if (should_not_move){
			current_animation = animations[2];//sniting
			agent.enabled = false;
		}
		gui_script = GameObject.FindGameObjectWithTag("ingamegui").GetComponent<InGameGUI>() as InGameGUI;
		}
	
	// Update is called once per frame
	void Update () {
		// Dead soldiers, and all soldiers while the GUI Mode is not 0, skip all logic including
		// firing.
		if(is_dead || gui_script.Mode != 0)
		{ 
			return;}
		if(is_running && !should_not_move){//if it is active
			if(is_para_trooper)
			{	transform.position = Vector3.MoveTowards(transform.position,target_point,10*Time.deltaTime);}
			counter ++;
			if(counter >= 5){ //and if the counter value reaches 5...if you run this calculation every fram it may consume processing power
				counter = 0;
				float dis = Vector3.Distance(target_point,transform.position);
				// Ground soldiers stop within 4 units, while paratroopers need to be within 1 unit
				// before they land.
				if(dis <= 4 && !is_para_trooper)//check the distance...if it is less then 4
				{
					is_running = false;//the is running flag is false no need to check...
					current_animation = animations[5];//start the firing animation . or skip this animation remain in idle pose and start fire or any thing you want
					if(agent.hasPath){
						agent.ResetPath();
						agent.Stop();
						agent.enabled = false;} //this three line will stop the agent from moving so it will look like as it arrives the destination..
				}else if(dis <= 1 && is_para_trooper)
				{	is_running = false;
					current_animation = animations[5];//start the firing animation . or skip this animation remain in idle pose and start fire or any thing you want
					// Lands the paratrooper at a fixed height of 0.09.
					transform.position = new Vector3(transform.position.x,0.09f,transform.position.z);
					parashoot.SetActive(false);
				}
			}
		}else{
			transform.LookAt(player_pos); //if it is not walking mode always look at the player
		}

		// A bullet is fired each time the firing animation ends and is restarted, so the fire rate
		// follows the clip length.
		if(!anim.IsPlaying(current_animation))
		{//always play the current Animation even if it is not assigned
			anim.CrossFade(current_animation,0.01f);
			if(current_animation == animations[5]){//if the animation is hitting or start firing
				GameObject ins_bul = Instantiate(bullet_prefab,bullet_fire_pos.position,Quaternion.identity)as GameObject;
				enemy_bullet_mover move_script = ins_bul.GetComponent<enemy_bullet_mover>()as enemy_bullet_mover;
				// Most shots land 5 to 9 units to the side on x; every fifth shot goes straight at
				// player_pos.
				move_script.target = new Vector3(player_pos.x +Random.Range(5,10),player_pos.y +Random.Range(0,4),player_pos.z);
				bullet_count ++;
				if(bullet_count % 5 == 0)
				{ 
					move_script.target = player_pos; //for every 5 bullets set the target position at player so that more hitting will be there..but this is not like cheating it will look like normal aaerooican soldier fire, if you see carefully there are lot off cross fires..2 to 4 meter away.
				}
			}
		}
	}
	void OnTriggerEnter(Collider other)//if the bullet hits the enemy
	{
		if(other.CompareTag("Bullet"))
		{
			Damage script = other.gameObject.GetComponent<Damage>() as Damage;
			if(script != null){
				health_value = health_value-script.Damage; 
				// A hit of more than 80 damage also sends explode to every other soldier, which
				// only hurts those within 15 units.
				if(script.Damage > 80){
					GameObject [] enemys = GameObject.FindGameObjectsWithTag("enemy_soldier");
					if(enemys.Length > 0)
					{
						foreach(GameObject g in enemys)
						{
						if(g != null && g != this.gameObject)
						{
							g.SendMessage("explode",transform.position);}
						}
					}
				}
			}else{
				// Bullets without a Damage component take off a flat 20.
				health_value = health_value-20;}
			Instantiate(blood_prefab,blood_ins_pos.position,Quaternion.identity);//always show the blood so that it will look like enemy is getting damaged
			// is_soldier_dead keeps the death steps from running twice when hits keep coming.
			if(health_value <= 0 && !is_soldier_dead) //if health is less then 0....
			{
				is_dead = true; //make the dead flag to true
				if(agent.hasPath)//stop the agent
				{agent.Stop();}
				if(is_para_trooper && is_running)
				{
					this.rigidbody.isKinematic = false;
					this.rigidbody.useGravity = true;
					parashoot.SetActive(false);
				}
				anim.Stop();
				anim.CrossFade(animations[4],0.1f);//play the animation of dead
				current_animation = animations[4];//change the current animation to dead
				BoxCollider col = gameObject.GetComponent<BoxCollider>()as BoxCollider;
				col.enabled = false;//dont check for the collsion
				is_soldier_dead = true;
				GameManager.soldier_killed ++;
				// A soldier with should_not_move sends explode to its root object instead of being
				// destroyed after 4 seconds.
				if(should_not_move){
					this.gameObject.transform.root.gameObject.SendMessage("explode");
				}else{
					Destroy(gameObject,4);}//destroy the gameobject in 4 seconds
				// Only the bullet that kills is sent Active; other hits leave the bullet
				// untouched.
				other.gameObject.SendMessage("Active");//set the bullet to inactive so that it can be reused again
				}
			}
	}
	
	/// <summary>
	/// Rocket hits take 20, so five of them kill a soldier at full health.
	/// </summary>
	public void damage()//when the rocket touches.
	{ 
		if(!is_soldier_dead)
		{
			health_value = health_value- 20; 
			Instantiate(blood_prefab,blood_ins_pos.position,Quaternion.identity);
			if(health_value <= 0)
			{
				is_dead = true;
				if(agent.hasPath)
				{agent.Stop();}
				if(is_para_trooper && is_running)
				{
					this.rigidbody.isKinematic = false;
					this.rigidbody.useGravity = true;
					parashoot.SetActive(false);
				}
				anim.CrossFade(animations[4],0.01f);
				current_animation = animations[4];
				BoxCollider col = gameObject.GetComponent<BoxCollider>()as BoxCollider;
				col.enabled = false;
				is_soldier_dead = true;
				GameManager.soldier_killed ++;
				if(should_not_move){
					this.gameObject.transform.root.gameObject.SendMessage("explode");
				}else{
					Destroy(gameObject,4);}
			}
		}
	}
	
	public void explode(Vector3 point){
		if(!is_soldier_dead){
			float dis = Vector3.Distance(transform.position,point);
			if(dis <=15)
			{
				// Any soldier within 15 units is made to fall with physics, even when it survives
				// the hit.
				rigidbody.isKinematic = false;
				rigidbody.useGravity = true;
				// 100 damage kills a soldier at full health; no other death path plays the
				// explosion animation.
				health_value = health_value- 100; 
				Instantiate(blood_prefab,blood_ins_pos.position,Quaternion.identity);
				if(health_value <= 0)
				{
					is_dead = true;
					if(agent.hasPath)
					{agent.Stop();}
					if(is_para_trooper && is_running)
					{
						this.rigidbody.isKinematic = false;
						this.rigidbody.useGravity = true;
						parashoot.SetActive(false);
					}
					anim[animations[6]].speed = 0.8f;
					anim.CrossFade(animations[6],0.01f);
					current_animation = animations[6];
					BoxCollider col = gameObject.GetComponent<BoxCollider>()as BoxCollider;
					col.enabled = false;
					GameManager.soldier_killed ++;
					is_soldier_dead = true;
					if(should_not_move){
						this.gameObject.transform.root.gameObject.SendMessage("explode");
					}else{
						Destroy(gameObject,4);}
				}
			}
		}
	}
	public void die_with_air_strike()//called when the air strike bomb colldes
	{ 
		if(!is_soldier_dead)
		{
			// 1000 damage always kills, whatever health is left.
			health_value = health_value- 1000; 
			Instantiate(blood_prefab,blood_ins_pos.position,Quaternion.identity);
			if(health_value <= 0)
			{
				is_dead = true;
				if(agent.hasPath)
				{agent.Stop();}
				if(is_para_trooper && is_running)
				{
					this.rigidbody.isKinematic = false;
					this.rigidbody.useGravity = true;
					parashoot.SetActive(false);
				}
				anim.CrossFade(animations[4],0.01f);
				current_animation = animations[4];
				BoxCollider col = gameObject.GetComponent<BoxCollider>()as BoxCollider;
				col.enabled = false;
				is_soldier_dead = true;
				GameManager.soldier_killed ++;
				if(air_strike_explosion != null)
				{
					Instantiate(air_strike_explosion,transform.position,Quaternion.identity);
				}
				if(should_not_move){
					this.gameObject.transform.root.gameObject.SendMessage("explode");
				}else{
					Destroy(gameObject,4);
				}
			}
		}
	}
	public void my_spawn_id(int id)//this will be called from enemy spawner for every enemy to set the desination according to the number of spawn which they have been initialised
	{
		my_pos_id = id;
	}
	/// <summary>
	/// Setting the firing animation makes the soldier start shooting the next time Update restarts
	/// it.
	/// </summary>
	public void start_firing()
	{
		current_animation = animations[5];
	}
		
}
