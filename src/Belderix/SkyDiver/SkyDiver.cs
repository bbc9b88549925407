/*
 * Runs the skydive that opens a round as a state machine stepped in FixedUpdate. StartController
 * swaps the main camera and player for this rig and enters Jump, which sets up free fall.
 * ParachuteButton switches to Parachute, where input steers the diver and downward raycasts slow
 * the descent near the ground. On touchdown, OnGround either fades the screen and, through
 * SwitchControls, hands over to the main player and starts the battle, or marks the player dead.
 * Camera targets, camera speed ramps, canopy growth and the landing shake run alongside as AutoCam
 * calls and coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Belderix.Achievements;
using Belderix.Enum;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Random = UnityEngine.Random;

namespace Belderix.SkyDiver
{
    public partial class SkyDiver : MonoBehaviour
    {
        //Struct And Enums 
        #region StatesAndEnums
        public enum States
        {
            Idle,
            Jump,
            FreeFall,
            Parachute,
            Ground,
            None
        }

      #endregion

        //Static Variables
        public static SkyDiver Instance;

        //Private Serialized Variables
        #region Serilized Variables
        [SerializeField]
        private Transform mainPlayer;
        [SerializeField]
        private Transform mainCamera;
        [SerializeField]
        private UnityStandardAssets.Cameras.AutoCam autoCam;
        [SerializeField]
        private Transform parachute;
      #endregion
  

        //Private Variables
        #region Private Variables
        private Animator anim;
        private Transform sdModel;
        private int idleCameraIndex = 0;
      #endregion

        //Public Variables
        #region Public Variables
        public States currentState;
        /// <summary>
        /// Indexes into cameraFollowTransform, so that list needs at least four entries; SetTarget
        /// moves between them as the dive progresses.
        /// </summary>
        private int freeFallCameraIndex = 1;
        private int parachuteCameraIndex = 2;
        private int focusCameraIndex = 3;

        //Vertical Controls  
        [Range(0, 30)]
        public float freeFallSpeed = 10f;
        [Range(4, 10)]
        public float sliderSpeed = 4f;

        //Horizontal Controls
        [Range(0, 30)]
        public float tiltAngle = 10f;
        [Range(0, 5)]
        public float tiltSpeed = 1.3f;

        //Raycast And Layers
        [Range(0, 15)]
        public float focusHitDistance = 8f;
        [Range(0, 1)]
        public float groundHitDistance = 0.2f;
        [Range(0, 5)]
        public float forwardHitDistance = 1f;

        //Camera Controls
        [Range(1f, 50f)]
        public float cameraMoveSpeed = 15f;
        [Range(1f, 50f)]
        public float cameraTurnSpeed = 30f;

        //Input
        [HideInInspector]
        public float xInput, yInput;

        //Particles
        public GameObject flayerEffect;

        //Parachute Animation
        private Transform parachuteTransform;
        private float startScale;
        private float endScale = 1f;

        private float tempTime;

        //Shake camera
        [Range(0, 1)]
        [Header("---Shake Camera--")]
        public float shakeAmount = 0.1f;
        [Range(0, 5)]
        public float shakeDuration = 2f;
        /// <summary>
        /// Remaining shake time, counted down by ShakeCameraControl; shakeDuration is only its
        /// starting value.
        /// </summary>
        private float _shakeDuration;
        private float decreaseFactor = 1f;

        //Hit Ground
        private Transform cameraTransform;
        [Header("---Ground Hit Raycast--")]
        public LayerMask hitLayer;
        [SerializeField,Tooltip("Death Layer like : Wather , Electricity,Fire")] private LayerMask deathLayer;

        //Camera Target
        public List<Transform> cameraFollowTransform;
      #endregion

        //Private Controls Variables
        #region Private Controls Variables
        private float horizontalValue;
        private float verticalValue;

        /// <summary>
        /// Set in the Parachute branch when the downward focus ray finds ground within
        /// focusHitDistance. OnGround treats a landing without it as death.
        /// </summary>
        private bool isFocusOn;
        /// <summary>
        /// Last index passed to SetTarget, checked so that the switch to the focus camera happens
        /// once.
        /// </summary>
        private int cameraFollowIndex;
        private bool isSpeedLerp;

        private float angleX;
        private float angleZ;
        private float angleY;
        private float tempSpeed;

        private float xValue;
        private float yValue;
      #endregion

        //Private String Variables
        #region Private String Variables
        private const string jumpString = "Jump";
        private const string parachuteString = "Parachute";
        private const string horizontalString = "X";
        private const string verticalString = "Y";
        private const string groundString = "Ground";
      #endregion

        //Public Bool
        public bool isOnGround;


        //Private Raycast Variables
        private Ray ray;
        private RaycastHit hit;


        //Public Classes
        [Header("-------Skydiver Ui-------")]
        public SkyDiverUI uiController;

        #region Inits

        /// <summary>
        /// SkyDiverUI.Start reads Instance, so this has to have run by then. The method hides the
        /// main camera and player, shows this rig through its parent, and caches the Animator and
        /// the first child as the model that gets tilted.
        /// </summary>
        public void StartController()
        {
            Instance = this;
            mainCamera.gameObject.SetActive(false);
            mainPlayer.gameObject.SetActive(false);
            transform.parent.gameObject.SetActive(true);

            anim = GetComponent<Animator>();
            sdModel = transform.GetChild(0);
            if (autoCam == null)
            {
                autoCam = FindObjectOfType<UnityStandardAssets.Cameras.AutoCam>();
            }
            GameController.Instance.gameplayUI.ActiveUI(GamePlayUI.Type.SkyDiver);

            parachuteTransform = parachute;
           
            // Entering Jump lets the next FixedUpdate set up the free fall.
            currentState = States.Jump;
        }
        #endregion

        #region Cameras

        //Set Camera Position
        private void SetTarget(int index)
        {
            if (autoCam)
            {
                cameraFollowIndex = index;
                autoCam.SetTarget(cameraFollowTransform[index]);
            }
        }
       #endregion

        //Called Every Physics Frame By Unity Engine
        private void FixedUpdate()
        {
            switch (currentState)
            {
                case States.Idle:

                    autoCam.m_TurnSpeed = cameraTurnSpeed;
                    uiController.ChangeUI(currentState);
                    // Moving to None makes this branch run once; None does nothing until another
                    // state is set.
                    currentState = States.None;

                    break;

                case States.Jump:
                    SetTarget(freeFallCameraIndex);
                    JumpAniamtion(true);
                    currentState = States.FreeFall;
                    uiController.ChangeUI(currentState);
                    // Pitches the model 65 degrees about its local x axis for free fall; the
                    // Parachute branch eases it back toward zero once near the ground.
                    sdModel.transform.localEulerAngles = new Vector3(65, 0, 0);

                    FlayerEffect(true);
                    break;

                case States.FreeFall:

                    // The ground ray is short (groundHitDistance, 0.2 by default), so this turns
                    // true only at touchdown.
                    isOnGround = IsRaycastHitGround(groundHitDistance, hitLayer, transform.position, -transform.up);

                    if (!isOnGround)
                    {
                        // Inside FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 step
                        // and freeFallSpeed 10 the lerp factor is 0.2. Each step then covers 0.2
                        // units down and 0.05 forward, about 10 units per second down and 2.5
                        // forward.
                        var fallDirection = transform.position + ((transform.forward / 4) - transform.up);
                        transform.position = Vector3.Lerp(transform.position, fallDirection, Time.deltaTime * freeFallSpeed);
                    }
                    else
                    {
                        OnGround();
                    }
                    break;

                case States.Parachute:

                    // The ground ray is cast only after the previous step's focus ray found ground
                    // nearby, so isOnGround keeps its last value while the diver is high up.
                    if (isFocusOn)
                    {
                        isOnGround = IsRaycastHitGround(groundHitDistance, hitLayer, transform.position, -transform.up);
                    }

                    if (!isOnGround)
                    {
                        UseInputs();

                        // Refreshed every step; the value sets the descent speed below and gates
                        // the ground check on the next step.
                        isFocusOn = IsRaycastHitGround(focusHitDistance, hitLayer, transform.position, -transform.up);
                        var direction = transform.position - transform.up;

                        if (isFocusOn)
                        {
                            // Near the ground the descent is a fifth as fast. With sliderSpeed 4
                            // and a 0.02 step the factor is 0.016, about 0.8 units per second,
                            // against 4 units per second higher up.
                            transform.position = Vector3.Lerp(transform.position, direction, Time.deltaTime * (sliderSpeed / 5f));
                            // Switching only while still on the parachute camera keeps the focus
                            // camera and the speed ramp from restarting on every step.
                            if (cameraFollowIndex == parachuteCameraIndex)
                            {
                                SetTarget(focusCameraIndex);
                                StopCoroutine("CameraSpeed");
                                StartCoroutine("CameraSpeed", 5f);
                            }

                            sdModel.localEulerAngles = Vector3.Lerp(sdModel.localEulerAngles, Vector3.zero, Time.deltaTime);
                        }
                        else
                        {
                            transform.position = Vector3.Lerp(transform.position, direction, Time.deltaTime * sliderSpeed);
                        }

                        // Forward drift needs both rays clear, one from the body and one a unit
                        // higher. Anything ahead at either height stops forward movement while the
                        // descent continues.
                        var hitForward = IsRaycastHitGround(forwardHitDistance, hitLayer, transform.position, transform.forward);
                        var hitForwardUp = IsRaycastHitGround(forwardHitDistance, hitLayer, transform.position + transform.up, transform.forward);
                        if (!hitForward && !hitForwardUp)
                        {
                            direction = transform.position + transform.forward * 5;
                            // Speed follows horizontalValue from Move. At the resting 0.25 the
                            // factor is 0.01 per 0.02 step, moving 0.05 units or 2.5 units per
                            // second. Full forward input raises it toward 10 units per second, and
                            // backward input stops it.
                            transform.position = Vector3.Lerp(transform.position, direction, Time.deltaTime * horizontalValue * 2);
                        }
                    }
                    else
                    {
                        OnGround();
                    }

                    break;

                case States.Ground:

                    break;

                case States.None:

                    break;

                default:

                    break;
            }
        }

        #region Skydive Functonatlities

        //Called When Reach To Ground
        private void OnGround()
        {
            // Reached from both FreeFall and Parachute. The landing counts only if the focus ray
            // saw ground and no death-layer surface lies within focusHitDistance below; otherwise
            // the player is marked dead and the mission fails. A touchdown straight from FreeFall
            // leaves isFocusOn false unless an earlier parachute phase set it, so it ends as a
            // death.
            currentState = States.Ground;
            uiController.ChangeUI(currentState);
            ShakeCamera();
            FlayerEffect(false);
            GroundAnimation(isOnGround);
            // Both callers reach here with isOnGround true, so this hides the canopy and sets the
            // Ground animator flag.
            parachuteTransform.gameObject.SetActive(!isOnGround);

            var hitTheEnemy = IsRaycastHitGround(focusHitDistance, deathLayer, transform.position, -transform.up);

            if (isFocusOn && !hitTheEnemy) // hit to ground
            {
                // SwitchControls runs on the fader's Switch event and unsubscribes itself there.
                ScreenFader.Switch += SwitchControls;
                ScreenFader.Instance.Fade(0f);
            }
            else  //Death
            {
                Generic.Instance.gameData.playerInfo.IsDied = true;
                GameController.Instance.OnMissionFailed();

                if (AdsManager.Instance)
                {
                    AdsManager.Instance.CustomEvent("Death_Not_Open_Parachute");
                }
            }

        }

        //Coutinous Flayer Effect
        void FlayerEffect(bool isEffect)
        {
            if (flayerEffect)
            {
                flayerEffect.SetActive(isEffect);
            }
        }

        //Increase Speed From Camera
        IEnumerator CameraSpeed(float speedMutiply)
        {
            // Ramps the AutoCam's move and turn speed from 0.1 up to cameraMoveSpeed by
            // speedMutiply per second. With 5 and the default 15 that takes about three seconds,
            // after which the final speeds are set exactly. It is started by name so
            // StopCoroutine("CameraSpeed") can cancel a ramp already running.
            float speed = 0.1f;
            isSpeedLerp = true;

            while(speed < cameraMoveSpeed)
            {
                speed += (Time.deltaTime * speedMutiply);
                autoCam.m_MoveSpeed = speed;
                autoCam.m_TurnSpeed = speed;

                // The free-fall effect is switched back on once the ramp passes 2, but only while
                // still in FreeFall.
                if(speed > 2 && currentState.Equals(States.FreeFall))
                {
                    FlayerEffect(true);
                }

                yield return null;
            }

            isSpeedLerp = false;
            autoCam.m_MoveSpeed = cameraMoveSpeed;
            autoCam.m_TurnSpeed = cameraTurnSpeed;
            StopCoroutine("CameraSpeed");
        }
        #endregion

        #region Ui Functionalities
        //OnClick Jump Button
        public void JumpButton()
        {
            // Only sets the state; FixedUpdate does the jump setup on its next step.
            currentState = States.Jump;
        }

        //OnCilck Parachute Button
        public void ParachuteButton()
        {
            // Opens the parachute at once rather than through FixedUpdate. It grows the canopy
            // from zero, stops the free-fall effect and animation, moves the camera to the
            // parachute target and restarts the speed ramp from 0.1.
            ParachuteAniamtion(true);
            LerpParachuteScale();
            FlayerEffect(false);
            JumpAniamtion(false);
            SetTarget(parachuteCameraIndex);
            currentState = States.Parachute;
            uiController.ChangeUI(currentState);
            StopCoroutine("CameraSpeed");
            StartCoroutine("CameraSpeed", 5f);
        }
        #endregion

        #region Animation 

        //Called While Steering The Parachute
        private void Move(float x, float y)
        {
            // Input is smoothed heavily. With a 0.02 step each call moves xValue and yValue only
            // about 0.7 percent of the way to the raw input, so tilt builds over a few seconds.
            xValue = Mathf.Lerp(xValue, x, Time.deltaTime / 3);
            yValue = Mathf.Lerp(yValue, y, Time.deltaTime / 3);

            // horizontalValue sets forward drift in FixedUpdate. A positive yValue is used
            // directly, a negative one stops drift, and exactly zero gives a resting drift of
            // 0.25.
            if (yValue > 0)
            {
                horizontalValue = yValue;
            }
            else if (yValue < 0)
            {
                horizontalValue = 0;
            }
            else
            {
                horizontalValue = 0.25f;
            }
            HorizontalAnimation(x);

            // Pitch and roll are set from the smoothed input times tiltAngle, while yaw adds
            // xValue * 10 to the current heading, so holding sideways keeps turning. For example,
            // xValue 0.5 with tiltAngle 10 gives 5 degrees of roll and a target heading 5 degrees
            // further round on every step.
            angleY = transform.eulerAngles.y;
            angleZ = xValue * tiltAngle;
            angleX = yValue * tiltAngle;
            angleY += xValue * 10;
            targetAngle = Quaternion.Euler(angleX, angleY, angleZ);
            tempSpeed = Time.deltaTime * tiltSpeed;
            transform.rotation = Quaternion.Slerp(transform.rotation, targetAngle, tempSpeed);
        }
        //Calcualte Vertical and Horizontal Controls
        public void UseInputs()
        {
            xInput = CrossPlatformInputManager.GetAxisRaw("Horizontal");
            yInput = CrossPlatformInputManager.GetAxisRaw("Vertical");

            Move(xInput, yInput);
        }


        //Animation call Functioons
        void JumpAniamtion(bool isJump)
        {
            anim.SetBool(jumpString, isJump);
        }

        void ParachuteAniamtion(bool isParachute)
        {
            anim.SetBool(parachuteString, isParachute);
        }

        void HorizontalAnimation(float xValue)
        {
            anim.SetFloat(horizontalString, xValue);
        }

        void VerticalAnimation(float yValue)
        {
            anim.SetFloat(verticalString, yValue);
        }

        void GroundAnimation(bool isGround)
        {
            anim.SetBool(groundString,isGround);
        }
       #endregion

        #region Parachute Tweaks

        //Lerp Parachute from 0 To endScale Multiple Time
        void LerpParachuteScale()
        {
            // The canopy's configured scale is read into endScale before it is zeroed; reading it
            // afterwards would make the target zero.
            startScale = 0f;
            parachuteTransform.gameObject.SetActive(true);
            endScale = parachuteTransform.localScale.x;
            parachuteTransform.localScale = Vector3.zero;
            StopCoroutine(ScaleParachute());
            StartCoroutine(ScaleParachute());
        }

        //Lerping  a Parachute
        IEnumerator ScaleParachute()
        {
            // Runs one frame, then starts a fresh run of itself until the scale reaches endScale.
            // tempTime accumulates across runs and the factor is tempTime * 2, so from zero the
            // canopy is full size after half a second. Lerp clamps the factor at 1, which lets the
            // exact equality check succeed.
            tempTime += Time.deltaTime;
            parachuteTransform.localScale = Vector3.Lerp(new Vector3(startScale, startScale, startScale), new Vector3(endScale, endScale, endScale), tempTime * 2);

            yield return null;
            var currentScale = parachuteTransform.localScale;
            if (!currentScale.x.Equals(endScale))
            {
                StopCoroutine(ScaleParachute());
                StartCoroutine(ScaleParachute());
            }
            else
            {
                StopCoroutine(ScaleParachute());
            }
        }
      #endregion

        #region CameraShake
        IEnumerator ShakeCameraControl()
        {

            // Each frame offsets the camera target from its saved position by a random point
            // within shakeAmount. It starts a fresh run while time remains and restores the saved
            // position at the end. With shakeDuration 2 and decreaseFactor 1 this gives about two
            // seconds of offsets up to 0.1.
            cameraTransform.localPosition = originalPos + (Random.insideUnitSphere * shakeAmount);

            _shakeDuration -= Time.deltaTime * decreaseFactor;
            yield return null;

            StopCoroutine(ShakeCameraControl());
            if (_shakeDuration > 0)
            {
                StopCoroutine(ShakeCameraControl());
                StartCoroutine(ShakeCameraControl());
            }
            else
            {
                cameraTransform.localPosition = originalPos;
            }
        }

        //Called When Hit The Ground
        private void ShakeCamera()
        {
            // Shakes the follow target at index 2, the same one used as the parachute camera
            // target, saving its local position so the shake can put it back.
            cameraTransform = cameraFollowTransform[2];
            originalPos = cameraTransform.localPosition;
            _shakeDuration = shakeDuration;
            StopCoroutine(ShakeCameraControl());
            StartCoroutine(ShakeCameraControl());
        }
       #endregion

        #region Raycast
        //Raycast Against The Given Layers
        private bool IsRaycastHitGround(float hitDistance, LayerMask layerMask, Vector3 startPosition, Vector3 direction)
        {
            // The ray and hit are kept in fields; only whether anything was hit within hitDistance
            // on the given layers is returned.
            ray = new Ray(startPosition, direction);

            if (Physics.Raycast(ray, out hit, hitDistance, layerMask.value))
            {
                return true;
            }
            return false;
        }
        #endregion

        private void SwitchControls()
        {
            // Unsubscribing first keeps later fades from running the hand-over again; removing a
            // handler that was never added does nothing.
            ScreenFader.Switch -= SwitchControls;
            if (GameController.Instance)
            {
                // The GameController steps are skipped when it is absent, but the cameras, player
                // and rig are switched regardless.
                GameController.Instance.gameplayUI.ActiveUI(GamePlayUI.Type.Player);
                GameController.Instance.battleMissionHandler.StartBattle();
            }
           

            if(AchievementsManager.Instance)
            {
                AchievementsManager.Instance.UpdateAchievements(Belderix.Achievements.Type.SkyDiver,1);
            }

            mainCamera.gameObject.SetActive(true);
            mainPlayer.gameObject.SetActive(true);
            transform.parent.gameObject.SetActive(false);
        }

        //Skip Skydiver TO Open Parachute
        public void Skip()
        {
            // Reached through the fader after the skip button. It removes itself from Switch and
            // runs the same hand-over as a successful landing, with none of the landing checks.
            ScreenFader.Switch -= Skip;
            if(AdsManager.Instance)
            {
                AdsManager.Instance.CustomEvent("SkyDiver_Skip");
            }
            SwitchControls(); 
        }
    }

   
}
