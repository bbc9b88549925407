/*
 * Reads cross-platform input for a player character each frame and pushes it into AnimStates as
 * speed, direction, sprint, aim, fire and melee values, turning the body toward the camera's aim
 * point when moving or aiming. Update acts only for a character without a PhotonView or one owned
 * locally, and writes zeros while dead. ControlInput fills v, H, aim, fire and melee, drains
 * stamina, and handles roll, taunt, zoom and weapon switching, sending switches as buffered RPCs
 * when networked. The nested Stamina pauses input through ControlsPaused when it runs out and
 * restores it after refilling.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using Belderix;

public class InputControl : MonoBehaviour
{
	/// <summary>
	/// When false, Update still runs ControlInput, so stamina keeps updating, but stops pushing
	/// values into AnimStates; ControlsPaused clears it and Stamina.Use sets it again.
	/// </summary>
	public bool AssignInput;
	internal AnimStates AS_Script;
	internal WeaponControl Weap_Script;
	internal Health Health_Script;
	internal CoverSystemControl Cover_Script;
	Animator anim;
	[SerializeField]
	private float v;
	[SerializeField]
	private float H;
	bool leftfree;
	bool Rightfree;
	bool Sprint;
	bool isSprint;
	float turn;
	[SerializeField]
	private bool aim;
	bool fire;
	bool melee;
	//Get OBj - On Data
	[HideInInspector]
	public GameObject cam;
	[HideInInspector]
	public Camera Mcamera;
	[SerializeField]
	public Transform sprintButton;
	[SerializeField]
	public OtherSettings other;
	bool zoom;
	/// <summary>
	/// Counts consecutive frames Fire1 is held; reset on release.
	/// </summary>
	int touchCount;
	[SerializeField]
	Stamina stamina;

	[Space][Header("......Health Pack.....")]
	[SerializeField]
	Button HealthPackButton;
	Text healthPackCount;
	Belderix.Inventory.Details HealthPackDetail;
	[SerializeField][Range(1,50)]
	float speedMultiply=2f;
	[Space][Header("..........Auto Fire..............")]
	public bool AutoFire;
	public Button autoFireButton;
	[SerializeField]float healthInPack=250f;
	void Awake()
	{
		// Stamina.Use reaches this component through GameController.Instance.inputControl, so the
		// InputControl that ran Awake last is the one it pauses and resumes.
		GameController.Instance.inputControl = this;
		AS_Script = GetComponent<AnimStates>();
		Weap_Script = GetComponent <WeaponControl>();
		anim = GetComponent<Animator>();
		Cover_Script = GetComponent<CoverSystemControl>();
		cam = GetComponent<GlobalVars>().cam;
		Mcamera = GetComponent<GlobalVars>().Mcamera;

		Health_Script = GetComponent<Health> ();

		if (!GetComponent<PhotonView>())
		{
			cam = GetComponent<GlobalVars>().cam;
			Mcamera = GetComponent<GlobalVars>().Mcamera;
		}
		else
		{
			if (GetComponent<PhotonView>().isMine)
			{
				cam = GetComponent<GlobalVars>().cam;
				Mcamera = GetComponent<GlobalVars>().Mcamera;
			}
		}

		// Forces Fire1 to released so held-frame counting starts from an unpressed button.
		CrossPlatformInputManager.SetButtonUp ("Fire1");
		//...HealthPack...

		HealthPackStart ();

		if(autoFireButton != null){
			autoFireButton.onClick.RemoveAllListeners ();
			autoFireButton.onClick.AddListener(delegate {
				OnAutoFireClick();
			});
		}
	}

	void Update()
	{
		//NOT
		if (!GetComponent<PhotonView>())
		{
			if (Health_Script.alive)
			{
				ControlInput ();

				if (AssignInput) {
					if (v != 0 || H != 0) {
						// Movement turns the body only outside cover and while no parkour
						// animation runs (ParkourState 0).
						if (!AS_Script.InCover && anim.GetFloat ("ParkourState") == 0) {
							CharacterLook ();
						}
					}

					if (aim || Weap_Script.IsThrow) {
						CharacterLook ();
					}

					AS_Script.Speed = v;
					// While sprinting, sideways input is cut to a quarter (a fifth in the
					// networked branch), so H = 1 steers as 0.25.
					AS_Script.Direction = Sprint ? H / 4 : H;
					AS_Script.Sprint = Sprint;
					AS_Script.Turn = turn;
					AS_Script.Aiming = aim;
					AS_Script.Firing = fire;
					AS_Script.Fighting = melee;

					leftfree = Cover_Script.CoverOutLeft;
					Rightfree = Cover_Script.CoverOutRight;
				}
			}
			else
			{
				// Dead: all animation inputs are zeroed every frame.
				AS_Script.Speed = 0;
				AS_Script.Direction = 0;
				AS_Script.Sprint = false;
				AS_Script.Turn = 0;
				AS_Script.Aiming = false;
				AS_Script.Firing = false;
				AS_Script.Fighting = false;
			}
		}
		//NOT
		else 
		{
			//Ýf is mine
			if (GetComponent<PhotonView>().isMine)
			{
				//Ýf Alive
				if (Health_Script.alive)
				{
					ControlInput();

					if (AssignInput) {
						if (v != 0 || H != 0) 
						{
							if (!AS_Script.InCover && anim.GetFloat ("ParkourState") == 0)
								CharacterLook ();
						}

						if (aim)
							CharacterLook ();

						AS_Script.Speed = v;
						AS_Script.Direction = Sprint ? H / 5 : H;
						AS_Script.Sprint = Sprint;
						AS_Script.Turn = turn;
						AS_Script.Aiming = aim;
						AS_Script.Firing = fire;
						AS_Script.Fighting = melee;

						leftfree = Cover_Script.CoverOutLeft;
						Rightfree = Cover_Script.CoverOutRight;
					}
				}
				//Ýf Dead
				else
				{
					AS_Script.Speed = 0;
					AS_Script.Direction = 0;
					AS_Script.Sprint = false;
					AS_Script.Turn = 0;
					AS_Script.Aiming = false;
					AS_Script.Firing = false;
					AS_Script.Fighting = false;
				}
			}
		}
	}

	void ControlInput()
	{
		// Stamina is charged with the previous frame's v, since v is reread below; negative v
		// (moving back) refills it up to max.
		stamina.Use (v);
		//Toggle Run On/Off
		if (AS_Script.ToggleRun)
		{
			//Auto Run Otomatik
			v = CrossPlatformInputManager.GetAxis ("Vertical") * speedMultiply;
			if (!Cover_Script.Cover)
			{
				//Auto & Manuel
				H = CrossPlatformInputManager.GetAxis ("Horizontal") * speedMultiply;
			}
			else
			{
				// In cover, H is reread only when at most one side is open; with both CoverOutLeft
				// and CoverOutRight true it keeps its last value.
				if (!leftfree && !Rightfree)
				{
					H = CrossPlatformInputManager.GetAxis ("Horizontal") * speedMultiply;
				}
				if (leftfree && !Rightfree)
				{
					H = CrossPlatformInputManager.GetAxis ("Horizontal") * speedMultiply;
				}
				if (!leftfree && Rightfree)
				{
					H = CrossPlatformInputManager.GetAxis ("Horizontal") * speedMultiply;
				}
			}
		}
		//Toggle Run On/Off
		else
		{
			v = CrossPlatformInputManager.GetAxis ("Vertical");
			if (!Cover_Script.Cover)
			{
				H = CrossPlatformInputManager.GetAxis ("Horizontal");
			}
			else
			{
				if (!leftfree && !Rightfree)
				{
					H = CrossPlatformInputManager.GetAxis ("Horizontal");
				}
				if (leftfree && !Rightfree)
				{
					H = CrossPlatformInputManager.GetAxis ("Horizontal");
				}
				if (!leftfree && Rightfree)
				{
					H = CrossPlatformInputManager.GetAxis ("Horizontal");
				}
			}
		}
		// Sprint follows v alone; dropping below 0.95 also ends a toggled sprint and hides the
		// sprint button's first child.
		if (v >= 0.95f) {
			Sprint = true;
		} else 
		{
			Sprint = false;
			if (isSprint) {
				isSprint = false;
				if (sprintButton != null) {
					sprintButton.GetChild (0).gameObject.SetActive (isSprint);
				}
			}
		}

		// The Sprint button toggles isSprint and zeroes the Vertical axis; while isSprint holds,
		// Vertical is forced to 1 each frame, which ControlInput reads as v on the next frame.
		if (CrossPlatformInputManager.GetButtonDown ("Sprint")) {
			isSprint = !isSprint;
			CrossPlatformInputManager.SetAxis ("Vertical", 0);
			if (sprintButton != null) {
				sprintButton.GetChild (0).gameObject.SetActive (isSprint);
			}
		}

		if (isSprint) {
			CrossPlatformInputManager.SetAxis ("Vertical", 1);
		}

		//Ýf is jump
		if (CrossPlatformInputManager.GetButtonDown ("Jump") && anim.GetFloat ("ParkourState") == 0)
		{
			anim.SetTrigger ("Roll");
			Cover_Script.Cover = false;
		}

		if (CrossPlatformInputManager.GetButton ("Melee"))
		{
			AS_Script.Aggressive = false;
			melee = true;
			CharacterLook ();

			// Melee first switches to weapon 0, locally or through a buffered RPC so clients
			// joining later also receive it.
			if (Weap_Script.WeaponIndex > 0)
			{
				if (!GetComponent<PhotonView>())
				{
					Weap_Script.SwitchWeapon (0);
				}
				else
				{
					if (GetComponent<PhotonView>().isMine)
					{
						GetComponent<PhotonView>().RPC ("SwitchWeapon",PhotonTargets.AllBuffered, 0);
					}
				}
			}
		}
		else
		{
			melee = false;
		}
		if (CrossPlatformInputManager.GetButtonDown ("ToggleMovement"))
		{
			AS_Script.ToggleRun = !AS_Script.ToggleRun;
		}
		//Ýnput T
		if (Input.GetKey(KeyCode.T) && !aim)
		{
			//Ladder & Cover false
			if (!GetComponent<LadderControl>().isClimbing && !AS_Script.InCover)
			{
				AS_Script.Taunting = true;
				//Select Weap
				if (Weap_Script.WeaponIndex > 0)
				{
					if (!GetComponent<PhotonView>())
					{
						Weap_Script.SwitchWeapon (0);
					}
					else 
					{
						if (GetComponent<PhotonView>().isMine)
						{
							GetComponent<PhotonView>().RPC("SwitchWeapon", PhotonTargets.AllBuffered, 0);
						}
					}
				}
			}
		}
		else 
		{
			AS_Script.Taunting = false;
		}
		//Is Scop ?
		if (AS_Script.Scoped) {
			Mcamera.transform.position = Weap_Script.CurrentWeapon.weaponInfo.bulletspawn.position;
		}
		else 
			Mcamera.transform.localPosition=new Vector3(0,0,0);
		//Touch Count
		if (CrossPlatformInputManager.GetButton ("Fire1") && anim.GetFloat ("ParkourState") == 0) {
			touchCount++;
			if (!zoom) {
				aim = touchCount > 3 ? true : aim;
				fire = touchCount > 5 ? true : fire;
			} else
				fire = true;
		} else {
			fire = false;
			touchCount = 0;
			aim = zoom;
			Scope (zoom);
		}
		
		if (CrossPlatformInputManager.GetButtonDown ("Zoom"))
			Zoom ();
		
		// Switching is allowed only when not aiming and BZWep is 0. Offline only NextWeapon works,
		// incrementing WeaponIndex before switching; networked, the scroll wheel also steps down
		// using ID2.
		if (!aim && anim.GetFloat ("BZWep") == 0)
		{
			int ID1 = Weap_Script.WeaponIndex + 1;
			int ID2 = Weap_Script.WeaponIndex - 1;
			if (!GetComponent<PhotonView>())
			{
				
				if (CrossPlatformInputManager.GetButtonDown ("NextWeapon"))
				{
					Weap_Script.SwitchWeapon (++Weap_Script.WeaponIndex);
				} 
			}
			else
			{
				if (GetComponent<PhotonView>().isMine)
				{
					if (CrossPlatformInputManager.GetButtonDown ("NextWeapon")|| Input.GetAxis ("Mouse ScrollWheel") > 0)
					{
						GetComponent<PhotonView>().RPC ("SwitchWeapon",PhotonTargets.AllBuffered,ID1);
					}
					if (Input.GetAxis ("Mouse ScrollWheel") < 0)
					{
						GetComponent<PhotonView>().RPC ("SwitchWeapon", PhotonTargets.AllBuffered, ID2);
					}
				}
			}
		}
	}

	public void Zoom () {
		
		// Does nothing while allowFire is false; otherwise aim and zoom flip together and the
		// weapon's scope follows.
		if (!AS_Script.allowFire)
			return;
		aim = zoom?false:true;
		zoom = !zoom;
		Scope (zoom);
	}

	void Scope(bool value){
		Weap_Script.CurrentWeapon.Zoom (value);
		AS_Script.Zooming = value;
	}
		
	public void CharacterLook()
	{
		// No turning while sliding; lookSpeed 30 when aiming against 10 otherwise makes the turn
		// toward the aim point three times faster.
		if (!anim.GetBool ("Slide")) {
			if (aim)
				other.lookSpeed = 30;
			else
				other.lookSpeed = 10;
			
			var cameraTransform = Mcamera.transform;
			var root = cameraTransform.parent;
			// The target lies lookDistance (30 by default) along the camera parent's forward, so
			// the body faces where the camera aims.
			var lookTarget = root.position + (root.forward * other.lookDistance);
			var direction = lookTarget - transform.position;
			var targetRotation = Quaternion.LookRotation (direction);
			// Zeroing x and z keeps only the yaw part; Quaternion.Lerp returns a normalized
			// rotation, so the result is a pure turn about the vertical axis.
			targetRotation.x = targetRotation.z = 0;
			var finalRot = Quaternion.Lerp (transform.rotation, targetRotation, Time.deltaTime * other.lookSpeed);
			transform.rotation = finalRot;
		}
	}

	void UnAgresive () {
		AS_Script.Aggressive = false;
	}

	public void SwitchShoulder(CameraRig.Shoulder shoulder){
		AS_Script.CamRig.shoulder = shoulder;
	}

	/// <summary>
	/// Animation inputs stay zero until AssignInput is true again, since Update stops refreshing
	/// them.
	/// </summary>
	public void ControlsPaused () {
		AssignInput = false;
		AS_Script.Speed = 0;
		AS_Script.Direction = 0;
		AS_Script.Sprint = false;
		AS_Script.Turn = 0;
		AS_Script.Aiming = false;
		AS_Script.Firing = false;
		AS_Script.Fighting = false;
	}
	#region Stamina Part

	public void StaminaAdd(float value){
		stamina.current += value;
	}

	#endregion

	#region Health Pack Part
	GamePlayUI UI{
		get{ return GameController.Instance.gameplayUI; }
	}
	void HealthPackStart(){
		HealthPackDetail = Generic.Instance.ivDetail.getCurrentDetail (Belderix.Enum.InventoryType.Health);
		HealthPackButton.onClick.RemoveAllListeners ();
		HealthPackButton.onClick.AddListener (UseHealthPack);
		healthPackCount = HealthPackButton.GetComponentInChildren <Text> ();
		ShowHealthPack ();
	}

	bool IsHealthPack{
		get{ return HealthPackDetail.amount > 0 ? true : false; }
	}

	public void ShowHealthPack(){
		// Two-digit format, so 3 shows as 03.
		healthPackCount.text = HealthPackDetail.amount.ToString ("00");
	}

	/// <summary>
	/// A pack is used only below maxHealth: the count drops by one, healthInPack (250 by default)
	/// goes through UpdateHealth and the label refreshes. At full health nothing is consumed, and
	/// with none left the purchase panel opens.
	/// </summary>
	public void UseHealthPack(){
		if (IsHealthPack) {
			if (Health_Script.health < Health_Script.maxHealth) {
				UI.ShowMessage (" Health Pack ", "One Health Pack Add", true);
				HealthPackDetail.amount--;
				Health_Script.UpdateHealth (healthInPack);
				ShowHealthPack ();
			} else {
				UI.ShowMessage (" Health Pack ", "Health Pack Greater than Consume Health", true);
			}
		} else 
			GameController.Instance.cPurchase.Show (HealthPackDetail,false);
	}
	#endregion

	#region Auto Fire
	public void OnAutoFireClick(){
		
		AutoFire = !AutoFire;
		// Children 0 and 1 are opposite state images and child 2 holds the label, so the button
		// needs at least three children.
		autoFireButton.transform.GetChild (0).gameObject.SetActive (!AutoFire);
		autoFireButton.transform.GetChild (1).gameObject.SetActive (AutoFire);
		autoFireButton.transform.GetChild (2).gameObject.GetComponent<Text> ().text = AutoFire ? "Auto Fire" : "Manual Fire";
		// Turning auto fire off releases Fire1 if it went down this frame.
		if (!AutoFire) {
			if (CrossPlatformInputManager.GetButtonDown ("Fire1")) {
				CrossPlatformInputManager.SetButtonUp ("Fire1");
			}
		}
	}
	#endregion

	#region Classes
	[System.Serializable]
	public class OtherSettings
	{
		public LayerMask aimDetectionLayers;  			// The layers to test for an aim target.
		public float lookSpeed = 10;					// The speed the camera rotates to look at the aim target.
		public float lookDistance = 30;				// The distance to project the look target in front of the camera.
		public bool requireInputForTurn = true;			// Should the character only turn when controls are used?
	}

	[System.Serializable][SerializeField]
	private class Stamina{
		public ProgressUI ui;
		[Range (0, 100)]
		public float max=100;
		[Range (0, 100)]
		public float current=100;
		[Range (0f, 1.5f)]
		public float useRatio = 1f;
		public bool autoUpdate;
		[Range(0,50)]
		public float autoUpdateLimit=50;
		bool isUpdating;

		/// <summary>
		/// Alternates between draining and refilling. Draining subtracts deltaTime × useRatio ×
		/// forward, capped at max; going below zero clamps to 0, pauses controls, offers drinks and
		/// starts refilling. Refilling adds deltaTime × useRatio × 30 when autoUpdate is on, 30 per
		/// second at useRatio 1, so it reaches autoUpdateLimit 50 in about 1.7 s and then input is
		/// restored. With autoUpdate off, current stays put until StaminaAdd raises it.
		/// </summary>
		public void Use(float forward){
			if (isUpdating) {
				current += autoUpdate ? Time.deltaTime * useRatio * 30f : 0;
				ui.Show (current, max);
				isUpdating = current >= autoUpdateLimit ?false:true;
				if (!isUpdating) {
					GameController.Instance.inputControl.AssignInput = true;
				}
			} else {
				current = Mathf.Min (current - Time.deltaTime * useRatio * forward, max);
				if (current < 0) {
					isUpdating = true;
					GameController.Instance.inputControl.ControlsPaused ();
					Belderix.Inventory.InstantPurchase.Instance.Show (Belderix.Enum.InventoryType.Drinks, 0);
					current = 0;
				}
				ui.Show (current, max);
			}
		}
	}
	#endregion
}
