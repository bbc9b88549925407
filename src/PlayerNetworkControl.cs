/*
 * Splits a networked player between its owner and remote copies. On the owner, the local control
 * components stay enabled, and each frame the weapon slot, animation speed, direction, turn,
 * invincibility and fire permission are copied into sync fields. OnPhotonSerializeView writes the
 * live values to the stream. On remote copies those components are disabled, the values are read
 * from the stream into the sync fields, and Update applies them to the weapon, animation and
 * health scripts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNetworkControl : Photon.MonoBehaviour {

    public AnimStates AS_Scripts;

    CoverSystemControl CSC;
    ParkourDetecter PDS;
    UIControl UIC;
    WeaponControl WCL;
    GlobalVars GVS;
    Health HTH;
    Limiter LMR;

    int slot;
    bool SycAllowFire;
    float SycSpeed, SycDir, SycTurn;
    bool SycInvincible;

    /// <summary>
    /// Components are cached once here, and Update assumes all seven are present on the player
    /// object.
    /// </summary>
    private void Awake()
    {
        CSC = GetComponent<CoverSystemControl>();
        PDS = GetComponent<ParkourDetecter>();
        UIC = GetComponent<UIControl>();
        WCL = GetComponent<WeaponControl>();
        GVS = GetComponent<GlobalVars>();

        HTH = GetComponent<Health>();
        LMR = GetComponent<Limiter>();
    }

    void Update()
    {

        // WeaponControl and Health are not disabled on remote copies; they only receive the synced
        // values.
        if (!GetComponent<PhotonView>().isMine)
        {
            CSC.enabled = false;
            PDS.enabled = false;
            UIC.enabled = false;
            GVS.enabled = false;
            LMR.enabled = false;

            WCL.WeaponIndex = slot;
            AS_Scripts.Speed = SycSpeed;
            AS_Scripts.Direction = SycDir;
            AS_Scripts.Turn = SycTurn;

            HTH.Invincible = SycInvincible;

            AS_Scripts.allowFire = SycAllowFire;
        } else
        {
            CSC.enabled = true;
            PDS.enabled = true;
            UIC.enabled = true;
            GVS.enabled = true;
            LMR.enabled = true;

           
            // On the owner these fields just mirror local state. The stream writes the live values
            // directly, so these copies are not what gets sent.
            slot = WCL.WeaponIndex;
            SycSpeed = AS_Scripts.Speed;
            SycDir = AS_Scripts.Direction;
            SycTurn = AS_Scripts.Turn;

            SycInvincible = HTH.Invincible;

            SycAllowFire = AS_Scripts.allowFire;
        }
    }


    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //set ref weapon to weaponcontoller
            stream.SendNext(WCL.WeaponIndex);

            stream.SendNext(AS_Scripts.Speed);
            stream.SendNext(AS_Scripts.Direction);
            stream.SendNext(AS_Scripts.Turn);

            stream.SendNext(HTH.Invincible);
            stream.SendNext(AS_Scripts.allowFire);
        }

        //Network player, receive data
        if (stream.isReading)
        {
            //set ref weapon to weaponcontoller
            slot = (int)stream.ReceiveNext();

            // Reads must follow the write order exactly: slot, speed, direction, turn, invincible,
            // allowFire. Each unboxing cast must match the type written, or the read throws.
            SycSpeed = (float)stream.ReceiveNext();
            SycDir = (float)stream.ReceiveNext();
            SycTurn = (float)stream.ReceiveNext();

            //check invincible state
            SycInvincible = (bool)stream.ReceiveNext();
            SycAllowFire = (bool)stream.ReceiveNext();
        }
    }
}
