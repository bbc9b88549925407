/*
 * Keeps air strike, medic pack and shield counts in PlayerPrefs, seeded in Awake with defaults of
 * 1, 1 and 0. Start loads them and sends them to InGameGUI. bombard_enemies spawns a jet beside
 * the player, or beside the main camera, and spends one strike. use_medic_kit forwards to the
 * player and spends one pack. Each spend saves the new count and refreshes the GUI.
 */
using UnityEngine;

public class store_item_controller : MonoBehaviour {
	GameObject player;
	InGameGUI gui_script;
	int air_strike_count;
	bool can_bombar;
	int medic_pack_count;
	int shield_count; 
	public GameObject jet;
	void Awake(){
		set_player_prefs();
	}
	// Use this for initialization
	void Start () {
		// Runs before gui_script is found, so its own GUI refresh is skipped and set_gui_values
		// below sends the values instead.
		calculate_variable_values();
		gui_script = GameObject.FindGameObjectWithTag("ingamegui").GetComponent<InGameGUI>()as InGameGUI;
		set_gui_values();
		can_bombar = true;
		if(GameObject.FindGameObjectWithTag("Player")){
			player = GameObject.FindGameObjectWithTag("Player");}
	}
	
	public void set_player_prefs()
	{
		if(!PlayerPrefs.HasKey("air_strike_count"))
		{
			PlayerPrefs.SetInt("air_strike_count",1);
		}
		if(!PlayerPrefs.HasKey("medic_pack_count"))
		{
			PlayerPrefs.SetInt("medic_pack_count",1);
		}
		if(!PlayerPrefs.HasKey("shield_count"))
		{
			PlayerPrefs.SetInt("shield_count",0);
		}
	}
	 
	public void calculate_variable_values()
	{
		air_strike_count = PlayerPrefs.GetInt("air_strike_count");
		medic_pack_count = PlayerPrefs.GetInt("medic_pack_count");
		shield_count = PlayerPrefs.GetInt("shield_count");
		if(gui_script != null){
						set_gui_values();
		}
	}
	public void set_gui_values()
	{
		gui_script.set_items_gui_values( air_strike_count, medic_pack_count, shield_count);
	}
	public void bombard_enemies() //when the air_strike button pressed this method will be called
	{
		if(air_strike_count > 0){
			// Without a player or main camera, the jet is placed relative to the world origin.
			Vector3 point = Vector3.zero;
			if(GameObject.FindGameObjectWithTag("Player") != null){
				point = GameObject.FindGameObjectWithTag("Player").transform.position;}
			else if(Camera.main != null){
				point = Camera.main.transform.position;}
			// The jet starts 10 units along negative x and 2 below the point, then turns toward
			// it.
			GameObject ins_jet = Instantiate(jet,new Vector3(point.x-10,point.y-2,point.z),Quaternion.identity)as GameObject;
			ins_jet.transform.LookAt(point);
			consume_air_strike();
		}
	}
	public void consume_air_strike()//after bombing it will be called
	{ 
		if(air_strike_count >0)
		{
			air_strike_count = (air_strike_count-1);
			PlayerPrefs.SetInt("air_strike_count",air_strike_count);
		}
		set_gui_values();
	}
	public void use_medic_kit() //when the medic kit button pressed in ingame gui this method will be called
	{ 
		// Needs the player found in Start; without one, no pack is spent.
		if(player != null && medic_pack_count >0){
			player.SendMessage("use_medic_kit");
			medic_pack_count = (medic_pack_count-1);
			PlayerPrefs.SetInt("medic_pack_count",medic_pack_count);
			set_gui_values();
		}
	}
}
