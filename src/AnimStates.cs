using UnityEngine;

/// <summary>
/// Animation state shared by the player scripts. The character's states are properties that also
/// set the Animator parameter of the same name, so whatever the input, cover, parkour or network
/// scripts set each frame is what the Animator plays. The other fields are read by scripts only.
/// </summary>
public class AnimStates : MonoBehaviour
{
    #region Script State
    /// <summary>
    /// The third-person camera, moved to the other shoulder by InputControl.SwitchShoulder.
    /// </summary>
    public CameraRig CamRig;
    public bool ToggleRun;
    public bool Scoped;
    public bool allowFire;
    public bool Zooming;
    #endregion

    #region Animator State
    private Animator anim;
    private float speed;
    private float direction;
    private float turn;
    private bool sprint;
    private bool aiming;
    private bool firing;
    private bool fighting;
    private bool inCover;
    private bool aggressive;
    private bool taunting;
    private bool falling;

    private Animator Anim
    {
        get
        {
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }
            return anim;
        }
    }

    public float Speed
    {
        get { return speed; }
        set { speed = value; Anim.SetFloat("Speed", value); }
    }

    public float Direction
    {
        get { return direction; }
        set { direction = value; Anim.SetFloat("Direction", value); }
    }

    public float Turn
    {
        get { return turn; }
        set { turn = value; Anim.SetFloat("Turn", value); }
    }

    public bool Sprint
    {
        get { return sprint; }
        set { sprint = value; Anim.SetBool("Sprint", value); }
    }

    public bool Aiming
    {
        get { return aiming; }
        set { aiming = value; Anim.SetBool("Aiming", value); }
    }

    public bool Firing
    {
        get { return firing; }
        set { firing = value; Anim.SetBool("Firing", value); }
    }

    public bool Fighting
    {
        get { return fighting; }
        set { fighting = value; Anim.SetBool("Fighting", value); }
    }

    public bool InCover
    {
        get { return inCover; }
        set { inCover = value; Anim.SetBool("InCover", value); }
    }

    public bool Aggressive
    {
        get { return aggressive; }
        set { aggressive = value; Anim.SetBool("Aggressive", value); }
    }

    public bool Taunting
    {
        get { return taunting; }
        set { taunting = value; Anim.SetBool("Taunting", value); }
    }

    public bool Falling
    {
        get { return falling; }
        set { falling = value; Anim.SetBool("Falling", value); }
    }
    #endregion
}
