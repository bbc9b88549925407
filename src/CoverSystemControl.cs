/*
 * Decides each frame whether a character is taking cover. A forward raycast finds a surface,
 * AutoCover confirms the character is standing still against it, and TakeCover then flips Cover
 * on. Update drops cover during parkour, when sprinting backward or when moving fast. It also
 * refreshes CoverFull from a higher ray and sends StartCover or ExitCover to the animator when
 * Cover changes. Without a PhotonView the logic runs locally. With one, only the owning instance
 * runs it, and the triggers go out as buffered RPCs to SlideToCover and GetOutOfCover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoverSystemControl : MonoBehaviour
{
    Animator anim;
    AnimStates AS_Script;
    AnimatorStateInfo stateInfo;
    /// <summary>
    /// Remembers the Cover value already passed to the animator, so the start and exit triggers
    /// fire only when Cover changes.
    /// </summary>
    bool CoverDhukse;
    #region Cover Stuffs
    [Header("Cover Stuffs")]
    public bool CloseCall;
    public bool Cover;
    public bool CoverFull;
    public LayerMask CastLayer;
    RaycastHit Coverhit;
    public bool CoverOutLeft;
    public bool CoverOutRight;
    public bool BlindFire;

    /// <summary>
    /// Reach of the main detection ray. Update switches it between the value saved in Start and
    /// cvrdtectorSprint (5).
    /// </summary>
    public float cvrdtector = 4;
    float cvrddetectordefault;
    float cvrdtectorSprint = 5;
    /// <summary>
    /// A hit closer than this sets CloseCall. CoverSystem also uses it as the length of the upper
    /// ray.
    /// </summary>
    public float cvrdCloseDist = 2;
    public Transform CoverDetector;
    public Transform CoverDetectorLeft, CoverDetectorRight, CoverDetectorUp;
    /// <summary>
    /// Shorter reach for the three rays AutoCover uses to confirm the character is right up against
    /// the surface.
    /// </summary>
    public float cvrdDistanceAuto = 0.5f;
    #endregion

    void Start()
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
        AS_Script = GetComponent<AnimStates>();
        // Keeps the inspector value so Update can restore it after using the sprint reach.
        cvrddetectordefault = cvrdtector;
    }
    /// <summary>
    /// Set by a close call or by DonePSlidin, and cleared when cover is lost. While set, it blocks
    /// the longer sprint reach.
    /// </summary>
    bool doneSlidin;
    // Update is called once per frame
    void Update()
    {
        #region Cover SDHIT
        // With no PhotonView the same logic runs and triggers the animator directly.
        if (!GetComponent<PhotonView>()){
            if (GetComponent<Health>().alive){
                CoverInput();
            }
            else{
                Cover = false;
            }
            // This is written before the exit checks below, so cover dropped by them reaches
            // AnimStates on the next frame.
            AS_Script.InCover = Cover;
            if (Cover){
                if (anim.GetFloat("ParkourState") > 0.8f){
                    Cover = false;
                }
                // Sprinting backward leaves cover. Otherwise a speed magnitude over 0.9 also
                // clears IsAutoCover, so AutoCover must confirm again before cover is retaken.
                if (AS_Script.Sprint && AS_Script.Speed < 0){
                    Cover = false;
                }
                else if (Mathf.Abs(AS_Script.Speed) > 0.9f){
                    Cover = false;
                    IsAutoCover = false;
                }
                // This runs even if Cover was just cleared above, and then it resets CoverOutLeft
                // and CoverOutRight.
                CoverSystem();
            }
            else{
                CoverFull = false;
            }
            if (Cover && !CoverDhukse){
                CoverDhukse = true;
                anim.SetTrigger("StartCover");
            }
            if (!Cover && CoverDhukse){
                CoverDhukse = false;
                // While a parkour move plays (ParkourState not below 0.1), the exit trigger is
                // skipped, but CoverDhukse is still cleared.
                if (anim.GetFloat("ParkourState") < 0.1){
                    anim.SetTrigger("ExitCover");
                }
            }
            if (AS_Script.Speed > 0 && AS_Script.Sprint && !doneSlidin){
                cvrdtector = cvrdtectorSprint;
            }
            else{
                cvrdtector = cvrddetectordefault;
            }
            if (CloseCall){
                doneSlidin = true;
            }
            if (!Cover){
                doneSlidin = false;
            }
            anim.SetBool("CloseCCall", CloseCall);
            anim.SetBool("CoverFull", CoverFull);
        }
        else{
            // Only the owning client evaluates cover, and the animation changes are broadcast.
            if (GetComponent<PhotonView>().isMine){
                if (GetComponent<Health>().alive){
                    CoverInput();
                }
                else{
                    Cover = false;
                }
                AS_Script.InCover = Cover;
                if (Cover){
                    if (anim.GetFloat("ParkourState") > 0.8f){
                        Cover = false;
                    }
                    if (AS_Script.Sprint && AS_Script.Speed < 0){
                        Cover = false;
                    }
                    else if (Mathf.Abs(AS_Script.Speed) > 0.9f){
                        Cover = false;
                        IsAutoCover = false;
                    }
                    CoverSystem();
                }
                else{
                    CoverFull = false;
                }
                if (Cover && !CoverDhukse){
                    CoverDhukse = true;
                    // AllBuffered makes Photon also replay the trigger to players who join later.
                    GetComponent<PhotonView>().RPC("SlideToCover", PhotonTargets.AllBuffered);
                }
                if (!Cover && CoverDhukse){
                    CoverDhukse = false;
                    if (anim.GetFloat("ParkourState") < 0.1){
                        GetComponent<PhotonView>().RPC("GetOutOfCover", PhotonTargets.AllBuffered);
                    }
                }
                if (AS_Script.Speed > 0 && AS_Script.Sprint && !doneSlidin){
                    cvrdtector = cvrdtectorSprint;
                }
                else{
                    cvrdtector = cvrddetectordefault;
                }
                if (CloseCall){
                    doneSlidin = true;
                }
                if (!Cover){
                    doneSlidin = false;
                }
                anim.SetBool("CloseCCall", CloseCall);
                anim.SetBool("CoverFull", CoverFull);
            }
        }
        #endregion
    }

    [SerializeField] bool IsAutoCover;
    Ray ray;
    RaycastHit myHit;
    /// <summary>
    /// Latches IsAutoCover to true only when the character is not sprinting, has speed at most 0.1,
    /// is not aiming and is not already in cover, and the centre, right and left rays all hit
    /// within cvrdDistanceAuto. Once latched, it stays true until movement or aiming clears it.
    /// </summary>
    public void AutoCover()
    {
        if (AS_Script.Sprint || AS_Script.Speed > 0.1f || AS_Script.Aiming)
        {
            IsAutoCover = false;
        }
        else
        {
            if (!IsAutoCover)
                IsAutoCover = !Cover && IsRaycastHit(CoverDetector, cvrdDistanceAuto, CastLayer) && IsRaycastHit(CoverDetectorRight, cvrdDistanceAuto, CastLayer) && IsRaycastHit(CoverDetectorLeft, cvrdDistanceAuto, CastLayer) ? true : IsAutoCover;
        }
    }
    /// <summary>
    /// Casts along the given transform's own forward, not the character's, and reuses the shared
    /// ray and myHit fields.
    /// </summary>
    bool IsRaycastHit(Transform rayTrans, float distance, LayerMask layer)
    {
        ray = new Ray(rayTrans.position, rayTrans.forward);
        if (Physics.Raycast(ray, out myHit, distance, layer))
        {
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Match-targets any slide first, then casts from CoverDetector along the character's forward
    /// up to cvrdtector. On a hit it runs AutoCover, and if that latched while out of cover, it
    /// sets CloseCall and enters cover. With no hit, cover and the latch are cleared.
    /// </summary>
    void CoverInput()
    {
        ProcessMatchTarget();
        #region Cover Detection
        ray = new Ray(CoverDetector.position, transform.forward);
        if (Physics.Raycast(ray, out Coverhit, cvrdtector, CastLayer))
        {
            AutoCover();

            if (IsAutoCover && !Cover)
            {
                // Compares squared distances to avoid a square root. With cvrdCloseDist 2, a hit
                // 1.5 units away gives 2.25, which is not over 4, so CloseCall is true.
                if ((transform.position - Coverhit.point).sqrMagnitude > cvrdCloseDist * cvrdCloseDist)
                {
                    CloseCall = false;
                }
                else
                {
                    CloseCall = true;
                }
                // Cover is false here, so this toggle always enters cover.
                TakeCover();
            }
        }
        else
        {
            CloseCall = false;
            Cover = false;
            IsAutoCover = false;
        }
        #endregion

        Debug.DrawRay(Coverhit.point, CoverDetector.forward * -1, Color.blue);
    }
    [PunRPC]
    void SlideToCover()
    {
        anim.SetTrigger("StartCover");
    }
    [PunRPC]
    void GetOutOfCover()
    {
        anim.SetTrigger("ExitCover");
    }
    /// <summary>
    /// Casts from CoverDetectorUp on every layer, with no mask, up to cvrdCloseDist. A hit sets
    /// CoverFull, which Update passes to the animator.
    /// </summary>
    void CoverSystem()
    {
        Ray Cover_Up = new Ray(CoverDetectorUp.position, transform.forward);
        RaycastHit Cover_Up_Hit;
        if (Physics.Raycast(Cover_Up, out Cover_Up_Hit, cvrdCloseDist))
        {
            CoverFull = true;
        }
        else
        {
            CoverFull = false;
        }
        if (!Cover)
        {
            CoverOutLeft = false;
            CoverOutRight = false;
        }
    }
    /// <summary>
    /// Takes one step only: in cover and not aiming, it turns part way toward TargetDirection by
    /// factor 8 × deltaTime (about 0.13 at 60 fps), then ends.
    /// </summary>
    IEnumerator CoverSetup(Vector3 TargetDirection)
    {
        if (Cover)
        {
            Quaternion targetRot = Quaternion.LookRotation(TargetDirection, transform.up);
            if (Cover && !AS_Script.Aiming)
            {
                Quaternion newRot = Quaternion.Lerp(transform.rotation, targetRot, 8 * Time.deltaTime);
                transform.rotation = newRot;
            }
            yield return null;
        }
    }
    [PunRPC]
    public void TakeCover()
    {
        // Toggles rather than sets, so a second call leaves cover.
        Cover = !Cover;
    }
    public void DonePSlidin()
    {
        doneSlidin = true;
    }

    /// <summary>
    /// Outside transitions, while the base layer plays SlideRHS or SlideLHS, pulls the right foot
    /// to the last cover hit. Position has weight one and rotation weight zero, over 5% to 50% of
    /// the state's normalized time. A zero hit point is treated as no hit yet.
    /// </summary>
    void ProcessMatchTarget()
    {
        if (!anim.IsInTransition(0))
        {
            stateInfo = anim.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.IsName("SlideRHS") && Coverhit.point != new Vector3(0, 0, 0)) {
                anim.MatchTarget(Coverhit.point, new Quaternion(), AvatarTarget.RightFoot, new MatchTargetWeightMask(Vector3.one, 0f), m_CoverMatchTargetStart, m_CoverMatchTargetStop);
            }
            if (stateInfo.IsName("SlideLHS") && Coverhit.point != new Vector3(0, 0, 0)) {
                anim.MatchTarget(Coverhit.point, new Quaternion(), AvatarTarget.RightFoot, new MatchTargetWeightMask(Vector3.one, 0f), m_CoverMatchTargetStart, m_CoverMatchTargetStop);
            }
        }
    }

    private const float m_CoverMatchTargetStart = 0.05f;
    private const float m_CoverMatchTargetStop = 0.50f;
}
