/*
 * Drives a weapon held by a character: each physics step it applies the spread angles to the
 * bullet spawn, runs an automatic reload when the clip is empty, and aims the spawner at the AI
 * user's target. BulletSpray accumulates random spread into XRotation and YRotation, which
 * FixedUpdate then writes to the spawn's local rotation. Reloading is split between FixedUpdate,
 * which fires the animator trigger once, and AIReload, invoked 2.5 seconds later, which refills
 * the clip.
 */
using UnityEngine;
using Belderix.Enum;

namespace Belderix.BattleRoyal
{
    public class AIWeapon : MonoBehaviour
    {
        [Header("General Properties")]
        public InventoryType ivType = InventoryType.AR;
        public GameObject GunUser;
        public int AmmoLeft = 30, Totalammo = 30;
        public float Damage, range = 100, nextFire, fireRate = 0.7f;
        public float point = 30;
        public bool IsHeavy = true;
        public Transform bulletspawn;

        public Transform BulletSpawner;
        public int megazine;
        public AudioClip gunShot, EmptyShot;

        /// <summary>
        /// Latch that lets the reload trigger fire only once per empty clip; it is re-armed
        /// whenever AmmoLeft is above zero.
        /// </summary>
        public bool Setreload;

        [Header("Bullet Spread Properties")]
        public float MinSpray, MaxSpray;
        [HideInInspector]
        public float XRotation, YRotation;

        public Transform handPosition;

        void FixedUpdate()
        {
            if (GunUser != null)
            {
                bulletspawn.localRotation = Quaternion.Euler(XRotation, YRotation, 0);

                //Reload
                if (AmmoLeft > 0)
                {
                    Setreload = true;
                }

                if (megazine > 0)
                {
                    // Reload only starts when the clip is empty, spare magazines remain, and the
                    // animator's BZWep float is below 0.05.
                    if (AmmoLeft <= 0 && AmmoLeft != Totalammo)
                    {
                        if (GunUser.GetComponent<Animator>().GetFloat("BZWep") < 0.05f)
                        {
                            if (Setreload)
                            {
                                GunUser.GetComponent<Animator>().SetTrigger("Reload");
                                Setreload = false;
                                Invoke("AIReload", 2.5f);
                            }
                        }
                    }
                }

                if (GunUser.GetComponent<AI>())
                {
                    if (GunUser.GetComponent<AI>().Target)
                    {
                        // Aims 1.3 units above the target's pivot position.
                        Vector3 targetPosition = new Vector3(GunUser.GetComponent<AI>().Target.position.x, GunUser.GetComponent<AI>().Target.position.y + 1.3f, GunUser.GetComponent<AI>().Target.position.z);

                        BulletSpawner.LookAt(targetPosition);
                    }
                }
            }
        }

        public void BulletSpray()
        {
            if (GunUser.GetComponent<AI>())
            {
                // With t fixed at 1, Lerp returns MaxSpray * 5, so each axis shifts by a random
                // amount within ±2.5 × MaxSpray; MaxSpray 2 gives up to ±5 degrees.
                XRotation += (Random.value - 0.5f) * Mathf.Lerp(MinSpray * 5f, MaxSpray * 5f, 1);
                YRotation += (Random.value - 0.5f) * Mathf.Lerp(MinSpray * 5f, MaxSpray * 5f, 1);
            }
            else
            {
                XRotation += (Random.value - 0.5f) * Mathf.Lerp(MinSpray, MaxSpray, 1);
                YRotation += (Random.value - 0.5f) * Mathf.Lerp(MinSpray, MaxSpray, 1);
            }
        }

        void AIReload()
        {
            AmmoLeft = Totalammo;
            // When the magazine count reaches zero it is set back to 7.
            megazine--;
            if (megazine <= 0)
            {
                megazine = 7;
            }
        }
    }
}
