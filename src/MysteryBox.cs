/*
 * A prize crate that opens when the player touches it. It shows its prize model and saves itself
 * as collected under uniqueId in PlayerPrefs. Outside gameplay, a crate already saved as collected
 * is destroyed on Start, so it appears only once across sessions. A gameplay crate ignores the
 * saved state on Start but still writes it when opened.
 */
using System.Collections;
using UnityEngine;

public class MysteryBox : MonoBehaviour
{
    /// <summary>
    /// Values are explicit: weapons run from AWP 1 to Benelli_Shotgun 9, then items from helmet 10
    /// to xp 23, so inserting a member shifts every later number.
    /// </summary>
    public enum Prize
    {
        //weapons starts at 1
        AWP = 1,
        M4A1,
        Scar,
        Russian_AR,
        Galil,
        Ak_47,
        Famas_F1,
        MP5,
        Benelli_Shotgun,  
        //weapons end
        //items
        helmet,
        bag,
        vest,
        energyDrink,
        mask1,
        mask2, 
        mask3,
        mask4,
        mask5,
        mask6,
        mask7, 
        cash,
        gold,
        xp
        //items end
    }

    public Prize prize;

    public enum CrateType
    {
        Crate1,Crate2,Crate3,Crate4
    }

    public CrateType crateType;

    [SerializeField]
    public GameObject prizeModel;

    [SerializeField]
    public Sprite prizeSprite;

    [SerializeField]
    public string description;

    public string uniqueId;

    [Tooltip("Check this true if your you want to use it on gameplay")]
    public bool isInGameplay;
    Animator animator;
    bool rewardReceived;

    void Start()
    {
        animator = GetComponent<Animator>();
        if(prizeModel)
			prizeModel.SetActive(false);

        if (!isInGameplay)
        {
            if (PlayerPrefs.GetString(uniqueId, "Not Collected") == "Collected")
            {
                Destroy(gameObject);
            }
        }   
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            if (!rewardReceived)
            {
                // Set before the coroutine starts, so touching the crate again during the opening
                // does nothing.
                rewardReceived = true;
                StartCoroutine(OpenMysteryBox());
            }
        }
    }

    /// <summary>
    /// Starts the opening directly, without checking or setting rewardReceived.
    /// </summary>
    public void OpenBox()
    {
        StartCoroutine(OpenMysteryBox());
    }

    /// <summary>
    /// After the 1-second lid animation, the prize grows from zero to full size in 0.2s. One second
    /// later the crate is saved and switched off.
    /// </summary>
    IEnumerator OpenMysteryBox()
    {
        animator.SetTrigger("Open");
        yield return new WaitForSeconds(1f);
        prizeModel.transform.localScale = Vector3.zero;
        prizeModel.SetActive(true);
        LeanTween.scale(prizeModel, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
        RewardUser();
        yield return new WaitForSeconds(1f);
        PlayerPrefs.SetString(uniqueId, "Collected");
        gameObject.SetActive(false);
    }
    
    void RewardUser()
    {
    }
}
