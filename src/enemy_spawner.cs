/*
 * Runs a level's enemy waves from Update: once two or fewer objects tagged enemy_soldier remain,
 * it picks a wave size and a start index, then spawns one soldier per frame. Soldiers cycle
 * through the start positions and each is told its index through my_spawn_id. After each wave it
 * adds at most one helicopter and one humvee, until the per-level counts in number_of_helis and
 * number_of_humvees are met. After the last wave it spawns whatever remains and sets
 * GameManager.waves_completed. Awake fixes the level's rocket allowance, which other code reads
 * through the static max_rockets.
 */
using UnityEngine;

public class enemy_spawner : MonoBehaviour {
	public static int max_rockets;
	public int [] number_of_waves ; //these arrays contain number of waves..and humvees in each level,
	public GameObject enemy_soldier_prefab;
	public GameObject para_trooper_prefab;
	array_start_pos start_positions_script; //this is reference of script which is holding all the start points fo enemies
	int counter ;
	bool can_gen_enemies;
	int number_to_generate;
	int start_rand;
	int max_start_pos;
	[HideInInspector]
	public bool waves_completed;
	int min_enemies =2;
	int current_wave;
	int max_waves;
	int level_no;
	public GameObject humvee_prefab;
	public int [] number_of_humvees ;
	public int [] number_of_helis;
	class_of_trans start_pos_script;
	int max_humvee_start_pos;
	int humvee_rand_pos;
	int humvee_generated;
	class_of_trans heli_start_pos;
	int max_heli_start_pos;
	int ran_heli_start_pos;
	int heli_generated;
	public GameObject heli_prefab;
	public int[] max_number_of_waves ;
	int max_of_wave;
	InGameGUI gui_script;
	class_of_trans para_trooper_start_pos;
	/// <summary>
	/// A level number of 0 is treated as 1, so every per-level array lookup here and in Start uses
	/// index 1 or higher.
	/// </summary>
	void Awake(){
		level_no = GameManager.level_no;
		if(level_no == 0){
			level_no = 1;
		}
		if(level_no < number_of_helis.Length && level_no < number_of_humvees.Length ){
			// One rocket per heli and humvee plus one spare; for example, 2 helis and 3 humvees
			// give 6.
			max_rockets = number_of_helis[level_no] + number_of_humvees[level_no] +1;
		}else{
			max_rockets = 3;
			Debug.Log("problem is with the level number and array in enemy_spawner");
		}
		if(!PlayerPrefs.HasKey("saved_missiles"))
		{
			PlayerPrefs.SetInt("saved_missiles",0);
		}
		if(GameObject.FindGameObjectWithTag("ingamegui") != null){
						gui_script = GameObject.FindGameObjectWithTag("ingamegui").GetComponent<InGameGUI>() as InGameGUI;
						// The GUI receives this level's total before saved missiles are added, so
						// with 4 saved and a total of 6, the GUI shows 6 while max_rockets ends at
						// 10.
						gui_script.total_level_rockets = max_rockets;
		}else{
			Debug.Log("enemy spawner::: issue in finding ingamegui script");
		}
		int old = PlayerPrefs.GetInt("saved_missiles",0);
		max_rockets = old +max_rockets;
	}
	// Use this for initialization
	void Start () {
		waves_completed = false;
		can_gen_enemies = false;
		start_positions_script= GameObject.FindGameObjectWithTag("env").GetComponent<array_start_pos>() as array_start_pos;
		max_start_pos = start_positions_script.array_enemy_pos.Length;
		// number_of_waves is indexed without a bounds check, so it needs an entry for every level
		// that can be reached.
		max_waves = number_of_waves[level_no];
		current_wave =0;
		start_pos_script = GameObject.FindGameObjectWithTag("humvee_spawn_pos").GetComponent<class_of_trans>()as class_of_trans;
		max_humvee_start_pos = start_pos_script.trasn.Length;
		humvee_rand_pos = Random.Range(0,max_humvee_start_pos);
		heli_start_pos = GameObject.FindGameObjectWithTag("heli_spawn_pos").GetComponent<class_of_trans>()as class_of_trans;
		max_heli_start_pos = heli_start_pos.trasn.Length;
		ran_heli_start_pos = Random.Range(0,max_heli_start_pos);
		if(level_no < max_number_of_waves.Length && level_no >0)
		{
			max_of_wave = max_number_of_waves[level_no];
		}
		else
		{
			// max_of_wave is the exclusive upper bound for wave size in Update; this fallback
			// yields 10 to 14.
			max_of_wave = Random.Range(10,15);
			Debug.Log("maximum number of waves is not defined in aray");
		}
		if(GameObject.FindGameObjectWithTag("para_trooper_start") ){
			para_trooper_start_pos =GameObject.FindGameObjectWithTag("para_trooper_start").GetComponent<class_of_trans>()as class_of_trans;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Once every wave is spawned, Update only keeps the completed flags set and does no more
		// work.
		if(current_wave >= max_waves)
		{
			if(!waves_completed)
			{
				GameManager.waves_completed = true;
			}
			waves_completed = true;
			return;
		}
		if(!can_gen_enemies)
		{
			counter++;
			// The counter is not reset, so after the first few frames the soldier count is checked
			// on every frame.
			if(counter >= 5)
			{
				GameObject [] temp = GameObject.FindGameObjectsWithTag("enemy_soldier");
				if(temp.Length <= min_enemies)
				{ 
					// The integer Random.Range excludes its upper bound; for example, a
					// max_of_wave of 12 gives 6 to 11 soldiers.
					number_to_generate = Random.Range(6,max_of_wave);
					start_rand = Random.Range(0,max_start_pos);
					can_gen_enemies = true;
				}
			}
		}else
		{
			if(number_to_generate > 0)
			{
				// One soldier per frame, with the start index wrapping; with 5 positions and a
				// start of 3, a wave of 7 uses positions 3, 4, 0, 1, 2, 3, 4.
				GameObject ins_pos = (GameObject) Instantiate(enemy_soldier_prefab,start_positions_script.array_enemy_pos[start_rand].position,Quaternion.identity);
				ins_pos.SendMessage("my_spawn_id",start_rand);
				start_rand++;
				number_to_generate--;
				if(start_rand >= max_start_pos)
				{
					start_rand =0;
				}
			}else
			{
				can_gen_enemies = false;
				current_wave++;
				if(heli_generated < number_of_helis[level_no]){
					make_heli();
					heli_generated=heli_generated+1;
				}
				if(humvee_generated < number_of_humvees[level_no]){
					make_humvee();
					humvee_generated=humvee_generated+1;}
				// After the final wave, the remaining humvees and helis are all spawned at once so
				// that the level's counts are met.
				if(current_wave >= max_waves)
				{
					GameManager.waves_completed = true;
					while(humvee_generated < number_of_humvees[level_no]){
						make_humvee();
						humvee_generated=humvee_generated+1;}
					while(heli_generated < number_of_helis[level_no]){
						make_heli();
						heli_generated=heli_generated+1;}
					
				}
			}
		}
	}
	/// <summary>
	/// Spawns at the current humvee start point, passes that index through set_spawn_id, then moves
	/// to the next point with wraparound; does nothing when no prefab is set.
	/// </summary>
	public void make_humvee(){
		if(humvee_prefab != null){
			GameObject ins_humv = (GameObject)Instantiate(humvee_prefab,start_pos_script.trasn[humvee_rand_pos].position,Quaternion.identity);
			ins_humv.SendMessage("set_spawn_id",humvee_rand_pos);
			humvee_rand_pos++;
			if(humvee_rand_pos >= max_humvee_start_pos)
			{
				humvee_rand_pos = 0;
			}
		}
	}
	/// <summary>
	/// Works like make_humvee; the index goes to the helicopter's my_spawn_id and picks its
	/// destination.
	/// </summary>
	public void make_heli()
	{
		
		if(heli_prefab != null){
			GameObject	help_ins = Instantiate(heli_prefab,heli_start_pos.trasn[ran_heli_start_pos].position,Quaternion.identity)as GameObject;
			help_ins.SendMessage("my_spawn_id",ran_heli_start_pos);
			ran_heli_start_pos++;
			if(ran_heli_start_pos >= max_heli_start_pos)
			{
				ran_heli_start_pos = 0;;
			}
		}
	}
	/// <summary>
	/// Picks a fresh random start point, then schedules one humvee every 10 seconds, at 10, 20, 30
	/// seconds and so on.
	/// </summary>
	public void invoke_humvees()
	{
		humvee_rand_pos = Random.Range(0,max_humvee_start_pos);
		if(number_of_humvees[level_no] > 0){
		for(int i=1; i <= number_of_humvees[level_no]; i++)
		{
			Invoke("make_humvee",i*10);
		}
		}
	}
	/// <summary>
	/// Schedules helicopters at 12-second spacing, at 12, 24 seconds and so on.
	/// </summary>
	public void invoke_heli()
	{
		
		for(int i=1; i <= number_of_helis[level_no]; i++)
		{
		Invoke("make_heli",i*12);
		}

	}
}
