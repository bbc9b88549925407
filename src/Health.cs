/*
 * Tracks hit points for the player or an AI character and drives the Dead animator flag from them.
 * A character counts as the player if it has an InputControl. The player's health triples on
 * mission 1 and is shown on the UI each frame. Low health brings a health pack, weapon offers,
 * mission failure and a red hit flash. Damage arrives through TakeDamage overloads, some exposed
 * as Photon RPCs. Respawn, HealthGenerate and UpdateHealth restore health within maxHealth.
 */
using Belderix;
using Belderix.Inventory;
using UnityEngine;
using UnityEngine.UI;

public class Health : MonoBehaviour {
    public bool Invincible;
    public bool alive;
    public bool canRespawn;
    public Transform RespawnLocation;
    Animator anim;
    public AudioClip hurtSFX;
    /// <summary>
    /// Set in Start after the mission bonus, so a health of 100 gives a maxHealth of 300.
    /// </summary>
    [HideInInspector] public float maxHealth;
    public float health = 100;
    /// <summary>
    /// Tracks the next weapon-offer threshold: 1 waits for health under 90%, 2 for under 50%, and
    /// from 3 on no more offers are made.
    /// </summary>
    int weaponRandId = 1;
    UIControl ui;
    bool IsPlayer;
    public Color flashColour = new Color(1, 0, 0, 0.1f);
    public float flashSpeed = 5;
    bool isDead;
    /// <summary>
    /// Set when low health uses a health pack, and cleared whenever UpdateHealth adds health.
    /// </summary>
    internal bool isHealthReminder;

    [SerializeField] Image HitEffect;
    bool IsHit;

    void Start() {
        if (GetComponent<InputControl>()) {
            IsPlayer = true;
            anim = GetComponent<Animator>();
            ui = GetComponent<UIControl>();
            Generic.Instance.gameData.playerInfo.IsDied = false;
            // Adds twice the current value, so 100 becomes 300, and maxHealth follows below.
            if (Generic.Instance.gameData.SelectedMission.No == 1)
                health += (health * 2);
        }
        else if (GetComponent<TDKAI_Brain>()) {
            // An AI character reads its animator from its Player object.
            anim = GetComponent<TDKAI_Brain>().Player.GetComponent<Animator>();
        }
        maxHealth = health;
    }

    void Update() {
        // Death sticks: once alive is false only Respawn sets it back, because the else branch
        // needs alive already true.
        if (health < 0 || !alive) {
            alive = false;
            anim.SetBool("Dead", true);
        }
        else {
            alive = true;
            anim.SetBool("Dead", false);
        }

        if (IsPlayer) {
            ui.ShowHealth(health, maxHealth);
            // Below 1 the mission-failed flow is called again every frame while this holds.
            if (health < 1) {
                GameController.Instance.WaitForMissionFailed();
                if (isHealthReminder) {
                    AdsManager.Instance.CustomEvent("Failed_Health_End");
                    isHealthReminder = false;
                }
            }
            ShowEffect();
        }
    }

    /// <summary>
    /// Uses the remaining percentage to pick at most one action per hit. The first time health is
    /// at or below 20% with more than 1 point left, a health pack is used. Otherwise, crossing 90%
    /// and then 50% shows a purchase offer for a random unpurchased weapon. For example, 50 of 300
    /// is 16.7%, which uses a health pack.
    /// </summary>
    void HealthAction() {
        float remainHealth = health / maxHealth * 100;
        if (!isHealthReminder && remainHealth <= 20 && health > 1) {
            isHealthReminder = true;
            GameController.Instance.inputControl.UseHealthPack();
        }
        else if ((weaponRandId == 1 && remainHealth < 90) ||
                 (weaponRandId == 2 && remainHealth < 50))
        {
            weaponRandId++;
            if (GameController.Instance)
                GameController.Instance.cPurchase.Show(
                    Generic.Instance.ivDetail.getCurrentDetail(InventorySystem.Instance.getRandomUnpurchasedWeapon()), false);
        }
    }

    [PunRPC]
    public void TakeDamage(float damage) {
        // Set even when invincible so the flash still shows, and ShowEffect clears it.
        IsHit = true;
        if (!Invincible) {
            health -= damage;
            if (hurtSFX) {
                AudioSource.PlayClipAtPoint(hurtSFX, transform.position, 0.7f);
            }

            if (health < 1) {
                if (IsPlayer)
                    Generic.Instance.gameData.playerInfo.IsDied = true;
                alive = false;
            }

            if (IsPlayer) {
                HealthAction();
                ui.ShowHealth(health, maxHealth);
            }
        }
    }

    public void TakeDamage(Hitmark.Damage damage) {
        TakeDamage(damage.value);
        if (IsPlayer)
            DamageDirection(damage.enemyTransfom.position);
    }

    /// <summary>
    /// Subtracts the damage directly and records the kill only on the first drop below 1 while
    /// alive. It then calls TakeDamage(0) for the sound, UI and health actions.
    /// </summary>
    public void TakeDamage(CharacterDB.Damage damage) {
        health -= damage.value;
        if (health < 1 && alive) {
            alive = false;
            Generic.Instance.gameData.playerInfo.IsDied = true;
            GameController.Instance.db.ShowKill(damage.info, Generic.Instance.gameData.playerInfo, damage.weapon);
        }

        TakeDamage(0);
        if (IsPlayer)
            DamageDirection(damage.enemy.transform.position);
    }

    void DamageDirection(Vector3 pos) {
        ScreenIndicator.Instance.ShowIndicator(pos);
    }

    // when player gets damage shows effect.
    void ShowEffect() {
        // A hit sets the overlay to flashColour at once, and later frames fade it toward clear by
        // flashSpeed × deltaTime.
        if (HitEffect != null) {
            if (IsHit)
                HitEffect.color = flashColour;
            else
                HitEffect.color = Color.Lerp(HitEffect.color, Color.clear, flashSpeed * Time.deltaTime);
            IsHit = false;
        }
    }

    [PunRPC]
    public void TakedamageReact() {
        // Plays Hurt only while the BZWep float is exactly 0.
        if (!Invincible && anim.GetFloat("BZWep") == 0)
            anim.SetTrigger("Hurt");
    }

    public void Respawn() {
        health = maxHealth;
        alive = true;
        Generic.Instance.gameData.playerInfo.IsDied = false;
        anim.SetTrigger("Reset");
    }

    [PunRPC]
    public void HealthGenerate() {
        health += 30;
        // Adds 30 and clamps, so 290 of 300 becomes 300.
        health = Mathf.Clamp(health, 0f, maxHealth);
    }

    public void UpdateHealth(float _health) {
        health += _health;
        isHealthReminder = false;
        health = Mathf.Clamp(health, 0f, maxHealth);
        if (IsPlayer)
            ui.ShowHealth(health, maxHealth);
    }
}
